/*
 * Runs the end-of-match screen for daily challenge matches. Awake builds a FinishDailyNode from
 * the FinishComponentWrapper components, sets the win or loss texts and hooks up the buttons; the
 * component stays disabled until the opponent model loads. The no-bragging list used here blurs
 * the court at 1.9, fades the scorecard in from 2.0 and wires its buttons at 2.2, without the
 * message fades. When the match was not forfeited, the dailyChallengeMatchCount setting is 4 and
 * the Dominator promotion has been shown fewer than three times, continuing opens that promotion
 * and exit follows when it closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FinishDailySystem : FinishBaseSystem
{
    private List<SequenceState> endStatesBragg;
    private List<SequenceState> endStatesNoBragg;
    private AlphaChannel person;
    private AlphaChannel message;
    private AlphaChannel subMessage;
    public FinishMessage finishMessage;
    private AlphaChannel buttons;

    public FinishDailySystem()
    {
        // In this list the message is held from 2.9 until the timer is moved to 10005.8.
        endStatesBragg = new List<SequenceState>(new SequenceState[]
        {
            new SequenceState(1.9f, new CallableDelegate(new Action<FinishDailyNode, double>(blurCourt)), false),
            new SequenceState(2f, new CallableDelegate(new Action<FinishDailyNode, double>(showMessage1)), true),
            new SequenceState(2.3f, new CallableDelegate(new Action<FinishDailyNode, double>(showMessage2)), true),
            new SequenceState(2.6f, new CallableDelegate(new Action<FinishDailyNode, double>(showMessage3)), true),
            new SequenceState(2.9f, new CallableDelegate(new Action<FinishDailyNode, double>(waitMessage)), false),
            new SequenceState(10005.8f, new CallableDelegate(new Action<FinishDailyNode, double>(hideMessage)), true),
            new SequenceState(10006f, new CallableDelegate(new Action<FinishDailyNode, double>(showScorecard)), true),
            new SequenceState(10006.2f, new CallableDelegate(new Action<FinishDailyNode, double>(base.showBragging)), true),
            new SequenceState(10006.7f, new CallableDelegate(new Action<FinishDailyNode, double>(waitAtEnd)), false)
        });
        // Skips the person and message fades and goes straight from the blur to the scorecard.
        endStatesNoBragg = new List<SequenceState>(new SequenceState[]
        {
            new SequenceState(1.9f, new CallableDelegate(new Action<FinishDailyNode, double>(blurCourt)), false),
            new SequenceState(2f, new CallableDelegate(new Action<FinishDailyNode, double>(showScorecard)), true),
            new SequenceState(2.2f, new CallableDelegate(new Action<FinishDailyNode, double>(waitAtEnd)), false)
        });
    }

    public override void Awake()
    {
        // Kept disabled until characterLoaded assigns person, which the handlers write.
        enabled = false;
        FinishComponentWrapper finishWrapper = (FinishComponentWrapper)FindObjectOfType(typeof(FinishComponentWrapper));

        FinishDaily finishPractice = finishWrapper.GetComponent<FinishComponentWrapper>().finish as FinishDaily;
        Participants participants = finishWrapper.GetComponent<Participants>();
        Audio matchAudio = finishWrapper.GetComponent<Audio>();
        MatchConfig matchConfig = finishWrapper.GetComponent<MatchConfigComponent>().matchConfig;

        if (finishPractice != null && participants && matchAudio && matchConfig != null)
        {
            node = new FinishDailyNode(finishPractice, participants, matchAudio, matchConfig);
        }
        
        endStates = endStatesNoBragg;
        // Matches hideMessage in the bragging list, not any state in the list chosen above.
        scorecardTime = 10005.8f;
        finishMessage = FinishMessage.create();
        finishMessage.transform.localPosition = new Vector3(finishMessage.transform.localPosition.x, finishMessage.transform.localPosition.y, (float)GameDisplayDepths.scoreCard);
        initializeMessages((FinishDailyNode)node);
    }

    public override void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
    {
        base.init(storeManager, messageBus, messenger);
    }

    private void initializeMessages(FinishDailyNode node)
    {
        //  Game forfeit happens after 2 sec delay.  So we want the  end
        //  state and post game sequences to occur early.
        if (node.finish.forfeit)
        {
            // Shifts each state by 2; for example, showScorecard moves from 2.0 to 0.0 and
            // waitAtEnd from 2.2 to 0.2.
            foreach (SequenceState state in endStates)
            {
                state.time -= 2f;
            }
            scorecardTime -= 2f;
        }

        PlayerConfig opponentConfig = node.participants.player1.config;
        // Subscribed before createAsync so the model's creation reaches characterLoaded.
        CharacterModel.modelCreated.add(new Action<CharacterModel>(characterLoaded));

        if (node.finish.won)
        {
            finishMessage.message = StringsStore.Get("endDailyWon1");
            finishMessage.subMessage = StringsStore.Get("endDailyWon2");
            CharacterModel.createAsync(opponentConfig, CharacterModel.model4);
        } else
        {
            finishMessage.message = StringsStore.Get("endDailyLost1");
            finishMessage.subMessage = StringsStore.Get("endDailyLost2");
            CharacterModel.createAsync(opponentConfig, CharacterModel.model5);
        }

        message = finishMessage.messageAlpha;
        subMessage = finishMessage.subMessageAlpha;
        buttons = finishMessage.buttonsAlpha;
        continueToScorecard = finishMessage.continueToScorecard;
        continueToMatchExit = finishMessage.continueToMatchExit;

        SettingsStore settingsStore = App.Instance().storeManager.settingsStore;
        // retrieve returns a double, which is compared exactly with 4 below.
        double consecMatches = settingsStore.retrieve("dailyChallengeMatchCount"); //number of consec matches
        double purchaseCount = settingsStore.retrieve("dominatorPackPromotion");

        //only show the promotion on the 4th daily match, and if it has not been shown 3 times
        if(!node.finish.forfeit && consecMatches == 4 && purchaseCount < 3 )
        {
            // When showPromotionAd is set, both this exit button and the scorecard continue
            // button, wired in showScorecard, lead to continueButtonPressed.
            continueToMatchExit.OnClick += continueButtonPressed;
            showPromotionAd = true;
        }
        else
        {
            // Without the promotion, the exit button exits straight away.
            continueToMatchExit.OnClick += exit;
        }

        continueToScorecard.OnClick += skipToScorecard;
        buttons.alpha = 0f;
        message.alpha = 0f;
        subMessage.alpha = 0f;
    }

    private void continueButtonPressed()
    {
        if (continueToMatchExit)
        {
            // Unsubscribes so repeated clicks on the exit button do not open the promotion twice.
            continueToMatchExit.OnClick -= continueButtonPressed;
        }

        string triggerName = "dailyChallengeMatchCount";
        // Re-reads the count at click time instead of reusing the value checked in
        // initializeMessages.
        double consecWins = App.Instance().storeManager.settingsStore.retrieve(triggerName);

        PromotionBundleBase promoScreen = null;
        PromotionBundleBase.PromotionName promoName = PromotionBundleBase.PromotionName.None;
        
        if(consecWins == 4 && triggerName.Equals("dailyChallengeMatchCount"))
        {
            promoName = PromotionBundleBase.PromotionName.Dominator;
            // Raises the shown count; once it reaches 3, the purchaseCount < 3 check in
            // initializeMessages stops offering the promotion.
            App.Instance().storeManager.settingsStore.store("dominatorPackPromotion", 
                            App.Instance().storeManager.settingsStore.retrieve("dominatorPackPromotion") + 1);
        }

        //if we matched a promo condition, show the promo screen
        if(promoName != PromotionBundleBase.PromotionName.None)
        {
            promoScreen = PromotionBundleBase.create(promoName, this.flurryGameMode);
            if (promoScreen != null)
            {
                promoScreen.promotionClosed.add(exit);
            }
        }
    }

    private void characterLoaded(CharacterModel character)
    {
        // A new delegate for the same method and instance compares equal, so remove finds the one
        // added in initializeMessages.
        CharacterModel.modelCreated.remove(new Action<CharacterModel>(characterLoaded));
        finishMessage.person = character;
        person = finishMessage.personAlpha;
        person.alpha = 0f;
        enabled = true;
    }
  
    //  handlers for the end state actions
    private void blurCourt(FinishDailyNode node, double time)
    {
        messageBus.blurCourt.dispatch();
    }

    private void showMessage1(FinishDailyNode node, double time)
    {
        // time * 5 reaches alpha 1 at time 0.2.
        person.alpha = (float)(time * 5);
    }

    private void showMessage2(FinishDailyNode node, double time)
    {
        message.alpha = (float)(time * 5);
    }

    private void showMessage3(FinishDailyNode node, double time)
    {
        subMessage.alpha = (float)(time * 5);
        buttons.alpha = (float)(time * 5);
    }

    private void waitMessage(FinishDailyNode node, double time)
    {
        person.alpha = buttons.alpha = subMessage.alpha = message.alpha = 1f;
    }

    private void hideMessage(FinishDailyNode node, double time)
    {
        person.alpha = buttons.alpha = subMessage.alpha = message.alpha = 1f - (float)(time * 5);
    }

    private void showScorecard(FinishDailyNode node, double time)
    {
        // Runs once: message is set to null after being destroyed, so later calls only fade the
        // scorecard.
        if (message)
        {
            person.alpha = buttons.alpha = subMessage.alpha = message.alpha = 0;
            Destroy(message);
            message = null;
            Destroy(subMessage);
            subMessage = null;
        }

        if (!scorecard)
        {
            // Created on the first call only, so the promotion listener below is also attached
            // once.
            scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
            scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
            Vector3 pos = scorecard.transform.localPosition;

            pos.z = (float)GameDisplayDepths.finalScoreCard;
            scorecard.transform.localPosition = pos;
            scorecard.person = finishMessage.person;
            scorecard.alpha = 0f;

            //only add the listener if the promotion flag is set to true
            if (showPromotionAd)
            {
                scorecard.continueButton.OnClick += continueButtonPressed;
            }
        }

        scorecard.alpha = (float)(time * 5);
    }

    protected override bool won
    {
        get
        {
            FinishDailyNode localNode = node as FinishDailyNode;
            return localNode.finish.won;
        }
    }

    protected override string matchType => "Daily";

    protected override string formattedLocalizationStr(string localizedText)
    {
        FinishDailyNode localNode = (FinishDailyNode)node;
        // Fills the event title and opponent name placeholders in the localized text.
        localizedText = localizedText.Replace("[EVENT NAME]", localNode.config.title)
            .Replace("[PLAYER NAME]", localNode.config.opponent.fullName);
        return localizedText;
    }

    protected override string flurryGameMode => "daily";
}
