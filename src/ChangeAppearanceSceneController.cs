/*
 * Lets the player edit the avatar's hairstyle, hat, hair colour, skin colour and handedness on a
 * live character model, then save it. prepare reads the customizationCompleted setting (0 marks a
 * new user), fills each CustomizeAppearanceControl with its options and the avatar's current
 * choice, and requests the model through the static CharacterModel.modelCreated signal, which
 * modelChanged answers. start and stop add and remove the handlers in pairs; each selection
 * handler writes onto the loaded model and re-enables saving. saveAppearance reads the config back
 * from the model, so the model must be loaded before any handler or save runs.
 */
using System;

using UnityEngine;

using Random = UnityEngine.Random;

public class ChangeAppearanceSceneController : ViewContainer
{
	public tk2dUIItem clothesButton;
	public tk2dUIItem saveButton;
	public tk2dUIItem updateNameButton;
	public TextMesh playerName;
	
	public CustomizeAppearanceControl hatStyleControl;
	public CustomizeAppearanceControl headConfigControl;
	public CustomizeAppearanceControl hairColorControl;
	public CustomizeAppearanceControl skinColorControl;
	public CustomizeAppearanceControl handControl;
	
	/// <summary>
	/// One dot colour per option, index-aligned with the matching data array.
	/// </summary>
	Color[] hatStyleDotColor;
    Color[] headConfigDotColor;
    Color[] hairColorDotColor;
    Color[] skinColorDotColor;
    Color[] handDotColor;
	
	string[] hatStyleData;
    string[] headConfigData;
    string[] hairColorData;
    string[] skinColorData;
	string[] handData;
	
	STAvatar avatar;
	CharacterModel character;
	CharacterModelTestController characterModelTest;
	TouchScreenKeyboard keyboard;
	
	bool isNewUserCustomization;
	
	
	public tk2dUIItem nextButton;
	
	/// <summary>
	/// The handedness options are fixed; handChanged treats "left" as left-handed and any other
	/// value as right-handed.
	/// </summary>
	public ChangeAppearanceSceneController()
	{
		handData = new string[]{"right", "left"};
	}
	
	public override void handleBackButton() 
	{
		app.popView();		
	}
	
	public override void prepare () 
	{
		base.prepare ();
		// Initialises the app first when no store manager exists yet, since everything below reads
		// from it.
		if(app.storeManager == null)
			app.init();
		// A stored customizationCompleted of 0 selects the first-time flow, which saveAppearance
		// ends by storing 1.
		isNewUserCustomization = app.storeManager.settingsStore.retrieve("customizationCompleted") == 0;
		avatar = app.storeManager.accountStore.retrievePlayerAvatar();
		
		PlayerAccount player = app.storeManager.accountStore.retrievePlayer();
		playerName.text = player.getPlayerName().ToUpper();
		// The controls are looked up by scene object name, replacing any references assigned in
		// the inspector.
		headConfigControl = GameObject.Find("HeadConfig").GetComponent<CustomizeAppearanceControl>();
		hatStyleControl = GameObject.Find("HatStyle").GetComponent<CustomizeAppearanceControl>();
		hairColorControl = GameObject.Find("HairColor").GetComponent<CustomizeAppearanceControl>();
		skinColorControl = GameObject.Find("SkinColor").GetComponent<CustomizeAppearanceControl>();
		handControl = GameObject.Find("Hand").GetComponent<CustomizeAppearanceControl>();
		
		// The head options depend on the avatar's gender, six for each gender, while the hat
		// options are shared.
		if(avatar.female)
			headConfigData = new string[] {CharacterConfig.femaleBun, CharacterConfig.femalePonytail, CharacterConfig.femaleShort, CharacterConfig.femalePlait, CharacterConfig.femaleBig, CharacterConfig.femaleMedium}; 
		else
			headConfigData = new string[] {CharacterConfig.maleShort, CharacterConfig.maleMullet, CharacterConfig.maleSpiky, CharacterConfig.maleMedium, CharacterConfig.maleCurly, CharacterConfig.maleBald}; 
		
		hatStyleData = new string[] {CharacterConfig.band, CharacterConfig.visor, CharacterConfig.cap, CharacterConfig.none}; 
		hairColorData = new string[] { CharacterConfig.hairColor1, CharacterConfig.hairColor2, CharacterConfig.hairColor3, CharacterConfig.hairColor4, CharacterConfig.hairColor5, CharacterConfig.hairColor6};
		skinColorData = new string[] { CharacterConfig.skinColor1, CharacterConfig.skinColor2, CharacterConfig.skinColor3, CharacterConfig.skinColor4, CharacterConfig.skinColor5, CharacterConfig.skinColor6};
		

		// Each hex string becomes the colour of its dot, so the six entries follow hairColorData
		// and skinColorData in order.
		hairColorDotColor = new Color[] {
                    STCommon.HexToRGB(hairColorData[0]),
                    STCommon.HexToRGB(hairColorData[1]),
                    STCommon.HexToRGB(hairColorData[2]),
                    STCommon.HexToRGB(hairColorData[3]),
                    STCommon.HexToRGB(hairColorData[4]),
                    STCommon.HexToRGB(hairColorData[5])};
					
		skinColorDotColor = new Color[] {
                    STCommon.HexToRGB(skinColorData[0]),
                    STCommon.HexToRGB(skinColorData[1]),
                    STCommon.HexToRGB(skinColorData[2]),
                    STCommon.HexToRGB(skinColorData[3]),
                    STCommon.HexToRGB(skinColorData[4]),
                    STCommon.HexToRGB(skinColorData[5])};

		headConfigControl.setData(headConfigData);
		hatStyleControl.setData(hatStyleData);
		hairColorControl.setData(hairColorData);
		skinColorControl.setData(skinColorData);
		handControl.setData(handData);
		
		// The head control gets a HeadConfig pairing hairstyle with headgear here, while
		// modelChanged later passes only the hairstyle string.
		headConfigControl.setSelection(new HeadConfig(avatar.hairStyle, avatar.headGear));
		// Stored colours are turned back into uppercase hex so they can be matched against the
		// option strings.
		hairColorControl.setSelection(STCommon.RGBToHex(avatar.hairColour).ToUpper());	
		skinColorControl.setSelection(STCommon.RGBToHex(avatar.skinColour).ToUpper());
		handControl.setSelection(avatar.leftHanded ? "left" : "right");
		hairColorControl.setColor(hairColorDotColor);
		skinColorControl.setColor(skinColorDotColor);
		
		
		clothesButton = GameObject.Find("ClothesButton").GetComponent<tk2dUIItem>();
		saveButton = GameObject.Find("SaveButton").GetComponent<tk2dUIItem>();
		
		
		CharacterModel.modelCreated.add(modelChanged);
		// Subscribed before createAsync so the model is not missed; new users get model3 and
		// returning users model7.
		CharacterModel.createAsync(avatar, isNewUserCustomization ? CharacterModel.model3 : CharacterModel.model7);
		
		// The first-time flow shows only the Next button, with no back, name, clothes or save
		// buttons.
		if(isNewUserCustomization)
		{
			//Hiding everything which is in here for older customizations
			updateNameButton.gameObject.SetActive(false);
			clothesButton.gameObject.SetActive(false);
			backButton.gameObject.SetActive(false);
			saveButton.gameObject.SetActive(false);
			
			//Displaying buttons and controls that are required for new User Customization
			nextButton.gameObject.SetActive(true);
		}
		else
		{
			// Returning users start with saving disabled and no pressed sprite until a selection
			// changes.
			saveButton.enabled = false;
			if(saveButton.GetComponent<PushDownButton>() != null)
				saveButton.GetComponent<PushDownButton>().downSprite = string.Empty;
		}

	}
	
	public override void start () 
	{
		base.start();
		clothesButton.OnClick += showClothesView;
		saveButton.OnClick += saveAppearance;
		updateNameButton.OnClick += updatePlayerName;
		nextButton.OnClick += nextButtonClicked;
		
		headConfigControl.selectionChanged.add(headConfigChanged);
		hatStyleControl.selectionChanged.add(hatStyleChanged);
		hairColorControl.selectionChanged.add(hairColorChanged);
		skinColorControl.selectionChanged.add(skinColorChanged);
		handControl.selectionChanged.add(handChanged);
	}
	
	public override void stop ()	
	{
		clothesButton.OnClick -= showClothesView;
		saveButton.OnClick -= saveAppearance;
		updateNameButton.OnClick -= updatePlayerName;
		nextButton.OnClick -= nextButtonClicked;
		
		headConfigControl.selectionChanged.remove(headConfigChanged);
		hatStyleControl.selectionChanged.remove(hatStyleChanged);
		hairColorControl.selectionChanged.remove(hairColorChanged);
		skinColorControl.selectionChanged.remove(skinColorChanged);
		handControl.selectionChanged.remove(handChanged);
		base.stop ();
	}
	
	public override void Update ()
	{
		base.Update();
	}
	
	void showClothesView()
	{
		app.replaceView("ClothesMenu", app.getCurrentViewData());
	}
	
	/// <summary>
	/// Reads the config from the live model, which the selection handlers have been editing, marks
	/// it for sync, then stores it locally and posts it. New users get customizationCompleted set
	/// to 1; returning users see the save button greyed out until the next change.
	/// </summary>
	void saveAppearance()
	{
		STAvatar clothesStoreItem = character.getConfig() as STAvatar;
		clothesStoreItem.syncRequired = true;
		
		app.storeManager.accountStore.savePlayerAvatar(clothesStoreItem);
		app.storeManager.avatarService.postAvatar(clothesStoreItem);
		
		if(isNewUserCustomization)
			app.storeManager.settingsStore.store("customizationCompleted", 1);
		else
			updateSaveButton(true);
	}
	
    public void modelChanged(CharacterModel data)
    {
		// Unsubscribes first, then destroys any previous model before the new one takes its place
		// under CharacterTransform, reset to zero position and unit scale and anchored at its
		// bottom centre.
		CharacterModel.modelCreated.remove(modelChanged);
		if(character != null && character.gameObject != null)
			Destroy(character.gameObject);
        character = data;
		STUtils.AddChild(GameObject.Find("CharacterTransform"), character);
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f, 0);
		// Selections are applied again from the avatar once the model exists.
		headConfigControl.setSelection(avatar.hairStyle);
		hatStyleControl.setSelection(avatar.headGear);
		hairColorControl.setSelection(STCommon.RGBToHex(avatar.hairColour).ToUpper());	
		skinColorControl.setSelection(STCommon.RGBToHex(avatar.skinColour).ToUpper());
		handControl.setSelection(avatar.leftHanded ? "left" : "right");
		
		// The first-time layout draws the model 1.35 times larger and moves its container to x =
		// -14.5, keeping its y and z.
		if(isNewUserCustomization)
		{
			float characterScale = 1.35f;
			float characterLocalX = -14.5f;
			GameObject characterTransform = GameObject.Find("CharacterTransform");
			characterTransform.transform.localPosition = new Vector3(characterLocalX, characterTransform.transform.localPosition.y, characterTransform.transform.localPosition.z); 
			characterTransform.transform.localScale = new Vector3(characterScale, characterScale, characterScale);
		}
	}
	
	/// <summary>
	/// The hairstyle string goes straight onto the model; like the other selection handlers, this
	/// one re-enables the save button.
	/// </summary>
	public void headConfigChanged(string hairStyle)
	{
		character.hairStyle = hairStyle;
		updateSaveButton(false);
	}

	public void hatStyleChanged(string hatStyle)
	{
		character.hatStyle = hatStyle;
		updateSaveButton(false);
	}
	
	public void hairColorChanged(string data)
	{
		character.hairColor = STCommon.HexToRGB(data);
		updateSaveButton(false);
	}
	
	public void handChanged(string data)
	{
		character.handed = data == "left" ? true : false;
		updateSaveButton(false);
	}
	
	public void skinColorChanged(string data)
	{
		character.skinColor = STCommon.HexToRGB(data);
		updateSaveButton(false);
	}

	/// <summary>
	/// Drops the model listener in case the view closes before the model arrives, and resets the
	/// save button to its enabled state.
	/// </summary>
	override public void dispose()
	{	
		CharacterModel.modelCreated.remove(modelChanged);
		updateSaveButton(false);
	}
	
	void updatePlayerName()
	{
		app.pushView("ChangeNameScreen");
	}
	
	/// <summary>
	/// true disables the button, clears its pressed sprite and turns it grey; false enables it with
	/// green up and down sprites. Each component is changed only if it is present.
	/// </summary>
	void updateSaveButton(bool isSaved)
	{
		saveButton.enabled = !isSaved;
		if(saveButton.GetComponent<PushDownButton>() != null)
			saveButton.GetComponent<PushDownButton>().downSprite = !isSaved ? "button_green_med_down" : string.Empty;
		if(saveButton.GetComponentInChildren<tk2dSprite>() != null)
			saveButton.GetComponentInChildren<tk2dSprite>().SetSprite(isSaved ? "button_grey_med_up" : "button_green_med_up");
	}
	
	/// <summary>
	/// Saves first, so customizationCompleted is already 1 before MainMenu replaces this view with
	/// the same view data.
	/// </summary>
	void nextButtonClicked()
	{
		saveAppearance();
		app.replaceView("MainMenu", app.getCurrentViewData());
	}
}
