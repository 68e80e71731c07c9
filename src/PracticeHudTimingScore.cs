using System;
using UnityEngine;

/// <summary>
/// The score display of the level-2 timing drills: the best run so far, the current run of the
/// required length, and the lives left. show writes the current run and lives of practice, and
/// showBest the best stored for the drill practiceId.
/// </summary>
[Serializable]
public class PracticeHudTimingScore : MonoBehaviour
{
	public tk2dTextMesh best;
	public tk2dTextMesh current;
	public tk2dTextMesh lives;
	public PracticeComponent practice;
	public string practiceId;

	public static PracticeHudTimingScore create(int bestScore, int currentScore, int maxAttempts, int requiredScore)
	{
		PracticeHudTimingScore hud = new GameObject("PracticeHudTimingScore").AddComponent<PracticeHudTimingScore>();
		hud.best = hud.part<tk2dTextMesh>("Best");
		hud.best.text = bestScore.ToString();
		hud.current = hud.part<tk2dTextMesh>("Current");
		hud.current.text = currentScore + "/" + requiredScore;
		hud.lives = hud.part<tk2dTextMesh>("Lives");
		hud.lives.text = maxAttempts.ToString();
		return hud;
	}

	public virtual void show()
	{
		current.text = practice.currentScore + "/" + practice.requiredScore;
		lives.text = practice.remainingAttempts.ToString();
	}

	public virtual void showBest()
	{
		BestResultPractice result = App.Instance().storeManager.progressStore.retrievePractice(practiceId);
		string bestScore = (result != null) ? result.scoreToStr(result.playerScore) : string.Empty;
		best.text = (bestScore != string.Empty) ? bestScore : "0";
	}

	private T part<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		return go.AddComponent<T>();
	}
}
