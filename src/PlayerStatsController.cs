/*
 * Shows the signed-in player's display name and 3D avatar on a stats screen and wires three help
 * buttons. prepare fetches the social services and the player account, finds each widget by its
 * scene object name, sets the name text, then requests the avatar model asynchronously.
 * characterLoaded places the model once it arrives. start subscribes the help handlers and stop
 * removes those same subscriptions.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class PlayerStatsController : ViewContainer
{
	private tk2dUIItem facebookButton;
	private tk2dUIItem twitterButton;

	private FacebookService facebookService;
	private TwitterService twitterService;
	private tk2dTextMesh week;
	private tk2dTextMesh playerName;
	private tk2dTextMesh points;
	private tk2dTextMesh SWR;
	private tk2dTextMesh SRR;

	private tk2dUIItem pointsHelp;
	private tk2dUIItem SWRHelp;
	private tk2dUIItem SRRHelp;

	public override void prepare()
	{
		base.prepare();

		facebookService = App.Instance().storeManager.facebookService;
		twitterService = App.Instance().storeManager.twitterService;

		PlayerAccount playerAccount = app.storeManager.accountStore.retrievePlayer();

		// GameObject.Find returns null when no active object has the name, and GetComponent on
		// that null then throws, so every named object must exist and be active when prepare runs.
		facebookButton = GameObject.Find("FacebookShareButton").GetComponent<tk2dUIItem>();
		twitterButton = GameObject.Find("TwitterShareButton").GetComponent<tk2dUIItem>();
		week = GameObject.Find("Week").GetComponent<tk2dTextMesh>();

		playerName = GameObject.Find("PlayerName").GetComponent<tk2dTextMesh>();	
		points = GameObject.Find("Points").GetComponent<tk2dTextMesh>();
		SWR = GameObject.Find("SWR").GetComponent<tk2dTextMesh>();
		SRR = GameObject.Find("SRR").GetComponent<tk2dTextMesh>();	

		pointsHelp = GameObject.Find("PointsHelpButton").GetComponent<tk2dUIItem>();
		SWRHelp = GameObject.Find("SWRHelpButton").GetComponent<tk2dUIItem>();
		SRRHelp = GameObject.Find("SRRHelpButton").GetComponent<tk2dUIItem>();	


		playerName.text = playerAccount.displayName;
		// The listener is added before createAsync, and characterLoaded removes it on the first
		// model it receives, so later modelCreated dispatches do not reach this view.
		CharacterModel.modelCreated.add(characterLoaded);
		CharacterModel.createAsync(((STPlayer)playerAccount).avatar, CharacterModel.model3);
	}

	public override void start()
	{
		base.start();

		// The null checks let the view start even when a help button's component is absent.
		if (pointsHelp != null) pointsHelp.OnClick += pointsHelpButtonPress;
		if (SRRHelp != null) SRRHelp.OnClick += SRRHelpButtonPress;
		if (SWRHelp != null) SWRHelp.OnClick += SWRHelpButtonPress;
	}

	public override void stop()
	{
		base.stop();

		if (pointsHelp != null) pointsHelp.OnClick -= pointsHelpButtonPress;
		if (SRRHelp != null) SRRHelp.OnClick -= SRRHelpButtonPress;
		if (SWRHelp != null) SWRHelp.OnClick -= SWRHelpButtonPress;
	}

	public override void handleBackButton()
	{
		app.popView();
	}


	private void pointsHelpButtonPress()
	{

	}

	private void SRRHelpButtonPress()
	{

	}

	private void SWRHelpButtonPress()
	{

	}

	private void characterLoaded(CharacterModel character)
	{
		CharacterModel.modelCreated.remove(characterLoaded);
		character = character;
		STUtils.AddChild(GameObject.Find("CharacterTransform"), character);
		// With zero local position and unit scale, the model sits at the CharacterTransform origin
		// at its own size.
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one;
	}
}
