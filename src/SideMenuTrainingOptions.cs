/*
 * Side menu of buttons that either open other scenes directly or slide this menu out and replace
 * it with a chosen side panel. create instantiates the prefab, stores the view data and calls
 * start, which hooks every button and adapts the layout to training progress and the pre-match
 * scene. The slide-out tween calls onSideBarClosed, which pushes the panel for selectedOption and
 * destroys this menu. OnDestroy then unhooks the buttons through stop.
 */
using System.Collections;using Boo.Lang.Runtime;using UnityEngine;
[System.Serializable]
public class SideMenuTrainingOptions : MonoBehaviour {
    public  tk2dUIItem energyButton= default(tk2dUIItem);
    public  tk2dUIItem rankingsButton= default(tk2dUIItem);
    public  tk2dUIItem racquetButton= default(tk2dUIItem);
    public  tk2dUIItem shoeButton= default(tk2dUIItem);
    public  tk2dUIItem customizeButton= default(tk2dUIItem);
    public  tk2dUIItem friendsButton= default(tk2dUIItem);
    public  tk2dUIItem settingsButton= default(tk2dUIItem);
    public  tk2dUIItem soundButton= default(tk2dUIItem);
    public  System.Collections.Hashtable viewData=  null;
    private  MenuSideBar menuSideBar= null;
    private  bool isPreMatch= false;
    private  App app= null;
    /// <summary>
    /// Set by a panel button before sliding out, and read by onSideBarClosed once the tween ends.
    /// </summary>
    private  SideMenuOptions selectedOption;

    public static SideMenuTrainingOptions create(Hashtable viewData) {
        SideMenuTrainingOptions instance = (SideMenuTrainingOptions)STUtils.createObject("Components/SideMenuTrainingOptions", typeof(SideMenuTrainingOptions));
        instance.viewData = viewData;
        // start runs right after viewData is assigned, so the button handlers can pass it on.
        instance.start();
        return instance;
    }
    public virtual void start() {
        app = App.Instance();
        menuSideBar = UnityEngine.Object.FindObjectOfType<MenuSideBar>();
        menuSideBar.setBackMenu(SideBarBackMenu.None);
        energyButton.OnClick += onEnergyButtonPressed;
        rankingsButton.OnClick += onRankingsButtonPressed;
        racquetButton.OnClick += onRacquetButtonPressed;
        shoeButton.OnClick += onShoeButtonPressed;
        customizeButton.OnClick += onCustomizeButtonPressed;
        friendsButton.OnClick += onFriendsButtonPressed;
        settingsButton.OnClick += onSettingsButtonPressed;
        soundButton.OnClick += onSoundButtonPressed;
        // Pre-match is detected by the loaded scene's name.
        isPreMatch = (Application.loadedLevelName.Equals("PreMatch"));
        setSoundButtonSprite(((app.storeManager.settingsStore.retrieve("soundToggle")) == 1));
        // When training is incomplete or the scene is pre-match, rankings are hidden. Energy is
        // shown only in pre-match when the current match is neither exhibition nor daily, and
        // missing view data or match config counts as a training mode.
        if ((isUserCompletedTraining() == false) || (isPreMatch)) {
            bool isNonTrainingGamemode = false;
            Hashtable currentViewData = app.getCurrentViewData() as Hashtable;
            if (RuntimeServices.EqualityOperator(currentViewData, null) == false)
            {
                MatchConfig matchConfig = currentViewData["matchConfig"] as MatchConfig;
                if (RuntimeServices.EqualityOperator(matchConfig, null) == false)
                {
                    isNonTrainingGamemode = matchConfig.gameMode == "exhibition" || matchConfig.gameMode == "daily";
                }
            }
            rankingsButton.gameObject.SetActive(false);
            energyButton.gameObject.SetActive(isPreMatch && !isNonTrainingGamemode);
            if ((isPreMatch) && (isNonTrainingGamemode == false)) swapButtonPositionsForPreMatch();
        }
    }
    public virtual void stop() {
        energyButton.OnClick -= onEnergyButtonPressed;
        rankingsButton.OnClick -= onRankingsButtonPressed;
        racquetButton.OnClick -= onRacquetButtonPressed;
        shoeButton.OnClick -= onShoeButtonPressed;
        customizeButton.OnClick -= onCustomizeButtonPressed;
        friendsButton.OnClick -= onFriendsButtonPressed;
        settingsButton.OnClick -= onSettingsButtonPressed;
        soundButton.OnClick -= onSoundButtonPressed;
    }
    /// <summary>
    /// Moves customize, shoe, racquet and energy each into the slot of the button before it in that
    /// chain, starting from the friends slot, then hides friends so that energy fits into the freed
    /// slot.
    /// </summary>
    private void swapButtonPositionsForPreMatch() {
        Vector3 friendsPos = friendsButton.gameObject.transform.localPosition;
        Vector3 customizePos = customizeButton.gameObject.transform.localPosition;
        Vector3 racquetPost = racquetButton.gameObject.transform.localPosition;
        Vector3 shoePos = shoeButton.gameObject.transform.localPosition;
        customizeButton.gameObject.transform.localPosition = friendsPos;
        shoeButton.gameObject.transform.localPosition = customizePos;
        racquetButton.gameObject.transform.localPosition = shoePos;
        energyButton.gameObject.transform.localPosition = racquetPost;
        friendsButton.gameObject.SetActive(false);
    }
    private void onEnergyButtonPressed() {
        selectedOption = SideMenuOptions.Energy;
        animteToLeft();
    }
    private void onRankingsButtonPressed() => app.pushView("RankingScene");
    /// <summary>
    /// Slides the menu to local x = 39. Only this tween's completion runs onSideBarClosed, so every
    /// panel choice sets selectedOption and then comes through here.
    /// </summary>
    private void animteToLeft() {
        GameObject menuObject = gameObject;
        Hashtable objectArgs = new Boo.Lang.Hash();
        objectArgs.Add("x", 39);
        objectArgs.Add("time", MenuSideBar.animationDuration);
        objectArgs.Add("delay", MenuSideBar.animationDelay);
        objectArgs.Add("islocal", true);
        objectArgs.Add("oncompletetarget", gameObject);
        objectArgs.Add("oncomplete", "onSideBarClosed");
        objectArgs.Add("easetype", "linear");
        objectArgs.Add("looptype", "none");
        iTween.MoveTo(menuObject, objectArgs);
    }
    /// <summary>
    /// Brings the menu back to local x = 11.95 with the same timing and no completion callback.
    /// </summary>
    public virtual void slideIn() {
        GameObject menuObject = gameObject;
        Hashtable objectArgs = new Boo.Lang.Hash();
        objectArgs.Add("x", 11.95f);
        objectArgs.Add("time", MenuSideBar.animationDuration);
        objectArgs.Add("delay", MenuSideBar.animationDelay);
        objectArgs.Add("islocal", true);
        objectArgs.Add("easetype", "linear");
        objectArgs.Add("looptype", "none");
        iTween.MoveTo(menuObject, objectArgs);
    }
    /// <summary>
    /// Called by name when the slide-out tween completes; an option value with no matching branch
    /// only destroys the menu.
    /// </summary>
    private void onSideBarClosed() {
        if (selectedOption == SideMenuOptions.Energy)
        {
            EnergyPanel energyPanel = (EnergyPanel)STUtils.createObject("Components/EnergyPanel", typeof(EnergyPanel));
            menuSideBar.pushSideView(energyPanel, this, viewData);
        } 
        else if (selectedOption == SideMenuOptions.Racquets)
        {
            RacquetPanel racquetPanel = (RacquetPanel)STUtils.createObject("Components/RacquetPanel", typeof(RacquetPanel));
            menuSideBar.pushSideView(racquetPanel, this, viewData);
        } 
        else if (selectedOption == SideMenuOptions.Shoes)
        {
            ShoePanel shoePanel = (ShoePanel)STUtils.createObject("Components/ShoePanel", typeof(ShoePanel));
            menuSideBar.pushSideView(shoePanel, this, viewData);
            // The shoe panel's depth is reset to 0 after it is pushed.
            Vector3 transform = shoePanel.gameObject.transform.localPosition;
            transform.z = 0;
            shoePanel.gameObject.transform.localPosition = transform;
        } 
        else if (selectedOption == SideMenuOptions.Customize)
        {
            ChangeAppearancePanel changeAppearancePanel = (ChangeAppearancePanel)STUtils.createObject("Components/ChangeAppearancePanel", typeof(ChangeAppearancePanel));
            menuSideBar.pushSideView(changeAppearancePanel, this, viewData);
        }
        Object.Destroy(gameObject);
    }
    private void onRacquetButtonPressed() {
        selectedOption = SideMenuOptions.Racquets;
        animteToLeft();
    }
    private void onShoeButtonPressed() {
        selectedOption = SideMenuOptions.Shoes;
        animteToLeft();
    }
    private void onCustomizeButtonPressed() {
        selectedOption = SideMenuOptions.Customize;
        animteToLeft();
    }
    private void onFriendsButtonPressed() => app.pushView("FriendsScene", viewData);
    private void onSettingsButtonPressed() => app.pushView("SettingsMenu", viewData);
    private void onSoundButtonPressed()
    {
        AudioManager audioManager = AudioManager.Instance();
        bool isPlaying = audioManager.isPlaying();
        // The stored toggle and the icon describe the new state: playing becomes 0 with the off
        // icon, and silent becomes 1 with the on icon. Playback is then faded out or the menu
        // sound starts.
        app.storeManager.settingsStore.store("soundToggle", isPlaying ? 0 : 1);
        setSoundButtonSprite(!isPlaying);
        if (audioManager.isPlaying())
        {
            audioManager.stopWithFadeOut();
        }
        else
        {
            audioManager.playSound("menu-sound");
        }
    }
    /// <summary>
    /// The speaker sprite is the first child of the button's first child.
    /// </summary>
    private void setSoundButtonSprite(bool isTurnedOn) => soundButton.transform.GetChild(0).GetChild(0).GetComponent<tk2dSprite>().SetSprite((!isTurnedOn) ? "speaker_off" : "speaker_on");
    public virtual void OnDestroy() => stop();
    /// <summary>
    /// Training counts as completed when the current training level is anything but 0.
    /// </summary>
    public virtual bool isUserCompletedTraining() 
    {
        int currentLevel = (int)(App.Instance().storeManager.progressStore.getCurrentTrainingLevel());
        return currentLevel != 0;
    }
}
