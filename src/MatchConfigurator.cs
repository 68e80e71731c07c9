/*
 * Saves an in-progress tennis match, restores it later, and fills in a MatchConfig before play for
 * each game mode. The constructor builds one JSON codec with per-type codecs. storeMatch uses that
 * codec to encode the live engine into a CurrentMatchData record, caches the record in
 * _restoreData and writes it to the current-match store. On resume, hasStoredMatch checks the
 * record, restoreMatchConfig rebuilds the mode-specific MatchConfig and the view to return to, and
 * overlayRestoredState decodes the saved engine state over a new game's engine. configureMatch and
 * the tour, practice, daily and exhibition helpers set colours, controls, forfeit text, equipment
 * and drill settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MatchConfigurator
{
    /// <summary>
    /// The one codec that both encodes engine state in storeMatch and decodes it in
    /// overlayRestoredState, so the registrations made in the constructor apply to both directions.
    /// </summary>
    private JsonEngineCodec engineCodec;
    private StoreManager storeManager;
    private App app;
    /// <summary>
    /// Cached stored-match record behind the restoreData property; null means it has not been read
    /// yet, was cleared, or the store had nothing.
    /// </summary>
    private CurrentMatchData _restoreData;

    public MatchConfigurator(App app, StoreManager storeManager)
    {
        this.app = app;
        this.storeManager = storeManager;
        this.engineCodec = new JsonEngineCodec();
        // The math and score-config types listed here are all handled by a single reflection-based
        // codec rather than by a dedicated codec each.
        this.engineCodec.addCustomCodec(new ReflectionObjectCodec(), (new Type[] 
        {
            typeof(Vector3d), 
            typeof(Point3d), 
            typeof(UnityEngine.Vector3), 
            typeof(ScoreConfig)
        }));
        this.engineCodec.addCustomCodec(new AudioComponentCodec(), (new Type[] { typeof(Audio) }));
        this.engineCodec.addCustomCodec(new CourtBackgroundCodec(), (new Type[] { typeof(CourtBackground) }));
        this.engineCodec.addCustomCodec(new CourtBlurCodec(), (new Type[] { typeof(CourtBlur) }));
        this.engineCodec.addCustomCodec(new ParticipantsCodec(), (new Type[] { typeof(Participants) }));
        this.engineCodec.addCustomCodec(new PlayerAnimationCodec(), (new Type[] { typeof(PlayerAnimation) }));
        this.engineCodec.addCustomCodec(new ScoreboardCodec(), (new Type[] { typeof(Scoreboard) }));
        this.engineCodec.addCustomCodec(new OverlayBitmapCodec(), (new Type[] { typeof(OverlayBitmap) }));
        // The scorecard codec receives the engine codec itself, so it works with the same set of
        // registrations being built here.
        this.engineCodec.addCustomCodec(new ScorecardCodec(this.engineCodec), (new Type[] { typeof(Scorecard) }));
        // Engine components of these types, including Unity Transform, MeshFilter and
        // MeshRenderer, are all routed to the one NullCodec instance instead of to any codec
        // above.
        this.engineCodec.addCustomCodec(new NullCodec(), (new Type[] 
        {
            typeof(PlayerConfigComponent), 
            typeof(MatchConfigComponent), 
            typeof(Transform), 
            typeof(MeshFilter), 
            typeof(MeshRenderer), 
            typeof(RacquetComponent), 
            typeof(PositionSlider)
        }));
    }

    /// <summary>
    /// Lazily loads the record from the current-match store. If the store returns null, the cache
    /// stays null, so every later read queries the store again until a record appears.
    /// </summary>
    public virtual CurrentMatchData restoreData
    {
        get
        {
            return ((_restoreData == null)
                    ? _restoreData = storeManager.currentMatchStore.retrieve()
                    : _restoreData);
        }
    }

    /// <summary>
    /// Drops the cache before the store call so the next restoreData read goes back to the store;
    /// clearMatch and clearAll differ only in which store method they call.
    /// </summary>
    public virtual void clearMatch()
    {
        _restoreData = null;
        storeManager.currentMatchStore.clearMatch();
    }

    /// <summary>
    /// Same cache reset as clearMatch, but calls the store's broader clear().
    /// </summary>
    public virtual void clearAll()
    {
        _restoreData = null;
        storeManager.currentMatchStore.clear();
    }

    public virtual void storeMatch(MatchConfig config, TennisGame game)
    {
        // Snapshots the match identity from config, plus the game's start time and the engine
        // encoded as a string. The record is put in the cache before it is written to the store,
        // so restoreData returns this object without a reload.
        var cData = new CurrentMatchData()
        {
            matchId         = config.id,
            matchGameMode   = config.gameMode,
            matchGameLevel  = config.gameLevel,
            matchPlayerId   = config.player.id,
            matchOpponentId = config.opponent.id,
            matchStartTime  = game.getMatchStartTime(),
            matchEngineState = (string)Boo.Lang.Runtime.RuntimeServices.Coerce(engineCodec.encodeEngine(game.getEngine()), typeof(string)),
            seasonId     = config.seasonId,
        };
        _restoreData = cData;
        storeManager.currentMatchStore.storeMatch(cData);
        // Forces a full garbage collection on every call, right after the encoding and the store
        // write.
        GC.Collect();
    }

    /// <summary>
    /// A match counts as stored only when a record exists and both matchId and matchEngineState are
    /// non-null and non-empty. For example, a record with an id but an empty engine state returns
    /// false, and restoreMatchConfig then returns null.
    /// </summary>
    public virtual bool hasStoredMatch()
    {
        if (restoreData != null)
        {
            if (restoreData.matchId != string.Empty && restoreData.matchId != null &&
                restoreData.matchEngineState != string.Empty && restoreData.matchEngineState != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns null when nothing usable is stored or when the mode's own store can't supply the
    /// match. Otherwise the result carries the rebuilt config, the original start time and oldView,
    /// the name of the view to return to. A mode string that matches no case leaves the switch with
    /// only matchStartTime set by this method.
    /// </summary>
    public virtual RestoredMatchData restoreMatchConfig()
    {
        if (!hasStoredMatch())
        {
            return null;
        }

        var result = new RestoredMatchData();
        result.matchStartTime = restoreData.matchStartTime;

        // These mode strings must match the gameMode values that the configure methods and
        // builders write, because this switch is keyed on the saved matchGameMode.
        switch (restoreData.matchGameMode)
        {
            case "practice":
                // Practice matches are looked up by id alone in the players store.
                result.match = storeManager.playersStore.retrieveMatch(restoreData.matchId);

                if (result.match == null)
                {
                    return null;
                }

                // Restored practice matches get minimal celebration and a fresh training finish
                // component, whatever they had when saved.
                result.match.celebrationLevel = CelebrationLevel.Minimal;

                // We need to ensure 'pracometer' is on so that the outcome is sensibly shown
                result.match.pracometer = true;

                // The finish component is created before the score handler because both handlers
                // below are given this same instance, cast to FinishTraining.
                result.match.finishComponent = new FinishTraining();

                // Boss drills, recognised from the match id, get the boss finish system and score
                // handler; every other practice id gets the regular training pair.
                if (GameModes.isBoss(result.match.id))
                {
                    result.match.finishSystem = typeof(FinishBossTrainingSystem);
                    result.match.postMatchScoreHandler = new PostBossPracticeScoreHandler(this.storeManager, (FinishTraining) (result.match.finishComponent));
                }
                else
                {
                    result.match.finishSystem = typeof(FinishTrainingSystem);
                    result.match.postMatchScoreHandler = new PostPracticeScoreHandler(this.storeManager, (FinishTraining)(result.match.finishComponent));
                }

                // A current training level of 0 sends the player back to MainMenu; any other level
                // goes to PracticeMenu.
                var currentTrainingLevel = (int)this.storeManager.progressStore.getCurrentTrainingLevel();
                result.oldView = ((currentTrainingLevel != 0)
                                  ? "PracticeMenu"
                                  : "MainMenu");
                break;

            case "tour":
                // Locating a tour match needs the saved season, match and opponent ids together.
                result.match = storeManager.tourStore.retrieveMatch(restoreData.seasonId, restoreData.matchId, restoreData.matchOpponentId);

                if (result.match == null)
                {
                    return null;
                }

                // The tour is fetched with the match's own seasonId, and that id is copied onto
                // the tour so that retrieveDrawStatus receives a tour that carries it.
                var tour = storeManager.tourStore.retrieveTour(result.match.seasonId, result.match.id);
                tour.seasonId = result.match.seasonId;

                var drawStatus = storeManager.tourStore.retrieveDrawStatus(tour);
                // A missing draw status throws instead of returning null as the other missing-data
                // cases do, so the caller gets an exception rather than a null result.
                if (drawStatus == null)
                {
                    throw new NullReferenceException();
                }

                // configureTourMatch reads the saved gameLevel for the celebration choice and then
                // overwrites it with the draw's current round.
                this.configureTourMatch(result.match, tour, drawStatus);

                // The tour and draw status are handed on in a hash under the keys "tour" and
                // "drawStatus"; whatever reads additionalData must use those exact keys.
                var additionalData = new Boo.Lang.Hash();
                additionalData.Add("tour", tour);
                additionalData.Add("drawStatus", drawStatus);
                result.additionalData = additionalData;

                result.oldView = "DrawView";
                break;

            case "exhibition":
            	// Exhibition ignores the saved matchId and rebuilds from the user's current
            	// exhibition match.
            	result.match = configureExhibitionMatch(storeManager.exhibitionService.retrieveUserExhibitionMatch());

                if (result.match == null)
                {
                    return null;
                }

                result.oldView = "MainMenu";
                break;

            case "daily":
                // Daily looks up the event by the saved matchId. configureDailyChallengeMatch
                // returns null for a missing event, and the check below turns that into a null
                // result.
                result.match = this.configureDailyChallengeMatch(storeManager.dailyStore.retrieveDailyEvent(restoreData.matchId));

                if (result.match == null)
                {
                    return null;
                }

                result.oldView = "MainMenu";
                break;
        }

        return result;
    }

    /// <summary>
    /// A restart goes through the same rebuild as a resume, so it returns null in the same cases.
    /// </summary>
    public virtual RestoredMatchData getRestartMatchData()
    {
        var data = restoreMatchConfig();
        return data != null ? data : null;
    }

    /// <summary>
    /// Decodes the saved engine state over the given game's existing engine instead of creating a
    /// new one, so the game must already be built, normally from restoreMatchConfig's config,
    /// before this is called.
    /// </summary>
    public virtual void overlayRestoredState(TennisGame tennis)
    {
        if (restoreData == null && !hasStoredMatch())
        {
            return;
        }
        engineCodec.decodeOverEngine(restoreData.matchEngineState, tennis.getEngine());
    }

    /// <summary>
    /// Prepares a config right before play. The player is replaced with its clone() before any
    /// edit, while the opponent is edited in place. After that come venue colours, volume, control
    /// method, forfeit text, mode setup, equipment and equipment-derived stats, in that order.
    /// </summary>
    public virtual void configureMatch(MatchConfig match)
    {
        match.player = (PlayerConfig)match.player.clone();

        // For this one venue id, both players' kit and hat colours are set to the same fixed
        // colour. The player's kit, secondary and hat colours are set again further down from the
        // avatar's clothes, so for the player these values are replaced.
        if (match.venue.id == "wimbledon")
        {
            match.player.kitColour = STCommon.HexToRGB("FFFFFF");
            match.player.hatColour = STCommon.HexToRGB("FFFFFF");
            match.opponent.kitColour = STCommon.HexToRGB("FFFFFF");
            match.opponent.hatColour = STCommon.HexToRGB("FFFFFF");

            // Whether secondary kit colours change depends only on the player's gender, and the
            // change applies to both players.
            if (match.player.female == false)
            {
                match.player.kitSecondaryColour = STCommon.HexToRGB("FFFFFF");
                match.opponent.kitSecondaryColour = STCommon.HexToRGB("FFFFFF");
            }
        }

        match.initialVolume = storeManager.settingsStore.retrieve("soundVolume");
        match.isChampionship = false;
        match.gameModeLogoName = match.gameMode;

        // The dialogue is created hidden; its message is set per mode below, and a mode outside
        // the four cases keeps the dialogue's default text.
        match.forfeitDialogue = ForfeitDialogue.create();
        match.forfeitDialogue.gameObject.SetActive(value: false);
        
        // Non-mobile builds use mouse control and mobile builds use touch, whatever the mode.
        if (!StickTennis.isMobile())
        {
            match.userControlMethod = UserControlOptions.mouse;
        }
        else
        {
            match.userControlMethod = UserControlOptions.touch;
        }
        match.player.userControlled = true;
        match.opponent.userControlled = false;
        switch (match.gameMode)
        {
            case "practice":
                // Practice and tour build the game type from numberOfSets here. Exhibition and
                // daily configs get theirs from gameType.assign in their builders.
                match.gameType = new GameType(match.numberOfSets);
                // Drill setup picks components from match.id and may replace the player's
                // netApproachProbability.
                configurePracticeMatch(match);
                match.forfeitDialogue.message.Text = StringsStore.Get("trainingForfeitMessage");
                break;
            case "tour":
                match.gameType = new GameType(match.numberOfSets);
                match.forfeitDialogue.message.Text = StringsStore.Get("tourForfeitMessage");
                break;
            case "exhibition":
            	match.forfeitDialogue.message.Text = StringsStore.Get("exhibitionForfeitMessage"); 
            	break;
            case "daily":
            	match.forfeitDialogue.message.Text = StringsStore.Get("dailyForfeitMessage"); 
            	break;
        }

        // The opponent's racquet is fixed to the standard one; only the player's racquet comes
        // from the avatar.
        match.opponentRacquet = storeManager.configStore.retrieveRacquet("standard");

        var avatar = ((STPlayer)storeManager.accountStore.playerAccount).avatar;

        // Each equipment item follows the same rule. The avatar's chosen id is used only if it is
        // set and purchased, otherwise the default id. If the config store has no entry for the
        // chosen id, the default id is looked up instead. For example, an unpurchased racquet id
        // becomes "standard" before any lookup.
        string racquetId = avatar.racquet;
        if (string.IsNullOrEmpty(racquetId) || !storeManager.purchaseStore.isPurchased(racquetId))
        {
            racquetId = "standard";
        }
        var avatarRacquet = storeManager.configStore.retrieveRacquet(racquetId);
        if (avatarRacquet == null)
        {
            avatarRacquet = storeManager.configStore.retrieveRacquet("standard");
        }
        match.playerRacquet = avatarRacquet;

        string clothesId = avatar.clothes;
        if (string.IsNullOrEmpty(clothesId) || !storeManager.purchaseStore.isPurchased(clothesId))
        {
             clothesId = "M_F_standard";
        }
        var avatarClothes = storeManager.configStore.retrieveClothes(clothesId);
        if (avatarClothes == null)
        {
            avatarClothes = storeManager.configStore.retrieveClothes("M_F_standard");
        }
        // The hat colour comes from the clothes' kitColour, so hat and main kit always match for
        // the player.
        match.player.kitColour = avatarClothes.kitColour;
        match.player.kitSecondaryColour = avatarClothes.kitSecondaryColour;
        match.player.hatColour = avatarClothes.kitColour;

        string shoesId = avatar.shoes;
        if (string.IsNullOrEmpty(shoesId) || !storeManager.purchaseStore.isPurchased(shoesId))
        {
            shoesId = "stickBasic";
        }
        // The shoe only feeds the stat modifiers below; it is not stored on the config.
        var avatarShoe = storeManager.configStore.retrieveShoe(shoesId);
        if (avatarShoe == null)
        {
            avatarShoe = storeManager.configStore.retrieveShoe("stickBasic");
        }
        // Base stats come from a generic player entry chosen by the player's gender.
        PlayerConfig baseConfig = storeManager.playersStore.retrievePlayer(!match.player.female ? "youMale" : "youFemale");

        // Each stat is the account's own value plus the base stat scaled by the shoe's
        // gender-specific modifier divided by 100, so the shoe modifier is applied as a share of
        // the base value.
        match.player.runSpeed = storeManager.accountStore.userConfig.runSpeed + (baseConfig.runSpeed * ((!match.player.female ? avatarShoe.runningSpeedMale : avatarShoe.runningSpeedFemale) / 100));
        match.player.reactionTime = storeManager.accountStore.userConfig.reactionTime + (baseConfig.reactionTime * ((!match.player.female ? avatarShoe.reactionTimeMale : avatarShoe.reactionTimeFemale) / 100));

        // Adjust speed if in tournament mode
        if (match.gameMode == "tour")
        {
            // Tour matches clone the player again and use the config that the energy calculation
            // returns. userControlled is then set on that returned config.
            match.player = (PlayerConfig)match.player.clone();
            match.player = EnergyImpactManager.calculateEnergyImpactOnPlayer(match.player);
            match.player.userControlled = true;
        }
    }

    /// <summary>
    /// Chooses drill components from predicates on match.id. Timing, service and placement are
    /// separate if blocks, so an id matching more than one family ends with the later block's
    /// practiceComponent, practiceSystem and pracometer. Within a family only the first matching
    /// level branch applies. An id that matches a family but no level still gets that family's
    /// practiceSystem and pracometer.
    /// </summary>
    private void configurePracticeMatch(MatchConfig match)
    {
        if (GameModes.isTiming(match.id))
        {
            if (GameModes.isAdvance(match.id))
            {
                // Each timing level pairs a PracticeTiming with a ball-machine delivery list;
                // lists may repeat a delivery, and this one has ten entries.
                match.practiceComponent = new PracticeTiming(5, 15, false);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.deepMediumLeft, Delivery.shortMediumRight, 
                    Delivery.shortMediumLeft, Delivery.shortWideRight, Delivery.deepNarrowLeft,
                    Delivery.shortMediumLeft, Delivery.deepNarrowRight, Delivery.shortWideLeft,
                    Delivery.deepMediumRight,Delivery.shortWideRight}));
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isIntermediate(match.id))
            {
                match.practiceComponent = new PracticeTiming(5, 20, false);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.deepMediumLeft, Delivery.deepMediumRight, Delivery.shortWideLeft, Delivery.shortWideRight }));
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isNovice(match.id))
            {
                match.practiceComponent = new PracticeTiming(2, 15, false);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.deepNarrowLeft, Delivery.deepNarrowRight }));
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isNovice2(match.id))
            {
                // The level-2 timing drills pass true as the third argument, add an empty
                // placement target set, and turn off net approach for both players.
                match.practiceComponent = new PracticeTiming(15, 1, true);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.longNarrowRight, Delivery.longNarrowLeft }));
                match.placementTarget = new PlacementTargetComponent(new PlacementTarget[0]);
                match.opponent.netApproachProbability = 0;
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isIntermediate2(match.id))
            {
                match.practiceComponent = new PracticeTiming(25, 2, true);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.longNarrowRight, Delivery.longMediumRight, Delivery.shortNarrowRight,
		                    Delivery.shortNarrowLeft, Delivery.longMediumLeft, Delivery.longNarrowLeft }));
                match.placementTarget = new PlacementTargetComponent(new PlacementTarget[0]);
                match.opponent.netApproachProbability = 0;
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isAdvanced2(match.id))
            {
                match.practiceComponent = new PracticeTiming(35, 3, true);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.longNarrowRight, Delivery.longMediumRight, Delivery.shortNarrowRight,
		                    Delivery.shortNarrowLeft, Delivery.longMediumLeft, Delivery.longNarrowLeft }));
                match.placementTarget = new PlacementTargetComponent(new PlacementTarget[0]);
                match.opponent.netApproachProbability = 0;
                match.player.netApproachProbability = 0;
            }
            match.practiceSystem = "Timing";
            match.pracometer = true;
        }

        // Service drills: the first three levels use PracticeService with a service type, and the
        // level-2 variants switch to PracticePlacement with a ball machine and targets.
        if (GameModes.isService(match.id))
        {
            if (GameModes.isAdvance(match.id))
            {
                match.practiceComponent = new PracticeService(5, 6, PracticeService.Type.Flamer);
            }
            else if (GameModes.isIntermediate(match.id))
            {
                match.practiceComponent = new PracticeService(2, 6, PracticeService.Type.Flamer);
            }
            else if (GameModes.isNovice(match.id))
            {
                match.practiceComponent = new PracticeService(3, 10, PracticeService.Type.Serve);
            }
            else if (GameModes.isNovice2(match.id))
            {
                // This is the only PracticePlacement built with four arguments, and its target set
                // has all six positions.
                match.practiceComponent = new PracticePlacement(3, 10, false, true);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.shortMediumRight, Delivery.shortMediumLeft }));
                match.placementTarget = new PlacementTargetComponent(new[]
                {
                    PlacementTarget.netLeft, PlacementTarget.netRight, 
                    PlacementTarget.farLeft, PlacementTarget.farRight, 
                    PlacementTarget.nearLeft, PlacementTarget.nearRight 
                });
                match.opponent.netApproachProbability = 0;
            }
            else if (GameModes.isIntermediate2(match.id))
            {
                match.practiceComponent = new PracticePlacement(5, 10, false);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.shortMediumRight, Delivery.shortMediumLeft }));
                match.placementTarget = new PlacementTargetComponent(new[]
                {
                    PlacementTarget.nearLeft, PlacementTarget.nearRight
                });
                match.opponent.netApproachProbability = 0;
                
            }
            else if (GameModes.isAdvanced2(match.id))
            {
                match.practiceComponent = new PracticePlacement(8, 10, false);
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.shortMediumRight, Delivery.shortMediumLeft }));
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		                PlacementTarget.sideRight, PlacementTarget.nearRight, 
		                PlacementTarget.nearLeft, PlacementTarget.sideLeft
                });
                match.opponent.netApproachProbability = 0;
            }
            // Ids that are not level 2 have their targets replaced with near left and near right.
            // Targets set in the level-2 branches survive only when isLevel2 is true; for example,
            // an advance service id ends with just the two near targets.
            if (!GameModes.isLevel2(match.id)) {
                match.placementTarget = new PlacementTargetComponent(new[]
                {
                    PlacementTarget.nearLeft, PlacementTarget.nearRight
                });
            }
            
            match.practiceSystem = "Service";
            match.pracometer = true;
        }

        // Placement drills are the one family that sets pracometer to false. Restored practice
        // matches set it back to true in restoreMatchConfig.
        if (GameModes.isPlacement(match.id))
        {
            if (GameModes.isAdvance(match.id))
            {
                match.practiceComponent = new PracticePlacement(10, 15, false);
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		                PlacementTarget.farLeft, PlacementTarget.farRight, PlacementTarget.nearLeft, 
		                PlacementTarget.nearRight, PlacementTarget.netLeft, PlacementTarget.netRight
                });
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] {Delivery.deepMediumLeft, Delivery.deepMediumRight, 
                    Delivery.shortWideLeft, Delivery.deepMediumRight, Delivery.netNarrowLeft, Delivery.netNarrowRight,
                    Delivery.deepMediumRight, Delivery.deepMediumLeft, Delivery.shortMediumRight, Delivery.shortMediumLeft}));
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isAdvanced2(match.id))
            {
                match.practiceComponent = new PracticePlacement(10, 11, false);
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		            PlacementTarget.farLeft, PlacementTarget.farRight, 
		            PlacementTarget.nearLeft, PlacementTarget.nearRight, 
		            PlacementTarget.netLeft, PlacementTarget.netRight
                });
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] {Delivery.shortNarrowRight, Delivery.shortNarrowLeft, 
                        Delivery.deepNarrowRight, Delivery.deepNarrowLeft, 
		                Delivery.netNarrowRight, Delivery.netNarrowLeft,
		                Delivery.deepMediumRight, Delivery.deepMediumLeft}));
            }
            else if (GameModes.isIntermediate(match.id))
            {
                match.practiceComponent = new PracticePlacement(10, 15, false);
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		            PlacementTarget.farLeft, PlacementTarget.farRight, 
		            PlacementTarget.nearLeft, PlacementTarget.nearRight
            	});
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.deepNarrowLeft, Delivery.deepMediumRight, Delivery.deepMediumLeft,
		                Delivery.deepNarrowRight, Delivery.deepMediumRight, Delivery.deepMediumLeft,
		                Delivery.deepMediumRight}));
            }
            else if (GameModes.isIntermediate2(match.id))
            {
                match.practiceComponent = new PracticePlacement(3, 10, false);
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		            PlacementTarget.netLeft, 	PlacementTarget.netRight
            	});
                // The delivery list repeats deepNarrowLeft, so the machine's list has three
                // entries over two distinct deliveries.
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.deepNarrowLeft, Delivery.deepNarrowRight, Delivery.deepNarrowLeft}));
                match.player.netApproachProbability = 0;
            }
            else if (GameModes.isNovice(match.id))
            {
                match.practiceComponent = new PracticePlacement(5, 15, false);
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		            PlacementTarget.farLeft, PlacementTarget.farRight
            	});
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.deepNarrowLeft, Delivery.deepNarrowRight, Delivery.deepNarrowLeft}));
            }
            else if (GameModes.isNovice2(match.id))
            {
                match.practiceComponent = new PracticePlacement(4, 10, false);
                match.placementTarget = new PlacementTargetComponent(new[]
                {
		            PlacementTarget.farLeft, PlacementTarget.farRight
            	});
                match.ballMachine = new BallMachineConfig(new List<Delivery>(
                    new[] { Delivery.shortMediumLeft, Delivery.shortMediumRight }));
                match.player.netApproachProbability = 0;
            }
            
            match.practiceSystem = "Placement";
            match.pracometer = false;
        }
    }

    /// <summary>
    /// Minimal celebration unless the saved gameLevel equals TourProgress.Round.F for the draw's
    /// total rounds. The comparison must run before gameLevel is overwritten with currentRound at
    /// the end; swapping the order would compare the current round instead.
    /// </summary>
    public virtual void configureTourMatch(MatchConfig match, Tour tour, TourDrawStatus drawStatus)
    {
        match.celebrationLevel = match.gameLevel != TourProgress.Round.F(drawStatus.totalRounds) 
            ? CelebrationLevel.Minimal 
            : CelebrationLevel.Normal;
        match.totalRounds = drawStatus.totalRounds;
        
        match.finishSystem = typeof(FinishTourSystem);
        // The finish component is created before the handler because the handler is given this
        // same instance, cast to FinishTour, together with the draw status.
        match.finishComponent = new FinishTour();
        match.postMatchScoreHandler = new PostTourScoreHandler(this.storeManager, drawStatus, (FinishTour)match.finishComponent);

        match.gameLevel = drawStatus.currentRound;
    }

    /// <summary>
    /// Builds a daily match config from a challenge and returns null for a null challenge. The
    /// player comes from the logged-in account, and the opponent and venue come from the challenge.
    /// </summary>
    private MatchConfig configureDailyChallengeMatch(DailyMatchChallenge dailyMatch)
    {
        if (dailyMatch == null)
            return null;

        var result = new MatchConfig
        {
            id          = dailyMatch.matchId,
            gameMode    = "daily",
            title       = dailyMatch.title,
            player      = app.storeManager.accountStore.isLoggedIn().toPlayerConfig(),
            opponent    = dailyMatch.opponent,
            isDaily     = true,
            isToken     = true,
            venue       = dailyMatch.venueConfig,
        };
        
        // gameType.assign writes the challenge's game-type settings onto the new config after the
        // initialiser has run.
        dailyMatch.gameType.assign(result);
        
        result.celebrationLevel         = CelebrationLevel.Minimal;
        result.finishSystem             = typeof(FinishDailySystem);
        result.finishComponent          = new FinishDaily();
        result.postMatchScoreHandler    = new PostDailyScoreHandler(this.app.storeManager, 
                                                                    (FinishDaily) result.finishComponent);
        
        return result;
    }
    
    /// <summary>
    /// Same shape as the daily builder, with exhibition finish and score handler types and both
    /// isDaily and isToken false.
    /// </summary>
    public virtual MatchConfig configureExhibitionMatch(ExhibitionMatch @event)
    {
        var result = new MatchConfig
        {
            id          = @event.matchId,
            gameMode    = "exhibition",
            title       = @event.title,
            player      = app.storeManager.accountStore.isLoggedIn().toPlayerConfig(),
            opponent    = @event.opponent,
            isDaily     = false,
            isToken     = false,
            venue       = @event.venueConfig,
        };
        
        @event.gameType.assign(result);
        
        result.celebrationLevel         = CelebrationLevel.Minimal;
        result.finishSystem             = typeof(FinishExhibitionSystem);
        result.finishComponent          = new FinishExhibition();
        result.postMatchScoreHandler    = new PostExhibitionScoreHandler(this.app.storeManager, 
                                                                        (FinishExhibition)result.finishComponent);
        
        return result;
    }
}
