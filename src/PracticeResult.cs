/*
 * Result screen after a practice match, loaded from either the success or the fail prefab. Start
 * picks the message by match id and, when an icon exists, a sprite by game mode. The continue and
 * replay buttons dispatch exit and replayMatch, the latter carrying the stored MatchConfig.
 * Assigning person anchors the character, parents it and adds it to the alpha channel so it fades
 * with the screen.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PracticeResult : MonoBehaviour {
	public Signal0 exit = new Signal0();
	public Signal1 replayMatch = new Signal1(typeof(MatchConfig));
	public CCText message;
	public tk2dSprite icon;
	public Transform _characterTransform;
	public AlphaChannel _alpha;
	public tk2dUIItem continueButton;
	public tk2dUIItem replayButton;
	bool success;
	MatchConfig match;
	CharacterModel character;
	
	public static PracticeResult create (bool success, MatchConfig match) {
		PracticeResult pr = null;
		// The prefab is loaded from Resources, instantiated, and its PracticeResult component
		// returned; the success flag picks which prefab.
		if (success) pr = ((GameObject)GameObject.Instantiate((GameObject)Resources.Load("Components/PracticeSuccess", typeof(GameObject)))).GetComponent<PracticeResult>();
		else pr = ((GameObject)GameObject.Instantiate((GameObject)Resources.Load("Components/PracticeFail", typeof(GameObject)))).GetComponent<PracticeResult>();
		pr.success = success;
		pr.match = match;
		return pr;
	}
	
	virtual public object person {
		set {
			character = (CharacterModel)value;
			AnchorPoint anchorPoint = STUtils.AddComponentIfNotAdded(character.gameObject, typeof(AnchorPoint)) as AnchorPoint;
			// An AnchorPoint is added if missing and set to (0.5, 0) before the character is
			// parented and its position reset.
			anchorPoint.anchor = new Vector3(0.5f, 0);
			STUtils.AddChild(_characterTransform, character);
			character.transform.localPosition = Vector3.zero;
			character.transform.localScale = Vector3.one;
			_alpha.add(character.gameObject);
		}
	}
	
	virtual public void OnEnable () {
		continueButton.OnClick += continueClicked;
		replayButton.OnClick += replayClicked;
	}
	
	virtual public void OnDisable () {
		// Disabling drops every listener on both signals, so owners must subscribe again after the
		// screen is re-enabled.
		exit.removeAll();
		replayMatch.removeAll();
	}
	
	virtual public void Start () {
		// For novice ids the practice level number is appended to the key; if it returns 2, a
		// success looks up "practiceSuccess2".
		if (GameModes.isNovice(match.id) || GameModes.isNovice2(match.id)) message.Text = success ? StringsStore.Get("practiceSuccess"+GameModes.getPracticeLevelNumber(match.id)) : StringsStore.Get("practiceFail"+GameModes.getPracticeLevelNumber(match.id));
		else message.Text = success ? StringsStore.Get("practiceSuccess") : StringsStore.Get("practiceFail");
		// The icon is optional. The first matching mode wins, checked in the order boss, timing,
		// service, placement, and no match leaves the prefab's sprite.
		if (icon) {
			if (GameModes.isBoss(match.id)) icon.SetSprite("70_icon_boss");
			else if (GameModes.isTiming(match.id)) icon.SetSprite("70_icon_timing");
			else if (GameModes.isService(match.id)) icon.SetSprite("70_icon_serve");
			else if (GameModes.isPlacement(match.id)) icon.SetSprite("70_icon_acc");
		}
	}

	virtual public float alpha {
		get {
			return _alpha.alpha;
		}
		set {
			_alpha.alpha = value;
		}
	}
	
	void continueClicked () {
		exit.dispatch();
	}
	
	void replayClicked () {
		// Passes back the same MatchConfig this screen was created with, so the listener can
		// replay that exact setup.
		replayMatch.dispatch(match);
	}
}
