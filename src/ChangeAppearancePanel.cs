/*
 * Side-bar editor for the player's avatar look: head style, hat, hair colour, skin colour and
 * handedness. prepare() snapshots the stored avatar into defaultPlayer, finds the five controls in
 * the scene, loads their options and selects the current values. Each selection change applies at
 * once to the preview character and enables the save button. Saving writes the character's
 * appearance to the stored avatar and the server and updates the snapshot; closing without saving
 * restores the snapshot on the character.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ChangeAppearancePanel : SideViewContainer
{
    public tk2dUIItem clothesButton;

    public tk2dUIItem saveButton;

    public tk2dUIItem updateNameButton;

    public CustomizeAppearanceControl hatStyleControl;

    public CustomizeAppearanceControl headConfigControl;

    public CustomizeAppearanceControl hairColorControl;

    public CustomizeAppearanceControl skinColorControl;

    public CustomizeAppearanceControl handControl;

    private Color[] hatStyleDotColor;

    private Color[] headConfigDotColor;

    private Color[] hairColorDotColor;

    private Color[] skinColorDotColor;

    private Color[] handDotColor;

    private string[] hatStyleData;

    private string[] headConfigData;

    private string[] hairColorData;

    private string[] skinColorData;

    private string[] handData;

    /// <summary>
    /// The stored avatar as read in prepare; saveAppearance reads a fresh avatar from the account
    /// store instead of using this field.
    /// </summary>
    private STAvatar avatar;

    /// <summary>
    /// Snapshot of the last saved look; onSideCloseButtonPressed resets the character to it, so
    /// every save must update it.
    /// </summary>
    private STAvatar defaultPlayer;

    public ChangeAppearancePanel()
    {
        // handChanged compares against these values and treats only "left" as left-handed.
        handData = new string[] { "right", "left" };
    }
    protected void handleBackButton()
    {
        app.popView();
    }

    public override void prepare()
    {
        base.prepare();
        // Initializes the app when the store manager is not yet available, so the account lookups
        // below can run.
        if (RuntimeServices.EqualityOperator(app.storeManager, null))
        {
            app.init();
        }
        menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
        runBasicAnimation = true;
        // Starts from the current local position and overrides only x for the slide-in animation.
        animatedPosition = base.transform.localPosition;
        animatedPosition.x = 2.65f;
        avatar = app.storeManager.accountStore.retrievePlayerAvatar();
        defaultPlayer = new STAvatar(avatar);
        PlayerAccount playerAccount = app.storeManager.accountStore.retrievePlayer();
        // These lookups replace whatever was set on the public fields; each needs a scene object
        // of exactly that name carrying a CustomizeAppearanceControl.
        headConfigControl = GameObject.Find("HeadConfig").GetComponent<CustomizeAppearanceControl>();
        hatStyleControl = GameObject.Find("HatStyle").GetComponent<CustomizeAppearanceControl>();
        hairColorControl = GameObject.Find("HairColor").GetComponent<CustomizeAppearanceControl>();
        skinColorControl = GameObject.Find("SkinColor").GetComponent<CustomizeAppearanceControl>();
        handControl = GameObject.Find("Hand").GetComponent<CustomizeAppearanceControl>();
        // Head styles depend on the avatar's gender; hats, colours and hands are shared.
        if (avatar.female)
        {
            headConfigData = new string[] { CharacterConfig.femaleBun, CharacterConfig.femalePonytail, CharacterConfig.femaleShort, CharacterConfig.femalePlait, CharacterConfig.femaleBig, CharacterConfig.femaleMedium };
        }
        else
        {
            headConfigData = new string[] { CharacterConfig.maleShort, CharacterConfig.maleMullet, CharacterConfig.maleSpiky, CharacterConfig.maleMedium, CharacterConfig.maleCurly, CharacterConfig.maleBald };
        }
        hatStyleData = new string[] { CharacterConfig.band, CharacterConfig.visor, CharacterConfig.cap, CharacterConfig.none };
        hairColorData = new string[] { CharacterConfig.hairColor1, CharacterConfig.hairColor2, CharacterConfig.hairColor3, CharacterConfig.hairColor4, CharacterConfig.hairColor5, CharacterConfig.hairColor6 };
        skinColorData = new string[] { CharacterConfig.skinColor1, CharacterConfig.skinColor2, CharacterConfig.skinColor3, CharacterConfig.skinColor4, CharacterConfig.skinColor5, CharacterConfig.skinColor6 };
        // Dot colours are converted index for index from the same hex strings, so each list must
        // keep six entries in matching order.
        hairColorDotColor = new Color[] { STCommon.HexToRGB(hairColorData[0]), STCommon.HexToRGB(hairColorData[1]), STCommon.HexToRGB(hairColorData[2]), STCommon.HexToRGB(hairColorData[3]), STCommon.HexToRGB(hairColorData[4]), STCommon.HexToRGB(hairColorData[5]) };
        skinColorDotColor = new Color[] { STCommon.HexToRGB(skinColorData[0]), STCommon.HexToRGB(skinColorData[1]), STCommon.HexToRGB(skinColorData[2]), STCommon.HexToRGB(skinColorData[3]), STCommon.HexToRGB(skinColorData[4]), STCommon.HexToRGB(skinColorData[5]) };
        headConfigControl.setData(headConfigData);
        hatStyleControl.setData(hatStyleData);
        hairColorControl.setData(hairColorData);
        skinColorControl.setData(skinColorData);
        handControl.setData(handData);
        // Head style is selected from both hair style and head gear.
        headConfigControl.setSelection(new HeadConfig(avatar.hairStyle, avatar.headGear));
        // Colours are converted back to hex and upper-cased so they can match the option strings.
        hairColorControl.setSelection(STCommon.RGBToHex(avatar.hairColour).ToUpper());
        skinColorControl.setSelection(STCommon.RGBToHex(avatar.skinColour).ToUpper());
        hatStyleControl.setSelection(avatar.headGear);
        handControl.setSelection((!avatar.leftHanded ? "right" : "left"));
        hairColorControl.setColor(hairColorDotColor);
        skinColorControl.setColor(skinColorDotColor);
        // Save starts disabled and is enabled only once a selection changes.
        saveButton.enabled = false;
        if (saveButton.GetComponent<PushDownButton>() != null)
        {
            saveButton.GetComponent<PushDownButton>().downSprite = string.Empty;
        }
    }

    public override void start()
    {
        base.start();
        clothesButton.OnClick += new System.Action(showClothesView);
        saveButton.OnClick += new System.Action(saveAppearance);
        updateNameButton.OnClick += new System.Action(updatePlayerName);
        ((SignalBase)menuSideBar.onSideBarClosePressed).add(new CompilerGenerated.Callable(onSideCloseButtonPressed));
        ((SignalBase)headConfigControl.selectionChanged).add(new CompilerGenerated.StringCallable(headConfigChanged));
        ((SignalBase)hatStyleControl.selectionChanged).add(new CompilerGenerated.StringCallable(hatStyleChanged));
        ((SignalBase)hairColorControl.selectionChanged).add(new CompilerGenerated.StringCallable(hairColorChanged));
        ((SignalBase)skinColorControl.selectionChanged).add(new CompilerGenerated.StringCallable(skinColorChanged));
        ((SignalBase)handControl.selectionChanged).add(new CompilerGenerated.StringCallable(handChanged));
    }
    public override void stop()
    {
        clothesButton.OnClick -= new System.Action(showClothesView);
        saveButton.OnClick -= new System.Action(saveAppearance);
        updateNameButton.OnClick -= new System.Action(updatePlayerName);
        ((SignalBase)menuSideBar.onSideBarClosePressed).remove(new CompilerGenerated.Callable(onSideCloseButtonPressed));
        ((SignalBase)headConfigControl.selectionChanged).remove(new CompilerGenerated.StringCallable(headConfigChanged));
        ((SignalBase)hatStyleControl.selectionChanged).remove(new CompilerGenerated.StringCallable(hatStyleChanged));
        ((SignalBase)hairColorControl.selectionChanged).remove(new CompilerGenerated.StringCallable(hairColorChanged));
        ((SignalBase)skinColorControl.selectionChanged).remove(new CompilerGenerated.StringCallable(skinColorChanged));
        ((SignalBase)handControl.selectionChanged).remove(new CompilerGenerated.StringCallable(handChanged));
        base.stop();
    }

    private void onSideCloseButtonPressed()
    {
        // Discards unsaved changes on the preview before the panel animates out.
        character.setConfig(defaultPlayer);
        base.animateOutOfSidebar(27, "menuAnimationCompleted");
    }

    private void menuAnimationCompleted()
    {
        menuSideBar.loadPreviousMenu();
        UnityEngine.Object.Destroy(gameObject);
    }

    private void onSideBarClosed()
    {
        // Runs when the slide started by showClothesView finishes; the clothes panel receives the
        // same viewData and this panel is destroyed.
        ClothesPanel clothesPanel = (ClothesPanel)STUtils.createObject("Components/ClothesPanel", typeof(ClothesPanel));
        menuSideBar.pushSideView(clothesPanel, null, viewData);
        UnityEngine.Object.Destroy(gameObject);
    }

    private void showClothesView()
    {
        GameObject gameObject = this.gameObject;
        System.Collections.Hashtable hashtable = new Hash();
        hashtable.Add("x", 32.8f);
        hashtable.Add("time", MenuSideBar.animationDuration);
        hashtable.Add("delay", MenuSideBar.animationDelay);
        hashtable.Add("islocal", true);
        hashtable.Add("oncompletetarget", gameObject);
        // Names onSideBarClosed as the method iTween calls on this object when the move completes.
        hashtable.Add("oncomplete", "onSideBarClosed");
        hashtable.Add("easetype", "linear");
        hashtable.Add("looptype", "none");
        iTween.MoveTo(gameObject, hashtable);
    }
    private void saveAppearance()
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        STAvatar sTAvatar = app.storeManager.accountStore.retrievePlayerAvatar();
        // Marked for sync before it is saved locally and posted.
        sTAvatar.syncRequired = true;
        character.charcterAppearanceConfig.copyTo(sTAvatar);
        // Updating the snapshot makes a later close keep the saved look instead of reverting it.
        sTAvatar.copyTo(defaultPlayer);
        app.storeManager.accountStore.savePlayerAvatar(sTAvatar);
        app.storeManager.avatarService.postAvatar(sTAvatar);
        changeAppearancePanel.updateSaveButton(true);
    }

    public virtual void headConfigChanged(string hairStyle)
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        character.hairStyle = hairStyle;
        changeAppearancePanel.updateSaveButton(false);
    }

    public virtual void hatStyleChanged(string hatStyle)
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        character.hatStyle = hatStyle;
        changeAppearancePanel.updateSaveButton(false);
    }

    public virtual void hairColorChanged(string data)
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        character.hairColor = STCommon.HexToRGB(data);
        changeAppearancePanel.updateSaveButton(false);
    }

    public virtual void handChanged(string data)
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        // Only the exact string "left" selects left-handed; any other value means right-handed.
        character.handed = data == "left";
        changeAppearancePanel.updateSaveButton(false);
    }

    public virtual void skinColorChanged(string data)
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        character.skinColor = STCommon.HexToRGB(data);
        changeAppearancePanel.updateSaveButton(false);
    }

    public override void dispose()
    {
        ChangeAppearancePanel changeAppearancePanel = this;
        // Leaves the save button enabled and green when the panel is disposed.
        changeAppearancePanel.updateSaveButton(false);
    }

    private void updatePlayerName()
    {
        app.pushView("ChangeNameScreen");
    }

    /// <summary>
    /// true disables the button, shows the grey sprite and clears the pressed sprite; false enables
    /// it with the green up and down sprites.
    /// </summary>
    private void updateSaveButton(bool isSaved)
    {
        saveButton.enabled = !isSaved;
        if (saveButton.GetComponent<PushDownButton>() != null)
        {
            saveButton.GetComponent<PushDownButton>().downSprite = (!isSaved ? "button_green_med_down" : string.Empty);
        }
        if (saveButton.GetComponentInChildren<tk2dSprite>() != null)
        {
            saveButton.GetComponentInChildren<tk2dSprite>().SetSprite((isSaved ? "button_grey_med_up" : "button_green_med_up"));
        }
    }
}
