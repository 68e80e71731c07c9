using System;
using UnityEngine;

/// <summary>
/// Holds the card shown on the scorecard and fades it: alpha is passed to the card. removeScorecard
/// asks for the card to be taken away (the back button's continue); removing tells the scorecard
/// system so.
/// </summary>
[Serializable]
public class ScorecardContainer : MonoBehaviour
{
	public AlphaChannel card;
	public bool removing;
	private float _alpha = 1f;

	public virtual float alpha
	{
		get { return _alpha; }
		set
		{
			_alpha = value;
			if (card) card.alpha = value;
		}
	}

	public virtual void removeScorecard()
	{
		removing = true;
	}
}
