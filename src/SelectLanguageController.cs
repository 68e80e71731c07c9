/*
 * Shows a language list with a pointer beside the chosen entry and applies the choice only when
 * the player leaves. prepare copies the app's language index into both the current and the
 * selected index and places the pointer without animation. Each button handler sets the selected
 * index and slides the pointer. handleBackButton compares the two indices and, if they differ,
 * updates the app language before popping the view.
 */
using UnityEngine;
using System;
using System.Collections;
[System.Serializable]
public class SelectLanguageController : ViewContainer
{
	public tk2dUIItem english;
	public tk2dUIItem french;
	public tk2dUIItem german;
	public tk2dUIItem spanish;
	public tk2dUIItem italian;
	public tk2dUIItem portuguese;
	public GameObject pointer;

	/// <summary>
	/// Index at open time; handleBackButton compares against it to decide whether to apply a
	/// change.
	/// </summary>
	private int currentLanguageIndex;
	/// <summary>
	/// Index values do not follow button order: 0 English, 1 French, 2 Spanish, 3 Portuguese, 4
	/// German, 5 Italian, matching the switch below and the cast to App.SupportedLanguage.
	/// </summary>
	private int selectedLanguageIndex;

	public override void prepare()
	{
		base.prepare();
		selectedLanguageIndex = currentLanguageIndex = app.appLanguageIndex;
		updatePointerPosition(false);
	}

	public override void start()
	{
		base.start();
		english.OnClick += onEnglishSelected;
		french.OnClick += onFrenchSelected;
		german.OnClick += onGermanSelected;
		spanish.OnClick += onSpanishSelected;
		italian.OnClick += onItalianSelected;
		portuguese.OnClick += onPortugueseSelected;
	}

	public override void stop()
	{
		english.OnClick -= onEnglishSelected;
		french.OnClick -= onFrenchSelected;
		german.OnClick -= onGermanSelected;
		spanish.OnClick -= onSpanishSelected;
		italian.OnClick -= onItalianSelected;
		portuguese.OnClick -= onPortugueseSelected;
		base.stop();
	}

	public override void handleBackButton()
	{
		// Picking the active language, or picking another and then returning to the first, leaves
		// the app language untouched.
		if(selectedLanguageIndex != currentLanguageIndex)
			app.updateAppLanguage((App.SupportedLanguage)selectedLanguageIndex);

		app.popView();
	}

	private void updatePointerPosition(bool shouldAnimate)
	{
		// Only y is replaced; x and z keep the pointer's current local values.
		Vector3 targetPosition = pointer.transform.localPosition;
		switch(selectedLanguageIndex)
		{
			case 0:
				targetPosition.y = english.transform.localPosition.y;
				break;
			case 1:
				targetPosition.y = french.transform.localPosition.y;
				break;
			case 2:
				targetPosition.y = spanish.transform.localPosition.y;
				break;
			case 3:
				targetPosition.y = portuguese.transform.localPosition.y;
				break;
			case 4:
				targetPosition.y = german.transform.localPosition.y;
				break;
			case 5:
				targetPosition.y = italian.transform.localPosition.y;
				break;
			// Any index outside 0 to 5 puts the pointer beside English.
			default :
				targetPosition.y = english.transform.localPosition.y;
				break;
		}

		if(shouldAnimate)
		{

			// Slides in local space to the row's y over 0.15 seconds, linearly, and plays once.
			iTween.MoveTo(pointer,new Hashtable{
				{"y",targetPosition.y},
				{"time",0.15f},
				{"delay",0},
				{"islocal",true},
				{"easetype","linear"},
				{"looptype","none"}
				});
		}
		else
		{
			pointer.transform.localPosition = targetPosition;
		}
	}

	private void onEnglishSelected()
	{
		if(selectedLanguageIndex == 0)	// return if the language is already selected
			return;

		selectedLanguageIndex = 0;
		updatePointerPosition(true);
	}

	private void onFrenchSelected()
	{
		if(selectedLanguageIndex == 1)
			return;

		selectedLanguageIndex = 1;
		updatePointerPosition(true);
	}

	private void onGermanSelected()
	{
		if(selectedLanguageIndex == 4)
			return;

		// German is index 4 although it is the third button; for example, tapping it while French
		// (1) is selected sets 4 and slides the pointer to the German row.
		selectedLanguageIndex = 4;
		updatePointerPosition(true);
	}

	private void onSpanishSelected()
	{
		if(selectedLanguageIndex == 2)
			return;

		selectedLanguageIndex = 2;
		updatePointerPosition(true);
	}

	private void onItalianSelected()
	{
		if(selectedLanguageIndex == 5)
			return;

		selectedLanguageIndex = 5;
		updatePointerPosition(true);
	}
	private void onPortugueseSelected()
	{
		if(selectedLanguageIndex == 3)
			return;

		selectedLanguageIndex = 3;
		updatePointerPosition(true);
	}
}
