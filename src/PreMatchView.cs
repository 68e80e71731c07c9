/*
 * Drives the screen shown just before a match: it reads the pending MatchConfig from the app's
 * view data, fills in names, match length and attribute panels, and loads both character models
 * and the court in the background. prepare fills the labels and panels and blocks the play button,
 * and start then begins loading the court. The loadingCourt setter is the single switch that
 * blocks or enables the play button. Tour matches also show an energy panel fed by the energy
 * service. showMatch hands the same MatchConfig to the game view that replaces this one.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = System.Array;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

[Serializable]
public class PreMatchView : ViewContainer
{
    [SerializeField]
    public tk2dUIItem playButton;
    [SerializeField]
    public CCText playButtonText;
    [SerializeField]
    public Spinner spinner;
    [SerializeField]
    public tk2dTextMesh playerName;
    [SerializeField]
    public tk2dTextMesh opponentName;
    [SerializeField]
    public tk2dTextMesh sets;
    [SerializeField]
    public AttributePanel playerAttributePanel;
    [SerializeField]
    public AttributePanel opponentAttributePanel;
    [SerializeField]
    public HeartEnergyBar heartEnergyBar;
    [SerializeField]
    public Transform playerTransform;

    [SerializeField]
    public Transform opponentTransform;
    [SerializeField]
    public GameObject lowerPanel;
    [SerializeField] public tk2dUIItem energyDrinkButton;
    public CharacterModel playerCharacter;
    /// <summary>
    /// Taken from the view data in prepare and shared by every later method; start, stop, dispose
    /// and the back button all read its venue or gameMode, so prepare must run first.
    /// </summary>
    private MatchConfig matchConfig;
    private EnergyManagerService energyManagerService;

    public override void prepare()
    {
        base.prepare();

        app.storeManager.rewardVideoService.initializeRewardVideoSDK();
        energyManagerService = app.storeManager.energyManagerService;

        var value = app.getCurrentViewData() as Hashtable;
        matchConfig = value["matchConfig"] as MatchConfig;
        // Falls back to ColourConfig.blue when the view data has no "bgColour" entry.
        var colour = (Color)(!value.ContainsKey("bgColour") ? ColourConfig.blue : value["bgColour"]);
        // Replaces whatever player the caller put in the config with the current account's player,
        // so the names and models below reflect the signed-in player.
        matchConfig.player = app.storeManager.accountStore.playerAccount.toPlayerConfig();
        setBackgroundColour(colour);
        var gameModeValue = string.Empty;
        var gameModeLabel = string.Empty;
        // Any mode other than the four listed leaves both sidebar strings empty.
        var str = matchConfig.gameMode;
        if (str == "practice")
        {
            gameModeValue = "training";
            gameModeLabel = "Training";
        }
        else if (str == "tour")
        {
            gameModeValue = "tour";
            gameModeLabel = "tournament";
        }
        else if (str == "exhibition")
        {
            gameModeValue = "exhibition";
            gameModeLabel = "Exhibition";
        }
        else if (str == "daily")
        {
            gameModeValue = "daily";
            gameModeLabel = "Daily";
        }
        GameObject.Find("MenuSideBar").GetComponent<MenuSideBar>().viewData = new Boo.Lang.Hash {{"Game Mode", gameModeValue}, {"gaMode", gameModeLabel}};
        playerName.text = matchConfig.player.shortName;
        opponentName.text = matchConfig.opponent.shortName;
        if (matchConfig.gameType != null)
        {
            // Picks singular or plural from the count: numberOfSets 1 gives "1 " plus the "Set"
            // string, and 3 gives "3 " plus "Sets". Without a gameType, sets are used, as in the
            // final else.
            if (matchConfig.gameType.scoreType == "sets")
                sets.text = matchConfig.numberOfSets + " " + (matchConfig.numberOfSets <= 1 ? StringsStore.Get("Set") : StringsStore.Get("Sets"));
            else if (matchConfig.gameType.scoreType == "games")
                sets.text = matchConfig.gameType.gameLength + " " + (matchConfig.gameType.gameLength <= 1 ?
                    StringsStore.Get("Game") : StringsStore.Get("Games"));
            else if (matchConfig.gameType.scoreType == "points")
                sets.text = matchConfig.gameType.gameLength + " " +
                            (matchConfig.gameType.gameLength <= 1 ? StringsStore.Get("Point") : StringsStore.Get("POINTS"));
        }
        else
            sets.text = matchConfig.numberOfSets + " " +
                (matchConfig.numberOfSets <= 1 ? StringsStore.Get("Set") : StringsStore.Get("Sets"));
        // characterLoaded removes itself from this signal when it fires, so the subscription lasts
        // for one model batch only.
        CharacterModel.modelCreatedMultiple.add(characterLoaded);
        // The model array comes back in this order, so index 0 is the player and index 1 the
        // opponent, which characterLoaded relies on.
        CharacterModel.createAsync(new PlayerConfig[] {matchConfig.player, matchConfig.opponent},
            new[] {CharacterModel.model3, CharacterModel.model7});
        // The energy panel exists only for tour matches; other modes hide it and never subscribe
        // to energy regeneration.
        if (!matchConfig.gameMode.Equals("tour"))
        {
            lowerPanel.SetActive(false);
        }
        else
        {
            energyManagerService.updateUserEnergyStats();
            energyManagerService.userEnergyRegenerated.add(energyRegenerated);
            
            heartEnergyBar.setEnergyValue(energyManagerService.getCurrentUserEnergy());


            int energyDrinkCounter = energyManagerService.getCurrentUserEnergyDrinkCount();

            // The drink button appears only when energy is below 100 and at least one drink is
            // held, e.g. energy 80 with 2 drinks shows it, energy 100 hides it.
            energyDrinkButton.gameObject.SetActive(energyManagerService.getCurrentUserEnergy() < 100 && energyDrinkCounter > 0);

        }
        // Blocks the play button until a court is ready; start or courtLoaded turns it back on.
        loadingCourt = true;
        var playerConfig = new PlayerConfig();
        // The attribute panel receives a fresh PlayerConfig filled from the opponent rather than
        // the opponent object itself.
        matchConfig.opponent.copyTo(playerConfig);
        var racquet = app.storeManager.configStore.retrieveRacquet(app.storeManager.accountStore.retrievePlayerAvatar().racquet);
        playerAttributePanel.playerConfigToAttributePanel(RacquetTileData.racquetToRacquetTile(racquet), matchConfig.gameMode == "tour");
        opponentAttributePanel.setPlayerData(playerConfig);
        app.postSplashViewSetByPushNotificationHandler = null;
    }

    /// <summary>
    /// Called by either court loader when loading finishes; it re-enables play and, when the result
    /// is a standard court renderer, gives it the venue. For anything else the cast yields null and
    /// only the button changes.
    /// </summary>
    private void courtLoaded(object court)
    {
        loadingCourt = false;
        var standardCourtRenderer = court as StandardCourtRenderer;
        if (standardCourtRenderer) standardCourtRenderer.venueConfig = matchConfig.venue;
    }

    /// <summary>
    /// Write-only switch: a truthy value detaches showMatch from the play button and shows the
    /// spinner with "loadingCourt" text; a falsy value attaches showMatch and shows "play".
    /// </summary>
    private object loadingCourt
    {
        set
        {
            if (RuntimeServices.ToBool(value))
            {
                playButton.OnClick -= showMatch;
                playButtonText.Text = StringsStore.Get("loadingCourt");
                spinner.enabled = true;
                spinner.gameObject.SetActive(true);
            }
            else
            {
                playButton.OnClick += showMatch;
                playButtonText.Text = StringsStore.Get("play");
                spinner.enabled = false;
                spinner.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Parents each model under its slot, centres it and anchors it at the bottom middle; the
    /// player (index 0) is drawn at 1.4 times scale, the opponent at 1.
    /// </summary>
    private void characterLoaded(CharacterModel[] character)
    {
        CharacterModel.modelCreatedMultiple.remove(characterLoaded);
        playerCharacter = character[0];
        
        for (int i = 0; i < character.Length; i++)
        {
            var scale = i != 0 ? 1 : 1.4f;
            STUtils.AddChild(i != 0 ? opponentTransform : playerTransform, character[i]);
            character[i].transform.localPosition = Vector3.zero;
            character[i].transform.localScale = new Vector3(scale, scale, scale);
            character[i].gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
        }

    }

    /// <summary>
    /// Starts the court load. A custom venue whose bundle is already present enables play at once;
    /// otherwise it subscribes courtLoaded before calling load so the completion signal cannot be
    /// missed.
    /// </summary>
    public override void start()
    {
        base.start();

        if (matchConfig.venue.isCustom)
        {
            if (!AssetBundleDownLoader.exists(matchConfig.venue.url))
            {
                AssetBundleDownLoader.onBundleLoaded(matchConfig.venue.url).add(courtLoaded);
                AssetBundleDownLoader.load(matchConfig.venue.url);
            }
            else loadingCourt = false;
        }
        else
        {
            loadingCourt = true;
            StandardCourtLoader.onLoaded.add(courtLoaded);
            StandardCourtLoader.load();
        }
        if (matchConfig.gameMode.Equals("tour"))
            energyDrinkButton.OnClick += onEnergyDrinkButtonPressed;
    }

    public override void stop()
    {
        // Detaches the play handler attached by the loadingCourt setter.
        playButton.OnClick -= showMatch;
        if (matchConfig.gameMode.Equals("tour"))
            energyDrinkButton.OnClick -= onEnergyDrinkButtonPressed;
        base.stop();
    }

    private void startMatch()
    {
        showMatch();
    }

    private void onEnergyDrinkButtonPressed()
    {
        // The button is hidden after any attempt, whatever status ConsumeEnergyDrink returns; the
        // heart bar only updates on Success.
        int energyDrinkCounter = energyManagerService.getCurrentUserEnergyDrinkCount();
        if (energyDrinkCounter < 100)
        {
            ConsumeEnergyDrinkStatus status = energyManagerService.ConsumeEnergyDrink();

            if (status == ConsumeEnergyDrinkStatus.Success)
            {
                double energy = energyManagerService.getCurrentUserEnergy();
                heartEnergyBar.setEnergyValue(energy);
            }

            energyDrinkButton.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Listener on userEnergyRegenerated, added only for tour matches, that refreshes the heart
    /// bar.
    /// </summary>
    private void energyRegenerated()
    {
        double energy = energyManagerService.getCurrentUserEnergy();
        heartEnergyBar.setEnergyValue(energy);
    }
    /// <summary>
    /// Removes the court listener matching the venue type chosen in start, and the energy listener.
    /// </summary>
    public override void dispose()
    {
        if (matchConfig.venue.isCustom)
            AssetBundleDownLoader.onBundleLoaded(matchConfig.venue.url).remove(courtLoaded);
        else 
            StandardCourtLoader.onLoaded.remove(courtLoaded);
        energyManagerService.userEnergyRegenerated.remove(energyRegenerated);
        base.dispose();
    }

    /// <summary>
    /// Leaving unloads whichever court was being prepared; tour matches return to the main menu,
    /// other modes pop back one view.
    /// </summary>
    public override void handleBackButton()
    {
        if (matchConfig.venue.isCustom)
        {
            AssetBundleDownLoader.onBundleLoaded(matchConfig.venue.url).remove(courtLoaded);
            AssetBundleDownLoader.unload(matchConfig.venue.url);
        }
        else
        {
            StandardCourtLoader.onLoaded.remove(courtLoaded);
            StandardCourtLoader.unload();
        }
        if (matchConfig.gameMode.Equals("tour"))
            app.popToMainMenu();
        else app.popView();
    }

    private void showMatch()
    {
        // Refreshes the player from the account again in case it changed while this screen was
        // open.
        matchConfig.player = app.storeManager.accountStore.playerAccount.toPlayerConfig();
        if (matchConfig.gameMode == "tour")
        {
            // For tour matches, resets the draw transition flag, pauses energy regeneration and
            // sets a flag to check for a low energy message; daily matches set the daily challenge
            // message flag instead.
            app.storeManager.settingsStore.store("drawTransitionShown", 0);
            energyManagerService.PauseEnergyRegenerationBeforeEnteringTour();
            app.storeManager.settingsStore.store("shouldCheckForLowEnergyMessage", 1);
        }
        else if(matchConfig.gameMode == "daily")
            app.storeManager.settingsStore.store("shouldShowDailyChallengeMessage", 1);

        // Replaces this view with the game view rather than pushing it.
        app.replaceView(GameViewFactory.GameView(matchConfig), matchConfig);
    }
}
