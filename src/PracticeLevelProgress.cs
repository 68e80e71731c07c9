/*
 * Popup shown when a training level is reached, showing a message and up to three lit star sprites
 * chosen by level. It also hosts a character view that fades with the popup. create instantiates
 * the prefab, and Awake has looked up the child objects by path. create then stores the level and
 * applies it. Assigning person parents the character and adds its AlphaChannel to this popup's
 * channel. okClicked unhooks the button and, depending on the level, either opens the
 * training-complete popup and a promotion before navigating to the main menu, waits on a
 * promotion, or dispatches ok at once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PracticeLevelProgress : MonoBehaviour {
	public readonly Signal0 ok = new Signal0();
	public Transform _characterTransform;
	
	tk2dTextMesh message;
	tk2dSprite star1;
	tk2dSprite star2;
	tk2dSprite star3;
	tk2dUIItem okButton;
	ProgressStore.TrainingLevel level;
	MatchConfig matchConfig;
	TrainingComplete trainingCompletePopup;
	CharacterModel characterModel;
	AlphaChannel _alpha;
	
	public static PracticeLevelProgress create(ProgressStore.TrainingLevel level, MatchConfig matchConfig){
		PracticeLevelProgress p = STUtils.createObject("Components/PracticeLevelProgress",typeof(PracticeLevelProgress)) as PracticeLevelProgress;
		p.level = level;
		// setLevel uses the message and star objects that Awake found.
		p.setLevel(level);
		
		p.matchConfig = matchConfig;
		return p;
	}
	
	public virtual void Awake () {
		message = gameObject.transform.FindChild("Message").GetComponent<tk2dTextMesh>();
		star1 = gameObject.transform.FindChild("Stars/Star1").GetComponent<tk2dSprite>();
		star2 = gameObject.transform.FindChild("Stars/Star2").GetComponent<tk2dSprite>();
		star3 = gameObject.transform.FindChild("Stars/Star3").GetComponent<tk2dSprite>();
		okButton = gameObject.transform.FindChild("OkButton").GetComponent<tk2dUIItem>();
		// An AlphaChannel is added only if none is already set, so the alpha property always has a
		// channel to forward to.
		if (_alpha == null) _alpha = gameObject.AddComponent<AlphaChannel>() as AlphaChannel;	
	}
	public virtual void OnEnable () {
		okButton.OnClick += okClicked;
	}
	
	public virtual void OnDisable () {
		okButton.OnClick -= okClicked;
	}
	
	public virtual object person {
		set {
			// The direct cast throws if value is not a CharacterModel; the same object is then
			// used as a MonoBehaviour to parent and reset it.
			characterModel = (CharacterModel)value;	
			MonoBehaviour characterView = value as MonoBehaviour;
			STUtils.AddChild(_characterTransform, characterView);
			characterView.transform.localPosition = Vector3.zero;
			characterView.transform.localScale = Vector3.one;
			// Adding the character's channel to this one lets the popup's alpha property fade the
			// character along with it.
			_alpha.add(STUtils.AddComponentIfNotAdded(characterView.gameObject, typeof(AlphaChannel)) as AlphaChannel);
		}
	}
	
	public virtual void setLevel (ProgressStore.TrainingLevel level) {
		// All three stars are reset to off first, so each case only lights the ones it needs. A
		// level with no case keeps all three off and leaves the message as it was.
		star1.SetSprite("240_bar_off");
		star2.SetSprite("240_bar_off");
		star3.SetSprite("240_bar_off");
		switch (level) {
			case ProgressStore.TrainingLevel.Intermediate:
				message.text = StringsStore.Get("progressedToIntermediateMessage");
				star1.SetSprite("240_bar_on");
				break;
			case ProgressStore.TrainingLevel.Advance:
				message.text = StringsStore.Get("progressedToAdvanceMessage");
				star1.SetSprite("240_bar_on");
				star2.SetSprite("240_bar_on");
				break;
			case ProgressStore.TrainingLevel.Pro:
				message.text = StringsStore.Get("progressedToProMessage");
				// The Pro message is drawn smaller and wraps at 565 units wide.
				message.gameObject.transform.localScale = new Vector3 (0.62f, 0.62f, 0.62f);
				message.wordWrapWidth = 565;
				star1.SetSprite("240_bar_on");
				star2.SetSprite("240_bar_on");
				star3.SetSprite("240_bar_on");
				break;
			case ProgressStore.TrainingLevel.SuperStar:
				message.text = StringsStore.Get("trainingComplete");
				star1.SetSprite("240_bar_on");
				star2.SetSprite("240_bar_on");
				star3.SetSprite("240_bar_on");
				break;
		}
	}
	
	public virtual void okClicked () {
		// Unhooked first, so further taps do nothing while a follow-up popup or promotion is open.
		okButton.OnClick -= okClicked; 
		PromotionBundleBase bundle = null;
		// On this path trainingCompletePopup is non-null by the check below, so ok is not
		// dispatched. The flow ends by pushing MainMenu, after the Propack promotion closes if one
		// was created.
		if (level == ProgressStore.TrainingLevel.Intermediate) {
			App.Instance().killInterstitialAd(); 
			App.Instance().shouldShowRatingPromptOnTourMenu(matchConfig);
			trainingCompletePopup = TrainingComplete.create(App.Instance().storeManager.accountStore.retrievePlayerAvatar());
			trainingCompletePopup.continueClicked.addOnce(delegate () {
				bundle = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Propack, "training");
				if (bundle != null) bundle.promotionClosed.addOnce(delegate () { App.Instance().pushView("MainMenu"); });
				else App.Instance().pushView("MainMenu");
			});
		}
		else if (level == ProgressStore.TrainingLevel.SuperStar) {
			// At SuperStar, ok is deferred until the Elite promotion closes; if create returns
			// null, the check below dispatches ok straight away.
			bundle = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Elite,"training");
			if (bundle != null) bundle.promotionClosed.addOnce(delegate () { ok.dispatch(); });
		}
		// Levels other than Intermediate and SuperStar reach this with both values null and
		// dispatch ok at once.
		if (bundle == null && trainingCompletePopup == null) ok.dispatch();
	}
	
	public virtual float alpha {
		get {
			return _alpha.alpha;
		}
		set {
			_alpha.alpha = value;
		}
	}
}
