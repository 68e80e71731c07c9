using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The practice score display: a title, one ball per good shot needed (rows of perRow) and the balls
/// left to play.
/// </summary>
[Serializable]
public class PracticeHudScore : MonoBehaviour
{
	public tk2dTextMesh title;
	public tk2dTextMesh balls;
	public List<tk2dSprite> targets = new List<tk2dSprite>();

	public static PracticeHudScore create(int perRow, string title, int rows, string ballsLabel, int maxAttempts)
	{
		PracticeHudScore hud = new GameObject("PracticeHudScore").AddComponent<PracticeHudScore>();
		hud.title = hud.part<tk2dTextMesh>("Title");
		hud.title.text = title;
		hud.balls = hud.part<tk2dTextMesh>("Balls");
		hud.balls.text = ballsLabel + " " + maxAttempts;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < perRow; column++)
			{
				tk2dSprite target = hud.part<tk2dSprite>("Target");
				target.transform.localPosition = new Vector3(column, -row, 0);
				hud.targets.Add(target);
			}
		}
		return hud;
	}

	private T part<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		return go.AddComponent<T>();
	}
}
