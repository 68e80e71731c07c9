/*
 * Runs the clubhouse menu: a centered list of four tiles that open the clothing, racquet, shoe and
 * friends views, beside the player's character model, with buttons to change tour, customise the
 * appearance and log out. The index of the last chosen tile is saved in the settings store and
 * used to scroll the list on the next visit, and a visit counter is kept there too. start and stop
 * add and remove the tile and button handlers in matching pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;

//--- Unity Studio Stuff Added ---
//--------------------------------

[System.Serializable]
public class ClubMenu : ViewContainer {
	private List<ClubTileData> _menuItems;
	private CenteredList menu;
	public tk2dUIItem changeTourButton;
	public tk2dUIItem customiseButton;
	public LogoutHandler logoutHandler;
	private CharacterModel character;

	public ClubMenu(){
	}

	public override void prepare(){
		base.prepare();

		if(app.storeManager == null){
			app.init();
		}

		PlayerAccount account = app.storeManager.accountStore.retrievePlayer();
		// The logout handler is prepared here with the retrieved account, then started and stopped
		// together with this view.
		logoutHandler.prepare(app, account);

		CharacterModel.modelCreated += characterLoaded;
		CharacterModel.createAsync(((STPlayer)account).avatar, CharacterModel.model7);

		menu = new CenteredList(GameObject.Find("Scroller"));
		// The counter is read before it is increased, so showPurchaseItemPopup is called when the
		// stored count was 0, 3, 6 and so on.
		double visits = app.storeManager.settingsStore.retrieve("clubMenuVisitCount");
		app.storeManager.settingsStore.store("clubMenuVisitCount", visits + 1);
		if((visits % 3) == 0)
			showPurchaseItemPopup();

		setMenuData();
	}
	
	private void showPurchaseItemPopup()
	{
	}

	private void characterLoaded(CharacterModel character){
		CharacterModel.modelCreated -= characterLoaded;
		character = character;
		GameObject transform = GameObject.Find("CharacterTransform");
		STUtils.AddChild(transform, character);
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f,0);

		// For a left-handed model, the CharacterTransform object is moved to x = -9, keeping its y
		// and z.
		if(character.leftHanded){
			transform.transform.position = new Vector3(-9,transform.transform.position.y,transform.transform.position.z);
		}
	}

	private void showCustomiseView()
	{
        // The Hash supplies the "Game Mode" and "gaMode" entries that the pushed view reads from
        // its view data.
        app.pushView("ChangeAppearanceScene", new Hash {{ "Game Mode", "clubhouse" }, { "gaMode", "ClubHouse" }});
	}

	private void showAboutView()
	{
	}

	public override void start(){
		base.start();

		for(int i = 0; i < menu.itemRenderers.Count; i++)
			addListener((ClubItemRenderer)menu.itemRenderers[i]);
		
		logoutHandler.start();
		changeTourButton.OnClick += changeTour;
		customiseButton.OnClick += showCustomiseView;
	}
	
	public override void stop(){
		for(int i = 0; i < menu.itemRenderers.Count; i++)
			removeListener((ClubItemRenderer)menu.itemRenderers[i]);
		logoutHandler.stop();
		changeTourButton.OnClick -= changeTour;
		customiseButton.OnClick -= showCustomiseView;
		base.stop();
	}
	
	private void changeTour(){
		app.pushView("ChangeTourMenu");
	}
	
	public override void dispose () {
		if(menu != null){
			menu.dispose();
			menu = null;
		}
		if(_menuItems != null){
			_menuItems.Clear();
			_menuItems = null;
		}
		if(character)
			character = null;
		
		base.dispose ();
	}
	public override void handleBackButton(){
		app.popView();
	}
	
	public List<ClubTileData> menuItems{
		get{
			if(_menuItems == null){
				_menuItems = new List<ClubTileData>();
				_menuItems.Add(new ClubTileData("clothing"));
				_menuItems.Add(new ClubTileData("menuRacquet"));
				_menuItems.Add(new ClubTileData("menuShoe"));
				_menuItems.Add(new ClubTileData("menuFriend"));
			}
			return _menuItems;
		}
	}

	private void setMenuData(){
		if(app.storeManager==null){
			app.init();
		}
		int position = 1;
		// The saved index only scrolls the list when it lies strictly between 0 and the tile
		// count: with four tiles, 2 scrolls to the third tile, while 0 or 4 leaves the list
		// unscrolled.
		position = (int)app.storeManager.settingsStore.retrieve("clubMenuPosition");
		menu.setData(menuItems.ToArray());
		if(position > 0 && position < menuItems.Count)
			menu.scrollToIndexInstantly(position);
	}

	public void addListener(ClubItemRenderer item){
		item.selected += itemSelected;
	}

	public void removeListener(ClubItemRenderer item){
		item.selected -= itemSelected;
	}

	public void itemSelected(ClubTileData tileData){
		//store the last selected position in the club menu into the settings store, so that it can be loaded from memory when the user comes back to the club screen.
		for(int i = 0; i < menuItems.Count; i++)
		{
			if(menuItems[i] == tileData)
			{
				app.storeManager.settingsStore.store("clubMenuPosition", i);
				break;
			}
		}
		
		// Tiles are found by reference in the loop above and by id string here; an id with no case
		// opens nothing.
		switch(tileData.id as string){
			case "menuTrophy":
				app.pushView("TrophyCabinet");
				break;
			case "menuRacquet":
				app.pushView("RacquetsMenu", new Hash { {"Game Mode", "clubhouse"}, {"gaMode", "ClubHouse"} });
				break;
			case "menuShoe":
				app.pushView("ShoesMenu", new Hash { {"Game Mode", "clubhouse"}, {"gaMode", "ClubHouse"} });
				break;
			case "menuFriend":
				app.pushView("FriendsScene");
				break;
			case "menuRanking":
				app.pushView("RankingScene");
				break;
			case "clothing":
				app.pushView("ClothesMenu", new Hash {{"Game Mode", "clubhouse" }, { "gaMode", "ClubHouse" }});
				break;
		}
	}
}
