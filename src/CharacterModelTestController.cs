/*
 * Loads a CharacterModel for the avatar of the player returned by isLoggedIn, using the model
 * named by the selected item of the modelDropDown object, and reloads it whenever that selection
 * changes. Each finished model is kept and broadcast through modelChanged.
 */
using UnityEngine;
using System;

//--- Unity Studio Stuff Added ---
//--------------------------------

[System.Serializable]
public class CharacterModelTestController : ViewContainer {

	private tk2dUIDropDownMenu modelDropDown;
	private CharacterModel character;
	private STAvatar avatar;

	public Signal1 modelChanged;

	public CharacterModelTestController () {
		modelChanged = new Signal1(typeof(CharacterModel));
	}

	public CharacterModel model{
		get{return character;}
	}

	public override void prepare () {
		base.prepare ();

		modelDropDown = GameObject.Find("modelDropDown").GetComponent<tk2dUIDropDownMenu>();

		if(app.storeManager == null)
			app.init();

		avatar = ((STPlayer)app.storeManager.accountStore.isLoggedIn()).avatar;

		// Loads the model for the dropdown's initial selection before listening for changes.
		onModelSelectionChange();
		modelDropDown.OnSelectedItemChange += onModelSelectionChange;
	}

	public override void start () {
		base.start ();
	}

	public override void stop(){
		base.stop ();
	}

	public override void dispose () {
		base.dispose ();
	}

	public override void handleBackButton(){

	}

	/// <summary>
	/// Disposes and destroys the current model before requesting the next one; characterLoaded
	/// drops the static modelCreated subscription again, so each request is handled once.
	/// </summary>
	public void onModelSelectionChange(){
		if(character != null) {
			character.dispose();
			DestroyImmediate(character.gameObject, true);
		}

		CharacterModel.modelCreated += characterLoaded;
		CharacterModel.createAsync(avatar, modelDropDown.SelectedItem);
	}

	private void characterLoaded(CharacterModel character){
		CharacterModel.modelCreated -= characterLoaded;
		this.character = character;

		modelChanged.dispatch(character);
	}


}
