/*
 * Collects the player's first and last name, in a first-time flow or an edit flow chosen by the
 * stored nameUpdationCompleted setting. prepare loads the character model through the static
 * CharacterModel.modelCreated signal; in the edit flow it also fills both inputs and retitles the
 * button. Update capitalises the first letter of each input every half second. showNextView checks
 * both names, stores and posts them and sets the setting to 1, then routes: the first-time flow
 * goes on to appearance customisation or to the view that getPostChangeNameView names, and the
 * edit flow pops back.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

public class ChangeNameController : ViewContainer
{
	public Transform titleTrans;
	public Transform firstNameTrans;
	public Transform lastNameTrans;
	public tk2dUIItem nextButton;
	public tk2dUITextInput firstNameText;
	public tk2dUITextInput lastNameText;
	public Transform characterTransform;
	
	/// <summary>
	/// Setting value read once in prepare; it is not refreshed when showNextView stores 1, so
	/// routing follows the flow the view opened in.
	/// </summary>
	double isNameUpdated;
	
	float timeElapsedSinceStringUpdate;
	
	public ChangeNameController()
	{
	}
	
	public override void prepare ()
	{
		base.prepare ();
		if(app.storeManager == null)
			app.init();
		
		isNameUpdated = app.storeManager.settingsStore.retrieve("nameUpdationCompleted");

		// 0 selects the first-time flow, which uses model3 and hides the back button.
		if(isNameUpdated == 0)
		{
			bool female = app.storeManager.accountStore.retrievePlayerAvatar().female;
			
			CharacterModel.modelCreated.add(characterLoaded);
			// Falls back to a neutral default chosen by gender when the player has no avatar yet.
			if(((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar!=null)
				CharacterModel.createAsync(((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar, CharacterModel.model3);
			else 
				CharacterModel.createAsync(female ? getNeutralFemaleConfig() : getNeutralMaleConfig(), CharacterModel.model3);
			backButton.gameObject.SetActive(false);
		}
		else
		{
			//fetch user first name and last name from store.
			string firstName = app.storeManager.accountStore.retrievePlayer().firstName;
			// Null names become empty strings before they reach the inputs.
			firstName = !string.IsNullOrEmpty(firstName) ? firstName : string.Empty;
			firstNameText.Text = firstName;
			
			string lastName = app.storeManager.accountStore.retrievePlayer().lastName;
			lastName = !string.IsNullOrEmpty(lastName) ? lastName : string.Empty;
			lastNameText.Text = lastName;
			
			CharacterModel.modelCreated.add(characterLoaded);
			CharacterModel.createAsync(((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar, CharacterModel.model7);
			
			// The edit flow relabels the title text with the saveButton string.
			CCText titleCCText = GameObject.Find("cctext").GetComponent<CCText>();
			if(titleCCText != null)
				titleCCText.Text = StringsStore.Get("saveButton");
		}
	}

	public override void start()
	{
		base.start();
		nextButton.OnClick += showNextView;
		firstNameText.emptyDisplayText = string.Empty;
		lastNameText.emptyDisplayText = string.Empty;
	}
	
	public override void stop()
	{
		base.stop();
		nextButton.OnClick -= showNextView;
	}
	
	void adjustLayout()
	{
		titleTrans.localPosition = new Vector3(0, 13.5f, 0);
		firstNameTrans.localPosition = new Vector3(0, 5, 0);
		lastNameTrans.localPosition = new Vector3(0, -1, 0);
		nextButton.transform.localPosition = new Vector3(9.85f, -4.5f, 0);
	}
	
	public override void Update () 
	{
		base.Update();
		// At 60 frames per second the capitalisation pass runs about every 30 frames rather than
		// on every frame.
		timeElapsedSinceStringUpdate += Time.deltaTime;
		if(timeElapsedSinceStringUpdate > 0.5f)
		{
			updateInputTextValues();
			timeElapsedSinceStringUpdate = 0;
		}
	}
	
	public override void handleBackButton() 
	{
		app.popView();
	}
	
	void updateInputTextValues()
	{
		capitalizeFirstCharacterOfInputText(firstNameText);
		capitalizeFirstCharacterOfInputText(lastNameText);
	}
	
	void capitalizeFirstCharacterOfInputText(tk2dUITextInput input)
	{
		string displayText = input.Text;
		if(!string.IsNullOrEmpty(displayText))
		{
			// Uppercases only the first character, so "smith" becomes "Smith"; the rest stays as
			// typed.
			displayText = char.ToUpper(displayText[0]) + displayText.Substring(1);
			input.Text = displayText;
		}
	}
	
	/// <summary>
	/// Neutral defaults used when no stored avatar exists: right-handed, one-handed backhand,
	/// standard clothes and racquet.
	/// </summary>
	STAvatar getNeutralFemaleConfig()
	{
		STAvatar femaleAvatarConfig = new STAvatar();
		femaleAvatarConfig.clothes = "M_F_standard";
		femaleAvatarConfig.racquet = "standard";
		femaleAvatarConfig.hairStyle = CharacterConfig.femalePlait;
		femaleAvatarConfig.headGear = CharacterConfig.cap;
		femaleAvatarConfig.skinColour = STCommon.HexToRGB("FAB47D");
		femaleAvatarConfig.hairColour = STCommon.HexToRGB("BF1300");
		femaleAvatarConfig.hatColour = Color.white;
		femaleAvatarConfig.female = true;
		femaleAvatarConfig.leftHanded = false;
		femaleAvatarConfig.twoHandedBackhand = false;
		return femaleAvatarConfig;
	}
	
	STAvatar getNeutralMaleConfig()
	{
		STAvatar maleAvatarConfig = new STAvatar();
		maleAvatarConfig.clothes = "M_F_standard";
		maleAvatarConfig.racquet = "standard";
		maleAvatarConfig.hairStyle = CharacterConfig.maleShort;
		maleAvatarConfig.headGear = CharacterConfig.none;
		maleAvatarConfig.skinColour = STCommon.HexToRGB(CharacterConfig.skinColor3);
		maleAvatarConfig.hairColour = STCommon.HexToRGB(CharacterConfig.hairColor5);
		maleAvatarConfig.hatColour = Color.white;
		maleAvatarConfig.female = false;
		maleAvatarConfig.leftHanded = false;
		maleAvatarConfig.twoHandedBackhand = false;
		
		return maleAvatarConfig;
	}
	
	void characterLoaded(CharacterModel character)
	{
		// The edit flow resets the container to unit scale, while the first-time flow keeps its
		// scene scale.
		if(isNameUpdated != 0)
			characterTransform.localScale = new Vector3(1, 1, 1);
		CharacterModel.modelCreated.remove(characterLoaded);
		STUtils.AddChild(characterTransform, character);
		character.transform.localPosition = new Vector3(0,0,0);
		character.transform.localScale = new Vector3(1,1,1);
	}
	
	void showNextView ()
	{
		string firstName = firstNameText.Text;
		string lastName = lastNameText.Text;
		
		// Both names must be non-empty and pass checkForAlphabets before anything is stored;
		// otherwise a popup explains. When both are empty, the message names the first-name field
		// because firstName is checked first.
		if(firstName.Length > 0 && lastName.Length > 0)
		{
			if(checkForAlphabets(firstName) && checkForAlphabets(lastName))
			{
				app.storeManager.accountStore.updatePlayerFirstNameAndLastName(firstNameText.Text, lastNameText.Text);
				app.storeManager.avatarService.postFirstAndLastName(firstNameText.Text, lastNameText.Text);
				app.storeManager.settingsStore.store("nameUpdationCompleted", 1);
				
				if(isNameUpdated == 0)
				{
					// A first-time user who has not customised the avatar goes on to
					// ChangeAppearanceScene with a hash naming the mode.
					if(app.storeManager.settingsStore.retrieve("customizationCompleted") == 0)
						app.replaceView("ChangeAppearanceScene", new Boo.Lang.Hash {{"Game Mode", "changeName"}, {"gaMode", "ChangeName"}});
					else
					{
						// The Hashtable gives the target view name under "view" and its data under
						// "data".
						Hashtable changeNameView = app.getPostChangeNameView();
						app.replaceView(changeNameView["view"] as string, changeNameView["data"]);
					}
				}
				else
					app.popView();
			}
			else
				app.messagePopup.show(StringsStore.Get("userNameError"));
		}
		else
			app.messagePopup.show(string.Format(StringsStore.Get("userNameMissing"), (firstName.Length == 0 ? StringsStore.Get("firstNameLabel") : StringsStore.Get("surNameLabel"))));
	}
	
	bool checkForAlphabets(string str)
	{
	    Match m = Regex.Match(str, @"^[A-Za-z]+");
		return m.Success;
	}
	
	public override void dispose()
	{
		nextButton = null;
		base.dispose();
	}
	
}
