/*
 * Shows a rank popup with a title, rank, points and trophy count, and optionally the player's
 * character model. create instantiates the prefab, fills the fields and wires the button. When a
 * PlayerConfig is given, the texts wait until the model arrives through the static modelCreated
 * signal; otherwise they are set at once. The button returns to MainMenu and completes an
 * achievement.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class RankUpdated : MonoBehaviour
{
	string title;
	int rank, points, trophies;
	App app;
	public tk2dUIItem newSeasonButton;
	public tk2dTextMesh titleText;
	public tk2dTextMesh rankText;
	public tk2dTextMesh pointsText;
	public tk2dTextMesh trophiesText;
	public Transform characterTransform;	
	public Signal0 popupDismissed;
	
	public RankUpdated()
	{
		popupDismissed = new Signal0();
	}

	public static RankUpdated create(App app, string title, int rank, int points, int trophies, PlayerConfig playerConfig)
	{
		RankUpdated rankUpdated = (RankUpdated)STUtils.createObject("Components/RankUpdated", typeof(RankUpdated));
		
		if (!RuntimeServices.EqualityOperator(playerConfig, null))
		{	
			// modelCreated is static, so characterLoaded and OnDestroy both unsubscribe, which
			// keeps a later model from reaching this popup.
			CharacterModel.modelCreated.add(rankUpdated.characterLoaded);
			CharacterModel.createAsync(playerConfig, CharacterModel.model4);
		}
	
		rankUpdated.title = title;
		rankUpdated.rank = rank;
		rankUpdated.points = points;
		rankUpdated.trophies = trophies;
		rankUpdated.app = app;
		if (RuntimeServices.EqualityOperator(playerConfig, null))
			rankUpdated.setText();
		rankUpdated.start();
		
		return rankUpdated;
	}
	
	void characterLoaded(CharacterModel character)
	{
		float characterScale = 1f;
		
		CharacterModel.modelCreated.remove(characterLoaded);
		
		STUtils.AddChild(characterTransform, character);
		character.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
		
		float xLocal = -2.14f;
		
		Vector3 pos2 = character.transform.localPosition;
		pos2.x = xLocal;
		character.transform.localPosition = pos2;
		
		
		// The model sits at x -2.14 and z -10.75 under characterTransform, with y -18.22 for
		// female models and -19.47 otherwise, anchored at its bottom centre.
		float yLocal = character.female? -18.22f:-19.47f;
		
		Vector3 pos3 = character.transform.localPosition;
		pos3.y = yLocal;
		character.transform.localPosition = pos3;
		
		float zLocal = -10.75f;
		
		Vector3 pos4 = character.transform.localPosition;
		pos4.z = zLocal;
		character.transform.localPosition = pos4;

	
		
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f,0);
		// Texts are filled either here or in create, never both, depending on whether a
		// PlayerConfig was given.
		setText();
	}
	
	public void start()
	{		
		newSeasonButton.OnClick += onNewSeasonButtonClicked;
	}
	
	public void stop()
	{
		newSeasonButton.OnClick -= onNewSeasonButtonClicked;
	}
	
	void onNewSeasonButtonClicked()
	{
		app.popToView("MainMenu");
		app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.furniture");
	}
	
	void setText()
	{
		titleText.text = title;
		rankText.text = rank.ToString();
		pointsText.text = points.ToString();
		trophiesText.text = trophies.ToString();
	}

	private void OnDestroy() {
		CharacterModel.modelCreated.remove(characterLoaded);
	}
}
