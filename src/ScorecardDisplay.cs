using System;
using UnityEngine;

/// <summary>
/// The score card: the game mode's logo, each player's name and score, a place for a character model
/// and the continue, Facebook and Twitter buttons (the last two on a final card only). alpha fades it
/// all.
/// </summary>
[Serializable]
public class ScorecardDisplay : MonoBehaviour
{
	public int numberOfSets;
	public tk2dSprite logo;
	public tk2dTextMesh name1;
	public tk2dTextMesh score1;
	public tk2dTextMesh name2;
	public tk2dTextMesh score2;
	public Transform personPlace;
	public tk2dUIItem continueButton;
	public tk2dUIItem facebookButton;
	public tk2dUIItem twitterButton;
	private AlphaChannel alphaChannel;

	public static ScorecardDisplay create(int numberOfSets, bool final)
	{
		ScorecardDisplay card = new GameObject("ScorecardDisplay").AddComponent<ScorecardDisplay>();
		card.numberOfSets = numberOfSets;
		card.logo = card.part<tk2dSprite>("Logo");
		card.name1 = card.part<tk2dTextMesh>("Name1");
		card.score1 = card.part<tk2dTextMesh>("Score1");
		card.name2 = card.part<tk2dTextMesh>("Name2");
		card.score2 = card.part<tk2dTextMesh>("Score2");
		card.personPlace = new GameObject("Person").transform;
		card.personPlace.parent = card.transform;
		card.continueButton = card.part<tk2dUIItem>("ContinueButton");
		card.facebookButton = card.part<tk2dUIItem>("FacebookButton");
		card.twitterButton = card.part<tk2dUIItem>("TwitterButton");
		card.facebookButton.gameObject.SetActive(final);
		card.twitterButton.gameObject.SetActive(final);
		card.alphaChannel = card.gameObject.AddComponent<AlphaChannel>();
		return card;
	}

	private T part<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		return go.AddComponent<T>();
	}

	public virtual float alpha
	{
		get { return alphaChannel.alpha; }
		set { alphaChannel.alpha = value; }
	}

	/// <summary>
	/// The character model shown on the card.
	/// </summary>
	public virtual Component person
	{
		set
		{
			STUtils.AddChild(personPlace, value);
			alphaChannel.refresh();
		}
	}

	/// <summary>
	/// Writes the score by scoreType: the games of each set played ("sets"), or the games or points
	/// won over the match ("games", "points").
	/// </summary>
	public virtual void setScore(Participants participants, string gameModeLogoName, string scoreType)
	{
		logo.SetSprite(gameModeLogoName);
		name1.text = participants.player1.config.shortName;
		name2.text = participants.player2.config.shortName;
		Score player1Score = participants.player1.state.GetComponent<Score>();
		Score player2Score = participants.player2.state.GetComponent<Score>();
		if (scoreType == GameType.games)
		{
			score1.text = player1Score.totalGames.ToString();
			score2.text = player2Score.totalGames.ToString();
		}
		else if (scoreType == GameType.points)
		{
			score1.text = player1Score.totalPoints.ToString();
			score2.text = player2Score.totalPoints.ToString();
		}
		else
		{
			ScoreConfig player1Sets = participants.player1.state.GetComponent<ScoreConfig>();
			ScoreConfig player2Sets = participants.player2.state.GetComponent<ScoreConfig>();
			score1.text = score2.text = string.Empty;
			for (int set = 1; set <= numberOfSets && set <= 5; set++)
			{
				int games1 = setGames(player1Sets, set);
				int games2 = setGames(player2Sets, set);
				if (games1 == 0 && games2 == 0) continue;
				score1.text += (score1.text.Length > 0 ? " " : string.Empty) + games1;
				score2.text += (score2.text.Length > 0 ? " " : string.Empty) + games2;
			}
		}
		alphaChannel.refresh();
	}

	private static int setGames(ScoreConfig config, int set)
	{
		switch (set)
		{
			case 1: return config.set1;
			case 2: return config.set2;
			case 3: return config.set3;
			case 4: return config.set4;
			default: return config.set5;
		}
	}
}
