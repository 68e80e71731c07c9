/*
 * Drives the end-of-match screen for tour games as a timed list of SequenceState steps that
 * FinishBaseSystem works through. Awake collects the finish, participants, audio and match config
 * into a FinishTourNode, creates the FinishMessage overlay and then calls initializeMessages. That
 * method picks the model and the texts from the round reached, starts loading the player's model
 * and wires the buttons. The component stays disabled until characterLoaded attaches the trophy,
 * hands over the model and sets person, which the fade steps use. Exit may go through a promotion
 * bundle, depending on tournament and promotion counters in the settings store.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FinishTourSystem : FinishBaseSystem
{
	/// <summary>
	/// Only the constructor touches this private list; it matches endStatesNoBragg apart from a
	/// bragging step at 10006.2, and Awake selects the other list.
	/// </summary>
	private List<SequenceState> endStatesBragg;

	private List<SequenceState> endStatesNoBragg;

	/// <summary>
	/// Alpha of the loaded character model; it stays null until characterLoaded runs.
	/// </summary>
	private AlphaChannel person;

	private AlphaChannel message;

	private AlphaChannel subMessage;

	public FinishMessage finishMessage;

	private AlphaChannel buttons;

	public FinishTourSystem()
    {
		this.endStatesBragg = new List<SequenceState>(new SequenceState[] { new SequenceState(1.9f, new CallableDelegate(new Action<FinishTourNode, double>(blurCourt)), false), new SequenceState(2f, new CallableDelegate(new Action<FinishTourNode, double>(showMessage1)), true), new SequenceState(2.3f, new CallableDelegate(new Action<FinishTourNode, double>(showMessage2)), true), new SequenceState(2.6f, new CallableDelegate(new Action<FinishTourNode, double>(showMessage3)), true), new SequenceState(2.9f, new CallableDelegate(new Action<FinishTourNode, double>(waitMessage)), false), new SequenceState(10005.8f, new CallableDelegate(new Action<FinishTourNode, double>(hideMessage)), true), new SequenceState(10006f, new CallableDelegate(new Action<FinishTourNode, double>(showScorecard)), true), new SequenceState(10006.2f, new CallableDelegate(new Action<FinishTourNode, double>(showBragging)), true), new SequenceState(10006.7f, new CallableDelegate(new Action<FinishTourNode, double>(waitAtEnd)), false) });
        // Sequence Awake selects: blur at 1.9, person fade at 2, message at 2.3, sub-message and
        // buttons at 2.6, a hold from 2.9, a hide at 10005.8 (matching scorecardTime), the
        // scorecard at 10006 and the final wait at 10006.2.
        this.endStatesNoBragg = new List<SequenceState>(new SequenceState[] { new SequenceState(1.9f, new CallableDelegate(new Action<FinishTourNode, double>(blurCourt)), false), new SequenceState(2f, new CallableDelegate(new Action<FinishTourNode, double>(showMessage1)), true), new SequenceState(2.3f, new CallableDelegate(new Action<FinishTourNode, double>(showMessage2)), true), new SequenceState(2.6f, new CallableDelegate(new Action<FinishTourNode, double>(showMessage3)), true), new SequenceState(2.9f, new CallableDelegate(new Action<FinishTourNode, double>(waitMessage)), false), new SequenceState(10005.8f, new CallableDelegate(new Action<FinishTourNode, double>(hideMessage)), true), new SequenceState(10006f, new CallableDelegate(new Action<FinishTourNode, double>(showScorecard)), true), new SequenceState(10006.2f, new CallableDelegate(new Action<FinishTourNode, double>(waitAtEnd)), false) });
    }

	public override void Awake()
	{
		// Stays disabled until characterLoaded turns it back on after the character model arrives.
		enabled = false;
		var componentWrapper = (FinishComponentWrapper)FindObjectOfType(typeof(FinishComponentWrapper));
		FinishTour finish = componentWrapper.GetComponent<FinishComponentWrapper>().finish as FinishTour;
		var participants = componentWrapper.GetComponent<Participants>();
		var audio = componentWrapper.GetComponent<Audio>();
		var matchConfig = componentWrapper.GetComponent<MatchConfigComponent>().matchConfig;
		// A node is built only when every piece was found and the finish is a FinishTour; the
		// as-cast gives null for other finish types.
		if (finish != null && ((bool)participants && (bool)audio) && matchConfig != null)
		{
			node = new FinishTourNode(finish, participants, audio, matchConfig);
		}
		endStates = endStatesNoBragg;
		scorecardTime = 10005.8f;
		// The overlay has to exist before initializeMessages writes its texts and reads its
		// channels and buttons.
		finishMessage = FinishMessage.create();
        double scoreCardDepth = GameDisplayDepths.scoreCard;
        // Vector3 is a struct, so the changed z must be assigned back to take effect.
        Vector3 localPosition = finishMessage.transform.localPosition;
        localPosition.z = (float)scoreCardDepth;
        finishMessage.transform.localPosition = localPosition;
		initializeMessages((FinishTourNode)node);
	}

    public override void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
    {
        base.init(storeManager, messageBus, messenger);
    }

	private void initializeMessages(FinishTourNode node)
	{
		SequenceState sequenceState;
		// On forfeit, each step and scorecardTime move 2 earlier, e.g. person fade 2 becomes 0 and
		// the hide at 10005.8 becomes 10003.8.
		if (node.finish.forfeit)
		{
            var enumerator = UnityRuntimeServices.GetEnumerator(endStates);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is SequenceState))
				{
					current = RuntimeServices.Coerce(current, typeof(SequenceState));
				}
				sequenceState = (SequenceState)current;
				sequenceState.time -= 2;
				UnityRuntimeServices.Update(enumerator, (object)sequenceState);
			}
            scorecardTime -= 2;
        }
		var config = node.participants.player1.config;
		// Registered before createAsync starts, so the handler is present when the model is
		// reported; characterLoaded removes it.
		CharacterModel.modelCreated.add(new CallableDelegate(new Action<CharacterModel>(characterLoaded)));
		// Reaching the final round (gameLevel at or past F) without a forfeit loads model6
		// whatever the result; otherwise a win loads model4 and a loss model5.
		string text = (!(node.config.gameLevel >= TourProgress.Round.F(node.config.totalRounds) && !node.finish.forfeit)) ? ((!node.finish.won) ? CharacterModel.model5 : CharacterModel.model4) : CharacterModel.model6;
		CharacterModel.createAsync(config, text);

		// Four outcomes: a loss at or past the final round without forfeit is runner-up, other
		// losses name the round reached, a win at or past the final round is tour winner, and
		// other wins name the round.
		if (!node.finish.won)
		{
			if (node.finish.tourResult.result >= TourProgress.Round.F(node.config.totalRounds) && !node.finish.forfeit)
			{
				finishMessage.message = (object)StringsStore.Get("endTourRunnerUp1");
				finishMessage.subMessage = (object)StringsStore.Get("endTourRunnerUp2");
			}
			else
			{
				finishMessage.message = (object)StringsStore.Get("endTourLost1");
				// string.Format joins the localized text and the round title with a single space.
				finishMessage.subMessage = string.Format("{0} {1}", StringsStore.Get("endTourLost2"), TourProgress.roundTitle(node.finish.tourResult.result, node.config.totalRounds));
			}
		}
		else if (node.finish.tourResult.result >= TourProgress.Round.F(node.config.totalRounds))
		{
			finishMessage.message = (object)StringsStore.Get("endTourWinner1");
			finishMessage.subMessage = (object)StringsStore.Get("endTourWinner2");
		}
		else
		{
			finishMessage.message = (object)StringsStore.Get("endTourWon1");
			finishMessage.subMessage = string.Format("{0} {1}", StringsStore.Get("endTourWon2"), TourProgress.roundTitle(node.finish.tourResult.result, node.config.totalRounds));
		}
		// Caches the overlay's channels and buttons for the step handlers and for the base class's
		// skip and exit fields.
		message = finishMessage.messageAlpha;
		subMessage = finishMessage.subMessageAlpha;
		buttons = finishMessage.buttonsAlpha;
		continueToScorecard = finishMessage.continueToScorecard;
		continueToMatchExit = finishMessage.continueToMatchExit;
		double tournamentCount = App.Instance().storeManager.settingsStore.retrieve("tournamentPlayedCount");
		double matchPromo = App.Instance().storeManager.settingsStore.retrieve("dominatorPackPromotion");
		double playerPromo = App.Instance().storeManager.settingsStore.retrieve("beacherPackPromotion");
		// A promotion is offered when the game is at the first round R1, there is no forfeit and
		// the dominator promotion was shown fewer than 3 times. It is also offered when exactly 1
		// tour has been played and the beacher promotion is under 3; this second case does not
		// check for a forfeit.
		if ((!node.finish.forfeit && node.config.gameLevel == TourProgress.Round.R1(node.config.totalRounds) && matchPromo < 3) || (tournamentCount == 1 && playerPromo < 3))
		{
			continueToMatchExit.OnClick += new Action(continueButtonPressed);
			showPromotionAd = true;
		}
		else
		{
            continueToMatchExit.OnClick += new Action(exit);
        }
		continueToScorecard.OnClick += new Action(skipToScorecard);
		// Starts hidden; person is zeroed separately in characterLoaded.
		buttons.alpha = 0;
		message.alpha = 0;
		subMessage.alpha = 0;
	}

	private void continueButtonPressed()
	{
        // Exit was not attached to this button in the branch that attached continueButtonPressed,
        // so only this handler is removed.
        continueToMatchExit.OnClick -= new Action(continueButtonPressed);
		double value = App.Instance().storeManager.settingsStore.retrieve("tournamentPlayedCount");
		double value2 = App.Instance().storeManager.settingsStore.retrieve("beacherPackPromotion");
		PromotionBundleBase promotion = null;
		string text = null;
		// With 1 tour played and the beacher counter under 3, the Dominator bundle opens and
		// beacherPackPromotion is raised; otherwise the Beacher bundle opens and
		// dominatorPackPromotion is raised.
		if (value == 1f && value2 < 3f)
		{
			promotion = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Dominator, "tour");
			text = "beacherPackPromotion";
		}
		else
		{
			promotion = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Beacher, "tour");
			text = "dominatorPackPromotion";
		}
		// The chosen counter grows by 1 even when create returns null; e.g. 2 becomes 3, which
		// then fails the under-3 test in initializeMessages.
		App.Instance().storeManager.settingsStore.store(text, App.Instance().storeManager.settingsStore.retrieve(text) + 1);
		if (promotion != null)
		{
			// Exit is deferred until the promotion reports it was closed.
			promotion.promotionClosed.add(new CallableDelegate(new Action(exit)));
		}
	}

	private void characterLoaded(CharacterModel character)
	{
		// A fresh wrapper equals the one added earlier, because CallableDelegate compares the
		// wrapped delegates.
		CharacterModel.modelCreated.remove(new CallableDelegate(new Action<CharacterModel>(characterLoaded)));
		// The trophy goes on the model before it is shown; the scorecard later reuses this same
		// model, so it carries the trophy too.
		character.trophy = ((FinishTourNode)node).finish.trophy;
		finishMessage.person = character;
		person = finishMessage.personAlpha;
		person.alpha = 0;
		enabled = true;
	}

	private void blurCourt(FinishTourNode node, double time)
	{
		messageBus.blurCourt.dispatch();
	}

	private void showMessage1(FinishTourNode node, double time)
	{
		// Alpha rises as time * 5, e.g. 0.5 at time 0.1 and 1 at 0.2, with no clamp here.
		person.alpha = (float)(time * 5);
	}

	private void showMessage2(FinishTourNode node, double time)
	{
		message.alpha = (float)(time * 5);
	}

	private void showMessage3(FinishTourNode node, double time)
	{
		subMessage.alpha = (float)(time * 5);
		buttons.alpha = (float)(time * 5);
	}

	private void waitMessage(FinishTourNode node, double time)
	{
		buttons.alpha = 1;
		subMessage.alpha = 1;
		message.alpha = 1;
		person.alpha = 1;
	}

	private void hideMessage(FinishTourNode node, double time)
	{
		// Reverses the fade: alpha is 1 at time 0, 0.5 at 0.1 and 0 at 0.2.
		float alpha = (float)(1 - time * 5);
		buttons.alpha = alpha;
		subMessage.alpha = alpha;
		message.alpha = alpha;
		person.alpha = alpha;
	}

	private void showScorecard(FinishTourNode node, double time)
	{
		// The cleanup runs once, since message is nulled after destruction; buttons and person are
		// zeroed but kept.
		if (message)
		{
			buttons.alpha = 0;
			subMessage.alpha = 0;
			message.alpha = 0;
			person.alpha = 0;
			Destroy(message);
			message = null;
			Destroy(subMessage);
			subMessage = null;
		}
		// Created on the first call only; later calls just raise the scorecard's alpha.
		if (!scorecard)
		{
			scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
			scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
            double finalScoreCardDepth = GameDisplayDepths.finalScoreCard;
            double num8 = finalScoreCardDepth;
			// Moves the scorecard to the final score-card depth through a copied position that is
			// then assigned back.
			Vector3 vector = ((Component)scorecard).transform.localPosition;
			Vector3 val = vector;
			        float num9 = (float)num8;
			        val.z = num9;
			Transform val2 = ((Component)scorecard).transform;
			Vector3 val3 = val;
			val2.localPosition = val3;
			scorecard.person = finishMessage.person;
			scorecard.alpha = 0;
			// When a promotion is due, the scorecard's continue button opens it as well.
			if (showPromotionAd)
			{
				scorecard.continueButton.OnClick += new Action(continueButtonPressed);
			}
		}
		scorecard.alpha = (float)(time * 5);
	}

	protected override bool won
	{
		get
		{
			return ((FinishTourNode)node).finish.won;
		}
	}

	protected override string matchType
	{
		get
		{
			return "Tour";
		}
	}

	protected override string formattedLocalizationStr(string localizedText)
	{
		var tourNode = (FinishTourNode)node;
		// Replaces "[EVENT NAME]" with the tour title and "[PLAYER NAME]" with the opponent's full
		// name.
		localizedText = localizedText.Replace("[EVENT NAME]", tourNode.config.title).Replace("[PLAYER NAME]", tourNode.config.opponent.fullName);
		return localizedText;
	}

	protected override string flurryGameMode
	{
		get
		{
			return "tour";
		}
	}
}
