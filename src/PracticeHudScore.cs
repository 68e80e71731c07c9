using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The practice score display: a title, one ball per good shot needed (rows of perRow) and the balls
/// left to play. show lights a ball for each good shot so far and shows the balls left of practice.
/// </summary>
[Serializable]
public class PracticeHudScore : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dTextMesh balls;
	public List<tk2dSprite> targets = new List<tk2dSprite>();
	public PracticeComponent practice;
	private string ballsLabel;

	public static PracticeHudScore create(int perRow, string title, int rows, string ballsLabel, int maxAttempts)
	{
		PracticeHudScore hud = new GameObject("PracticeHudScore").AddComponent<PracticeHudScore>();
		hud.title = hud.part<tk2dTextMesh>("Title");
		hud.title.text = title;
		hud.balls = hud.part<tk2dTextMesh>("Balls");
		hud.balls.text = ballsLabel + " " + maxAttempts;
		hud.ballsLabel = ballsLabel;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < perRow; column++)
			{
				tk2dSprite target = hud.part<tk2dSprite>("Target");
				target.transform.localPosition = new Vector3(column, -row, 0);
				target.color = Color.grey;
				hud.targets.Add(target);
			}
		}
		return hud;
	}

	public virtual void show()
	{
		balls.text = ballsLabel + " " + practice.remainingAttempts;
		for (int i = 0; i < targets.Count; i++)
		{
			targets[i].color = i < practice.currentScore ? Color.white : Color.grey;
		}
	}

	private T part<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		return go.AddComponent<T>();
	}
}
