/*
 * Runs the end-of-match screen for boss training matches as a timed sequence. Awake builds a
 * FinishTrainingNode from the components on the FinishComponentWrapper, chooses the no-bragging
 * list as endStates and fills the message texts. Each SequenceState pairs a time with a handler
 * that fades the views in or out. The component stays disabled until the opponent character model
 * has loaded. States at 9999 and beyond are far past the early ones and rely on the timer being
 * moved forward, as skipToLevelProgress does; on a non-replay win of level 7, 14, 21 or 22, a
 * promotion counter is raised and a promotion bundle is shown before exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class FinishBossTrainingSystem : FinishBaseSystem
{
    private List<SequenceState> endStatesBragg;
    private List<SequenceState> endStatesNoBragg;
    private AlphaChannel person;
    private AlphaChannel message;
    private AlphaChannel subMessage;
    private CharacterModel character;
    public FinishMessage finishMessage;
    public PracticeLevelProgress levelProgress;
    /// <summary>
    /// Start time of the showLevelProgress2 state. It is set only when a non-replay win appends the
    /// level-progress states; otherwise it stays 0.
    /// </summary>
    private double levelProgressTime;
    private AlphaChannel buttons;
    private TrainingComplete trainingCompletePopup;
    /// <summary>
    /// Stays Novice unless a non-replay win on level 7, 14, 21 or 22 raises it. Novice means no
    /// bundle counter is raised and showLevelProgress exits at once.
    /// </summary>
    private ProgressStore.TrainingLevel trainingLevel = ProgressStore.TrainingLevel.Novice;
    private AttributeEnhanced attributeEnhanced;

    public FinishBossTrainingSystem()
    {
        // Each fade handler multiplies its time by 5, so a fade reaches alpha 1 at time 0.2,
        // before the next state starts 0.3 later at 2.0, 2.3 and 2.6.
        endStatesBragg = new List<SequenceState>(new SequenceState[]
        {
            new SequenceState(1.9f, new CallableDelegate(new Action<FinishTrainingNode, double>(blurCourt)), false),
            new SequenceState(2f, new CallableDelegate(new Action<FinishTrainingNode, double>(showMessage1)), true),
            new SequenceState(2.3f, new CallableDelegate(new Action<FinishTrainingNode, double>(showMessage2)), true),
            new SequenceState(2.6f, new CallableDelegate(new Action<FinishTrainingNode, double>(showMessage3)), true),
            new SequenceState(2.9f, new CallableDelegate(new Action<FinishTrainingNode, double>(waitMessage)), false),
            new SequenceState(9999f, new CallableDelegate(new Action<FinishTrainingNode, double>(hideMessage)), true),
            new SequenceState(9999.3f, new CallableDelegate(new Action<FinishTrainingNode, double>(showScorecard)), true),
            new SequenceState(9999.5f, new CallableDelegate(new Action<FinishTrainingNode, double>(base.showBragging)), true),
            new SequenceState(10000f, new CallableDelegate(new Action<FinishTrainingNode, double>(waitAtEnd)), false)
        });
        endStatesNoBragg = new List<SequenceState>(new SequenceState[]
        {
            new SequenceState(1.9f, new CallableDelegate(new Action<FinishTrainingNode, double>(blurCourt)), false),
            new SequenceState(2f, new CallableDelegate(new Action<FinishTrainingNode, double>(showMessage1)), true),
            new SequenceState(2.3f, new CallableDelegate(new Action<FinishTrainingNode, double>(showMessage2)), true),
            new SequenceState(2.6f, new CallableDelegate(new Action<FinishTrainingNode, double>(showMessage3)), true),
            new SequenceState(2.9f, new CallableDelegate(new Action<FinishTrainingNode, double>(waitMessage)), false),
            new SequenceState(9999f, new CallableDelegate(new Action<FinishTrainingNode, double>(hideMessage)), true),
            new SequenceState(9999.3f, new CallableDelegate(new Action<FinishTrainingNode, double>(showScorecard)), true),
            new SequenceState(9999.8f, new CallableDelegate(new Action<FinishTrainingNode, double>(waitAtEnd)), false)
        });
    }

    public override void Awake()
    {
        // Kept disabled until characterLoaded runs, because the handlers write person.alpha and
        // person is set only there.
        enabled = false;
        FinishComponentWrapper finishWrapper = (FinishComponentWrapper)FindObjectOfType(typeof(FinishComponentWrapper));

        FinishTraining finishTraining = finishWrapper.GetComponent<FinishComponentWrapper>().finish as FinishTraining;
        Participants participants = finishWrapper.GetComponent<Participants>();
        Audio matchAudio = finishWrapper.GetComponent<Audio>();
        MatchConfig matchConfig = finishWrapper.GetComponent<MatchConfigComponent>().matchConfig;

        if (finishTraining != null && participants && matchAudio && matchConfig != null)
        {
            node = new FinishTrainingNode(finishTraining, participants, matchAudio, matchConfig);
        }

        // With this list, the state after showScorecard is waitAtEnd at 9999.8, and scorecardTime
        // matches hideMessage's start at 9999.
        endStates = endStatesNoBragg;
        scorecardTime = 9999f;
        finishMessage = FinishMessage.create();
        finishMessage.transform.localPosition = new Vector3(finishMessage.transform.localPosition.x, finishMessage.transform.localPosition.y, (float)GameDisplayDepths.scoreCard);
        initializeMessages((FinishTrainingNode)node);
    }

    public override void init(StoreManager storeManager, MessageBus messageBus, Messenger messenger)
    {
        base.init(storeManager, messageBus, messenger);
    }

    private void initializeMessages(FinishTrainingNode node)
    {
        // Game forfeit happens after 2 sec delay. So we want the  end
        // state and post game sequences to occur early.
        if (node.finish.forfeit)
        {
            // Shifts every state already in the list by 2. With a forfeit, blurCourt moves from
            // 1.9 to -0.1 and hideMessage from 9999 to 9997. The level-progress states added below
            // are appended later, so they are not shifted.
            foreach (SequenceState state in endStates)
            {
                state.time -= 2f;
            }
            scorecardTime -= 2f;
        }
        
        // Level progress follows only a win that is not a replay; replays and losses end with the
        // scorecard.
        if (!node.config.isReplay && node.finish.won)
        {
            // Add the levelProgress sequence states
            endStates.AddRange(new List<SequenceState>(new SequenceState[]
            {
                new SequenceState(999999f, new CallableDelegate(new Action<FinishTrainingNode, double>(hideScorecard)), true),
                new SequenceState(999999.3f, new CallableDelegate(new Action<FinishTrainingNode, double>(showLevelProgress2)), false),
                new SequenceState(999999.8f, new CallableDelegate(new Action<FinishTrainingNode, double>(waitAfterLevelProgress)), false)
            }));
            // Kept equal to the showLevelProgress2 start so that skipToLevelProgress can jump the
            // timer straight to it.
            levelProgressTime = 999999.3f;
        }
        
        PlayerConfig opponentConfig = node.participants.player1.config;
        // Subscribed before either createAsync call so the callback is in place when the model is
        // created; characterLoaded removes it again.
        CharacterModel.modelCreated.add(new Action<CharacterModel>(characterLoaded));

        if (node.finish.won)
        {
            finishMessage.message = StringsStore.Get("endClubWon1");
            if(node.config.isReplay)
            {
                finishMessage.subMessage = StringsStore.Get("endClubWon2");
            }

            else
            {
                // Outside replays, only level 7 gets the practiceSuccess7 text; every other level
                // uses endClubWon2.
                finishMessage.subMessage = node.config.gameLevel == 7 ? StringsStore.Get("practiceSuccess7") : StringsStore.Get("endClubWon2");
            }
            
            CharacterModel.createAsync(opponentConfig, CharacterModel.model4);
        } else {
            //Check if we're against the boss 
            if(GameModes.isFinalBoss(node.config.id))
            {
                // The final boss has its own loss texts whatever the replay flag or level.
                finishMessage.message = StringsStore.Get("endFinalClubLost1");
                finishMessage.subMessage = StringsStore.Get("endFinalClubLost2");
            }
            else
            {
                finishMessage.message = StringsStore.Get("endClubLost1");
                if(node.config.isReplay)
                {
                    finishMessage.subMessage = StringsStore.Get("endClubLost2");
                }
                else
                {
                    finishMessage.subMessage = node.config.gameLevel == 7 ? StringsStore.Get("practiceFail7") : StringsStore.Get("endClubLost2");
                }
            }

            CharacterModel.createAsync(opponentConfig, CharacterModel.model5);
        }

        message = finishMessage.messageAlpha;
        subMessage = finishMessage.subMessageAlpha;
        buttons = finishMessage.buttonsAlpha;
        continueToScorecard = finishMessage.continueToScorecard;
        continueToMatchExit = finishMessage.continueToMatchExit;

        // On a loss, the scorecard button is relabelled and wired to replay the match instead of
        // skipping to the scorecard.
        if(node.finish.won) 
        {
            continueToScorecard.OnClick += skipToScorecard;
        } else {
            continueToScorecard.OnClick += replay;
            finishMessage.continueToScorecardText.Text = "replay";
        }

        // The same handler serves wins and losses; it checks the replay and win state when
        // clicked.
        continueToMatchExit.OnClick += exitOrSkipToLevelProgress;
        // All channels start transparent so that the sequence handlers can fade them in.
        buttons.alpha = 0f;
        message.alpha = 0f;
        subMessage.alpha = 0f;

        //boss level win
        if(!node.config.isReplay && node.finish.won)
        {
            //determine the boss level
            if(node.config.gameLevel == 7)
            {
                // Levels 7, 14, 21 and 22 map to Intermediate, Advance, Pro and SuperStar; any
                // other level keeps Novice and skips the bundle counter below.
                trainingLevel = ProgressStore.TrainingLevel.Intermediate;
            }
            else if(node.config.gameLevel == 14)
            {
                trainingLevel = ProgressStore.TrainingLevel.Advance;
            }
            else if(node.config.gameLevel == 21)
            {
                trainingLevel = ProgressStore.TrainingLevel.Pro;
            }
			else if(node.config.gameLevel == 22)
			{
				trainingLevel = ProgressStore.TrainingLevel.SuperStar;
			}

            //assign bundle
            string bundleSetting = null;
            if(trainingLevel == ProgressStore.TrainingLevel.Intermediate) 
            {
                bundleSetting = "propackPromotion";
            }
            else if(trainingLevel == ProgressStore.TrainingLevel.Advance)
            {
                bundleSetting = "elitePackPromotion";
            }
            else if(trainingLevel == ProgressStore.TrainingLevel.Pro)
            {
                bundleSetting = "dominatorPackPromotion";
            }
			else if(trainingLevel == ProgressStore.TrainingLevel.SuperStar)
			{
            	bundleSetting = "beacherPackPromotion";
			}

            if(bundleSetting != null) {
                // Counts how often each promotion has been earned. For example, a stored 2 is
                // written back as 3.
                App.Instance().storeManager.settingsStore.store(bundleSetting, App.Instance().storeManager.settingsStore.retrieve(bundleSetting) + 1);
            }
        }
    }

    private void replay()
    {
        // Unsubscribes first, so a second click cannot call replayMatch again.
        continueToScorecard.OnClick -= replay;
        replayMatch();
    }

    public override void dispose()
    {
        // The Unity object checks skip Destroy when the message object is already gone.
        if (finishMessage && finishMessage.gameObject) Destroy(finishMessage.gameObject);
        // endStates is the same list object as endStatesNoBragg, so this also empties that list,
        // including any appended level-progress states.
        endStates.Clear();
    }

    private void characterLoaded(CharacterModel character)
    {
        // A new delegate for the same method on the same instance compares equal to the one added
        // in initializeMessages, which lets remove find it.
        CharacterModel.modelCreated.remove(new Action<CharacterModel>(characterLoaded));
        this.character = character;
        finishMessage.person = character;
        person = finishMessage.personAlpha;
        person.alpha = 0f;
        // Enabling only now keeps the sequence from touching person before it is assigned.
        enabled = true;
    }
  
    //  handlers for the end state actions
    private void blurCourt(FinishTrainingNode node, double time)
    {
        messageBus.blurCourt.dispatch();
    }

    private void showMessage1(FinishTrainingNode node, double time)
    {
        // time * 5 reaches 1 at time 0.2; for example, time 0.1 gives alpha 0.5.
        person.alpha = (float)(time * 5);
    }

    private void showMessage2(FinishTrainingNode node, double time)
    {
        message.alpha = (float)(time * 5);
    }

    private void showMessage3(FinishTrainingNode node, double time)
    {
        subMessage.alpha = (float)(time * 5);
        buttons.alpha = (float)(time * 5);
    }

    private void waitMessage(FinishTrainingNode node, double time)
    {
        // Holds all four channels at full alpha from 2.9 until the timer is moved to 9999.
        person.alpha = buttons.alpha = subMessage.alpha = message.alpha = 1f;
    }

    private void hideMessage(FinishTrainingNode node, double time)
    {
        // Mirrors the fade-ins: alpha falls from 1 at time 0 to 0 at time 0.2.
        person.alpha = buttons.alpha = subMessage.alpha = message.alpha = 1f - (float)(time * 5);
    }

    private void showScorecard(FinishTrainingNode node, double time)
    {
        // Runs once, because message is set to null after being destroyed; later calls skip this
        // block and only fade the scorecard.
        if (message)
        {
            person.alpha = buttons.alpha = subMessage.alpha = message.alpha = 0;
            Destroy(message);
            message = null;
            Destroy(subMessage);
            subMessage = null;
        }

        // The scorecard is created on the first call only and starts transparent, so the fade
        // below controls it.
        if (!scorecard)
        {
            scorecard = ScorecardDisplay.create(node.config.numberOfSets, true);
            scorecard.setScore(node.participants, node.config.gameModeLogoName, node.config.gameType.scoreType);
            Vector3 pos = scorecard.transform.localPosition;
            pos.z = (float)GameDisplayDepths.finalScoreCard;
            scorecard.transform.localPosition = pos;
            // Shares the loaded opponent character with the scorecard.
            scorecard.person = finishMessage.person;
            scorecard.alpha = 0f;
        }

        scorecard.alpha = (float)(time * 5);
    }
            
    protected override void exitOrSkipToLevelProgress()
    {
        // Unsubscribes so the exit button acts only once.
        if (continueToMatchExit)
        {
            continueToMatchExit.OnClick -= exitOrSkipToLevelProgress;
        }

        FinishTrainingNode finishTrainingNode = (FinishTrainingNode)node;
        // Uses the same rule as initializeMessages: level progress exists only after a win that is
        // not a replay.
        if (!finishTrainingNode.config.isReplay && finishTrainingNode.finish.won)
        {
            skipToLevelProgress();
        }
        else
        {
            exit();
        }
    }

    protected override void waitAtEnd(FinishTrainingNode node, double time)
    {
        // Holds the scorecard and person at full alpha and wires the scorecard buttons. On a
        // non-replay win, continue leads to level progress; otherwise it exits.
        scorecard.alpha = 1f;
        person.alpha = 1f;
        if (!node.config.isReplay && node.finish.won)
        {
            scorecard.continueButton.OnClick += skipToLevelProgress;
        }
        else
        {
            scorecard.continueButton.OnClick += exit;
        }
        scorecard.facebookButton.OnClick += facbookButtonClicked;
        scorecard.twitterButton.OnClick += twitterButtonClicked;
        messageBus.partialCleanup.dispatch();
    }

    private void hideScorecard(FinishTrainingNode node, double time)
    {
        // Fades the scorecard out from 1 to 0 over 0.2, before showLevelProgress2 starts at
        // 999999.3.
        scorecard.alpha = (float)(1 - time * 5);
    }

    private void skipToLevelProgress()
    {
        if (scorecard != null)
        {
            // Removes itself from the scorecard button so that repeated clicks do nothing more.
            scorecard.continueButton.OnClick -= skipToLevelProgress;
        }

        // Only moves the timer forward. For example, a timer at 10000 becomes 999999.3, while a
        // timer already past that value is left alone.
        if (timer < levelProgressTime)
        {
            timer = levelProgressTime;
        }
    }

    private void showLevelProgress2(FinishTrainingNode node, double time)
    {
        // A loss goes straight to the promotion step without the attribute screen.
        if (!node.finish.won)
        {
            showLevelProgress(node, time);
            return;
        }

		// Shows the attribute screen for this match id. The player's initial match ids are looked
		// up under the practice key and a key chosen by the logged-in account's female flag.
		attributeEnhanced = AttributeEnhanced.create(App.Instance(), node.config.id, App.Instance().storeManager.playersStore.retrieveInitialMatchIds("practice", App.Instance().storeManager.accountStore.isLoggedIn().female ? "youFemale" : "youMale"));
        // With addOnce, showLevelProgress runs on the first continue click only.
        attributeEnhanced.continueClicked.addOnce(
            delegate
            {
                // Show level progress
                showLevelProgress(node, time);
            }
            );
    }

    private void showLevelProgress(FinishTrainingNode node, double time)
    {
        PromotionBundleBase promoScreen = null;
        // Intermediate also kills the interstitial ad and checks for the rating prompt before
        // showing the Propack promotion. Exit follows when the promotion closes, or runs at once
        // when no screen is created.
        if (trainingLevel == ProgressStore.TrainingLevel.Intermediate)
        {
            App.Instance().killInterstitialAd();
            App.Instance().shouldShowRatingPromptOnTourMenu(node.config);
            promoScreen = PromotionBundleBase.create(PromotionBundleBase.PromotionName.Propack, "training");
            if (promoScreen != null)
            {
                promoScreen.promotionClosed.addOnce(() => exit());
            }
            else
            {
                exit();
            }
        }
        else if (trainingLevel == ProgressStore.TrainingLevel.Advance ||
                 trainingLevel == ProgressStore.TrainingLevel.Pro ||
                 trainingLevel == ProgressStore.TrainingLevel.SuperStar)
        {
            //setup the necessary paramaters
            PromotionBundleBase.PromotionName promoName = PromotionBundleBase.PromotionName.None;
            
            // Advance, Pro and SuperStar map to the Elite, Dominator and Beacher promotions.
            if (trainingLevel == ProgressStore.TrainingLevel.Advance) {
                promoName = PromotionBundleBase.PromotionName.Elite;
            } else if (trainingLevel == ProgressStore.TrainingLevel.Pro) {
                promoName = PromotionBundleBase.PromotionName.Dominator;
            } else {
                promoName = PromotionBundleBase.PromotionName.Beacher;
            }

            //create the promo screen
            promoScreen = PromotionBundleBase.create(promoName, "training");
            if (promoScreen != null)
            {
                promoScreen.promotionClosed.addOnce(exit);
            }
        }
        else
        {
            // Novice, the level kept by every other boss level, exits straight away.
            exit();
        }
    }

    private void waitAfterLevelProgress(FinishTrainingNode node, double time)
    {
        // Acts only when levelProgress has been assigned; it then shows it at full alpha and exits
        // on ok.
        if (levelProgress != null)
        {
            levelProgress.alpha = 1f;
            levelProgress.ok.add(
                delegate
                {
                    exit();
                }
            );
        }
    }

    protected override bool won
    {
        get
        {
            FinishTrainingNode localNode = node as FinishTrainingNode;
            return localNode.finish.won;
        }
    }

    protected override string matchType => "Boss";

    protected override string formattedLocalizationStr(string localizedText)
    {
        string levelString = string.Empty;
        FinishTrainingNode localNode = (FinishTrainingNode)node;
        // The first matching check wins; for example, an intermediate id gives the boss string
        // followed by 2. When none match, levelString stays empty and "Level /#" becomes just
        // "Level #".
        if (GameModes.isNovice(localNode.config.id))
        {
            levelString = StringsStore.Get("boss") + "1";
        }
        else if (GameModes.isIntermediate(localNode.config.id))
        {
            levelString = StringsStore.Get("boss") + "2";
        }
        else if (GameModes.isAdvance(localNode.config.id))
        {
            levelString = StringsStore.Get("boss") + "3";
        }
        else if (GameModes.isFinalBoss(localNode.config.id))
        {
            levelString = StringsStore.Get("superBoss");
        }

        localizedText = localizedText.Replace("Level /#", "Level #" + levelString)
            .Replace("[PLAYER NAME]", localNode.config.opponent.fullName);
        return localizedText;
    }

    protected override string flurryGameMode => "training";

    /// <summary>
    /// Hands skipToLevelProgress to the base class as its continue action, wrapped as a callable.
    /// </summary>
    protected override Boo.Lang.ICallable continueButtonCallback => new CallableDelegate(new Action(skipToLevelProgress));
}
