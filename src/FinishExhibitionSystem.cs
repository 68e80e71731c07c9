/*
 * Drives the end-of-match screen for exhibition games as a timed list of SequenceState steps that
 * FinishBaseSystem works through. Awake gathers the finish result, participants, audio and match
 * config from the FinishComponentWrapper into a node, creates the FinishMessage overlay and then
 * calls initializeMessages. That method picks the texts, starts loading the player's character
 * model and wires the overlay buttons. The component stays disabled until characterLoaded receives
 * the model and sets person, which the fade steps use. Exit may go through a promotion bundle,
 * depending on counters in the settings store.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[Serializable]
public class FinishExhibitionSystem : FinishBaseSystem
{
	/// <summary>
	/// Only the constructor touches this private list; Awake assigns endStatesNoBragg to endStates
	/// instead.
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

	public FinishExhibitionSystem()
    {
		// Steps in order: blur at 1.9, then person, message and sub-message fades 0.3 apart from
		// 2, a hold from 2.9, a hide at 10005.8 (equal to scorecardTime), then the scorecard,
		// bragging and the final wait.
		this.endStatesBragg = new List<SequenceState>(new SequenceState[] { new SequenceState(1.9f, new CallableDelegate(new Action<FinishExhibitionNode, double>(blurCourt)), false), new SequenceState(2f, new CallableDelegate(new Action<FinishExhibitionNode, double>(showMessage1)), true), new SequenceState(2.3f, new CallableDelegate(new Action<FinishExhibitionNode, double>(showMessage2)), true), new SequenceState(2.6f, new CallableDelegate(new Action<FinishExhibitionNode, double>(showMessage3)), true), new SequenceState(2.9f, new CallableDelegate(new Action<FinishExhibitionNode, double>(waitMessage)), false), new SequenceState(10005.8f, new CallableDelegate(new Action<FinishExhibitionNode, double>(hideMessage)), true), new SequenceState(10006f, new CallableDelegate(new Action<FinishExhibitionNode, double>(showScorecard)), true), new SequenceState(10006.2f, new CallableDelegate(new Action<FinishExhibitionNode, double>(showBragging)), true), new SequenceState(10006.7f, new CallableDelegate(new Action<FinishExhibitionNode, double>(waitAtEnd)), false) });
        // Sequence Awake selects: blur at 1.9, scorecard fade from 2, final wait from 2.2; on
        // forfeit initializeMessages moves these to -0.1, 0 and 0.2.
        this.endStatesNoBragg = new List<SequenceState>(new SequenceState[] { new SequenceState(1.9f, new CallableDelegate(new Action<FinishExhibitionNode, double>(blurCourt)), false), new SequenceState(2f, new CallableDelegate(new Action<FinishExhibitionNode, double>(showScorecard)), true), new SequenceState(2.2f, new CallableDelegate(new Action<FinishExhibitionNode, double>(waitAtEnd)), false) });
    }

	public override void Awake()
	{
		// Stays disabled until characterLoaded turns it back on after the character model arrives.
		enabled = false;
		var componentWrapper = (FinishComponentWrapper)FindObjectOfType(typeof(FinishComponentWrapper));
		FinishExhibition finish = componentWrapper.GetComponent<FinishComponentWrapper>().finish as FinishExhibition;
		var participants = componentWrapper.GetComponent<Participants>();
		var audio = componentWrapper.GetComponent<Audio>();
		var matchConfig = componentWrapper.GetComponent<MatchConfigComponent>().matchConfig;
		// A node is built only when every piece was found and the finish really is a
		// FinishExhibition; the as-cast yields null for any other finish type.
		if (finish != null && ((bool)participants && (bool)audio) && matchConfig != null)
		{
			node = new FinishExhibitionNode(finish, participants, audio, matchConfig);
		}
		endStates = endStatesNoBragg;
		scorecardTime = 10005.8f;
		// The overlay has to exist before initializeMessages, which writes its texts and reads its
		// alpha channels and buttons.
		finishMessage = FinishMessage.create();

        double scoreCardDepth = GameDisplayDepths.scoreCard;
        // Vector3 is a struct, so z is set on a local copy and then written back; x and y keep
        // their values.
        Vector3 localPosition = finishMessage.transform.localPosition;
        localPosition.z = (float)scoreCardDepth;
        finishMessage.transform.localPosition = localPosition;

		initializeMessages((FinishExhibitionNode)node);
	}

    public override void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
    {
        base.init(storeManager, messageBus, messenger);
    }

	private void initializeMessages(FinishExhibitionNode node)
	{
		SequenceState sequenceState;
		// On forfeit, each step of the chosen list and scorecardTime move 2 earlier, e.g. blur 1.9
		// becomes -0.1 and scorecardTime 10005.8 becomes 10003.8.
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
				// Writes the shifted entry back through the enumerator.
				UnityRuntimeServices.Update(enumerator, (object)sequenceState);

			}
			scorecardTime -= 2;
		}
		var config = node.participants.player1.config;
		// The handler is added before createAsync starts, so it is in place when the model is
		// reported; characterLoaded removes it again.
		CharacterModel.modelCreated.add(new CallableDelegate(new Action<CharacterModel>(characterLoaded)));
		// Winning or losing decides both the texts and which character model is loaded.
		if (node.finish.won)
		{
			finishMessage.message = (object)StringsStore.Get("endExhibitionWon1");
			finishMessage.subMessage = (object)StringsStore.Get("endExhibitionWon2");
			CharacterModel.createAsync(config, CharacterModel.model4);
		}
		else
		{
			finishMessage.message = (object)StringsStore.Get("endExhibitionLost1");
			finishMessage.subMessage = (object)StringsStore.Get("endExhibitionLost2");
			CharacterModel.createAsync(config, CharacterModel.model5);
		}
		// Caches the overlay's channels and buttons for the step handlers and for the base class's
		// skip and exit fields.
		message = finishMessage.messageAlpha;
		subMessage = finishMessage.subMessageAlpha;
		buttons = finishMessage.buttonsAlpha;
		continueToScorecard = finishMessage.continueToScorecard;
		continueToMatchExit = finishMessage.continueToMatchExit;
		SettingsStore settingsStore = App.Instance().storeManager.settingsStore;
		double value = settingsStore.retrieve("exhibitionMatchCount");
		double matchPromo = settingsStore.retrieve("elitePackPromotion");
		double playerPromo = settingsStore.retrieve("beacherPackPromotion");
		// A promotion is offered only without a forfeit, and only at set counts: 2 matches with
		// the elite promotion shown fewer than 2 times, or 10 matches with the beacher one shown
		// fewer than 3. For example, count 2 with elitePackPromotion 1 routes the exit button to
		// continueButtonPressed.
		if (!node.finish.forfeit && ((value == 2f && matchPromo < 2f) || (value == 10f && playerPromo < 3f)))
		{
			continueToMatchExit.OnClick += new Action(continueButtonPressed);
			showPromotionAd = true;
		}
		else
		{
			continueToMatchExit.OnClick += new Action(exit);
		}
		continueToScorecard.OnClick += new Action(skipToScorecard);
		// Starts hidden; person is zeroed separately in characterLoaded once it exists.
		buttons.alpha = 0;
		message.alpha = 0;
		subMessage.alpha = 0;
	}

	private void continueButtonPressed()
	{
		// Unhooks both exit-button handlers, so a second press neither opens another promotion nor
		// exits while one is showing.
		if ((bool)continueToMatchExit)
		{
			continueToMatchExit.OnClick -= new Action(continueButtonPressed);
			continueToMatchExit.OnClick -= new Action(exit);
		}

		PromotionBundleBase promotion = null;
		PromotionBundleBase.PromotionName promotionName = PromotionBundleBase.PromotionName.None;
		string count = "exhibitionMatchCount";
		double value = App.Instance().storeManager.settingsStore.retrieve(count);
		// Count 10 picks the beacher bundle and count 2 the elite bundle, each raising its
		// shown-counter by 1; any other count leaves None and creates no bundle.
		if (value == 10f || value == 2f)
		{
			if (count.Equals("exhibitionMatchCount"))
			{
				if (value == 10f)
				{
					promotionName = PromotionBundleBase.PromotionName.Beacher;
					App.Instance().storeManager.settingsStore.store("beacherPackPromotion", App.Instance().storeManager.settingsStore.retrieve("beacherPackPromotion") + 1);
				}
				else
				{
					promotionName = PromotionBundleBase.PromotionName.Elite;
					App.Instance().storeManager.settingsStore.store("elitePackPromotion", App.Instance().storeManager.settingsStore.retrieve("elitePackPromotion") + 1);
				}
			}
		}
		if (promotionName != PromotionBundleBase.PromotionName.None)
		{
			promotion = PromotionBundleBase.create(promotionName, "exhibition");
			if (promotion != null)
			{
				// Exit runs when the promotion closes; if create returns null, nothing is
				// subscribed here.
				promotion.promotionClosed.add(new CallableDelegate(new Action(exit)));
			}
		}
	}

	private void characterLoaded(CharacterModel character)
	{
		// A fresh wrapper equals the one added in initializeMessages, because CallableDelegate
		// compares the wrapped delegates.
		CharacterModel.modelCreated.remove(new CallableDelegate(new Action<CharacterModel>(characterLoaded)));
		finishMessage.person = character;
		person = finishMessage.personAlpha;
		person.alpha = 0;
		// The component is enabled only now, after person has been set for the handlers that fade
		// it.
		enabled = true;
	}

	private void blurCourt(FinishExhibitionNode node, double time)
	{
		messageBus.blurCourt.dispatch();
	}

	private void showMessage1(FinishExhibitionNode node, double time)
	{
		// Alpha rises as time * 5, e.g. 0.5 at time 0.1 and 1 at 0.2; no clamp is applied here.
		person.alpha = (float)(time * 5);
	}

	private void showMessage2(FinishExhibitionNode node, double time)
	{
		message.alpha = (float)(time * 5);
	}

	private void showMessage3(FinishExhibitionNode node, double time)
	{
		subMessage.alpha = (float)(time * 5);
		buttons.alpha = (float)(time * 5);
	}

	private void waitMessage(FinishExhibitionNode node, double time)
	{
		buttons.alpha = 1;
		subMessage.alpha = 1;
		message.alpha = 1;
		person.alpha = 1;
	}

	private void hideMessage(FinishExhibitionNode node, double time)
	{
		// Mirror of the fades: alpha is 1 at time 0, 0.5 at 0.1 and 0 at 0.2.
		float alpha = (float)(1 - time * 5);
		buttons.alpha = alpha;
		subMessage.alpha = alpha;
		message.alpha = alpha;
		person.alpha = alpha;
	}

	private void showScorecard(FinishExhibitionNode node, double time)
	{
		// The cleanup runs once, because message is nulled after it is destroyed; buttons and
		// person are only zeroed, not destroyed.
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
		// The scorecard is created on the first call and reused afterwards, with each call only
		// updating its alpha.
		if (!scorecard)
		{
			scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
			scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
			
            double finalScoreCardDepth = GameDisplayDepths.finalScoreCard;
            double num8 = finalScoreCardDepth;
			// Puts the scorecard at the final score-card depth by changing z on a copied position
			// and assigning it back.
			Vector3 vector = ((Component)scorecard).transform.localPosition;
			Vector3 val = vector;
			        float num9 = (float)num8;
			        val.z = num9;
			Transform val2 = ((Component)scorecard).transform;
			Vector3 val3 = val;
			val2.localPosition = val3;
			// Reuses the character model already shown in the finish message.
			scorecard.person = finishMessage.person;
			scorecard.alpha = 0;
			// When a promotion is due, the scorecard's continue button also opens it.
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
			return ((FinishExhibitionNode)node).finish.won;
		}
	}

	protected override string matchType
	{
		get
		{
			return "Exhibition";
		}
	}

	protected override string formattedLocalizationStr(string localizedText)
	{
		var exhibitionNode = (FinishExhibitionNode)node;
		// Fills the placeholders, e.g. "[PLAYER NAME]" becomes the opponent's full name and
		// "[EVENT NAME]" the match title.
		localizedText = localizedText.Replace("[EVENT NAME]", exhibitionNode.config.title).Replace("[PLAYER NAME]", exhibitionNode.config.opponent.fullName);
		return localizedText;
	}

	protected override string flurryGameMode
	{
		get
		{
			return "exhibition";
		}
	}
}
