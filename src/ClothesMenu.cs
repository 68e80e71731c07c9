/*
 * Shows the clothing items as a centered scrolling list beside a 3D model of the player's
 * character, where the player can try on, wear, buy or restore clothes. prepare loads the avatar,
 * requests the model asynchronously and fills the list; start wires each item renderer's select
 * and buy events and stop removes them. Trying on recolours the model, selecting saves the item to
 * the avatar, and buying subscribes a one-shot purchase callback before starting the store
 * purchase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;

//--- Unity Studio Stuff Added ---
using System.Collections;
//--------------------------------

[System.Serializable]
public class ClothesMenu : ViewContainer {

    private CenteredList menu;
	private List<ClotheTileData> _menuItems;
	private CharacterModel character;
	private STAvatar avatar;

    public tk2dUIItem restorePurchasesButton;

    public ClothesMenu() {
    }

	public override void prepare(){
		base.prepare();

		if(app.storeManager==null){
			app.init();
		}
		// Every later step reads the store manager, so the app is initialised first if needed; the
		// player is cast to STPlayer to reach its avatar.
		avatar = ((STPlayer)app.storeManager.accountStore.retrievePlayer()).avatar;

		// Subscribes before createAsync so the new model reaches modelChanged, which removes this
		// subscription when it fires.
		CharacterModel.modelCreated += modelChanged;
		CharacterModel.createAsync(avatar, CharacterModel.model7);

		menu = new CenteredList(GameObject.Find("Scroller"));
		setMenuData();
        restorePurchasesButton = (tk2dUIItem)STUtils.FindComponentIfObjectNotNull("RestorePurchasesButton", typeof(tk2dUIItem));
	}

	public override void start(){
		base.start();

		STAvatar myAvatar = app.storeManager.accountStore.retrievePlayerAvatar();
		// Each renderer gets select and buy listeners, and the one matching the worn clothes
		// becomes _currentInUseItem so that a later selection can unselect it.
		for(int i = 0; i < menu.itemRenderers.Count; i++){
			//If you are wearing this item, set it as the item in use
			if((menu.itemRenderers[i] as ClotheItemRenderer).tileData._id.Equals(myAvatar.clothes)){
				_currentInUseItem = (ClotheItemRenderer)menu.itemRenderers[i];
				_currentInUseItem.selectItem();
			}
			addListener((ClotheItemRenderer)menu.itemRenderers[i]);
		}

		// When the centred item changes, displayClothInfo tries the new item on the model without
		// buying or wearing it.
		menu.itemRendererChanged += displayClothInfo;

        if (restorePurchasesButton)
            restorePurchasesButton.OnClick += onRestorePurchasesButtonPress;
	}

	public override void stop(){
		for(int i = 0; i < menu.itemRenderers.Count; i++)
			removeListener((ClotheItemRenderer)menu.itemRenderers[i]);
		menu.itemRendererChanged -= displayClothInfo;

        if (restorePurchasesButton)
            restorePurchasesButton.OnClick -= onRestorePurchasesButtonPress;
	
		base.stop();
	}

	public void displayClothInfo(ClotheItemRenderer oldRenderer, ClotheItemRenderer newRenderer){
		ClotheTileData clotheData = (ClotheTileData)newRenderer.getData();
		tryOnClothe(clotheData);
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
		
        CharacterModel.modelCreated -= modelChanged;

		base.dispose ();
	}

	public override void handleBackButton(){
        app.popView();
	}

    private void onPurchasesRestoredCallBack(bool success)
    {
        app.storeManager.purchaseStore.onPurchasesRestored -= onPurchasesRestoredCallBack;
       
        if (success)
         {
            // On success ClothesMenu replaces the current view, keeping the same view data.
            app.replaceView("ClothesMenu", app.getCurrentViewData());
        }
        else
        {
            app.messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
        }
            
    }

    public void onRestorePurchasesButtonPress()
    {
        // Subscribes before calling restorePurchases so a result reported during the call is not
        // missed; the callback then unsubscribes itself.
        app.storeManager.purchaseStore.onPurchasesRestored += onPurchasesRestoredCallBack;

        app.storeManager.purchaseStore.restorePurchases("clothes");
    }

	/// <summary>
	/// Built once and cached: each clothes config item becomes a tile, the tile matching the
	/// avatar's worn clothes is marked bought and in use, and any other tile is marked bought when
	/// the purchase store reports its id as purchased.
	/// </summary>
	public List<ClotheTileData> menuItems{
		get{
			bool isFemale = app.storeManager.accountStore.isLoggedIn().female;

			if(_menuItems==null){
				_menuItems = new List<ClotheTileData>();
				List<Clothes> items =  app.storeManager.configStore.retrieveAllClothes();
				STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
				for(int i=0; i<items.Count;i++){
					_menuItems.Add(new ClotheTileData(items[i]));
                    if (_menuItems[i]._id.Equals(avatar.clothes))
                    {
                        _menuItems[i].bought = true;
                        _menuItems[i].inUse = true;
                    }
                    else
                    {
                        if (app.storeManager.purchaseStore.isPurchased(items[i].id))
                            _menuItems[i].bought = true;
                    }
				}
			}
			return _menuItems;
		}
	}

	private void setMenuData(){
		if(app.storeManager==null){
			app.init();
		}
		
		menu.setData(menuItems.ToArray());
		string currentId = app.storeManager.accountStore.retrievePlayerAvatar().clothes;
		// object.Equals also matches two null ids; -1 means no tile matched, so the list is not
		// scrolled.
		int scrollToPos = -1;
		foreach(ClotheTileData clotheData in menuItems){
			if(object.Equals(clotheData.id, currentId)){
				scrollToPos = clotheData.position;
				break;
			}
		}
		if(scrollToPos != -1)
			menu.autoScrollToIndex(scrollToPos);
	}

	public void addListener(ClotheItemRenderer item){
		item.select += selectClothe;
		item.buy += buyClothe;
	}

	public void removeListener(ClotheItemRenderer item){
		item.select -= selectClothe;
		item.buy -= buyClothe;
	}
	
	/// <summary>
	/// Replaces any previous model object, then parents the new model under CharacterTransform with
	/// zero local offset, unit scale and an anchor at the horizontal centre of the bottom edge.
	/// </summary>
	public void modelChanged(CharacterModel data){
		CharacterModel.modelCreated -= modelChanged;
		if(character!=null && character.gameObject!=null)
			Destroy(character.gameObject);
		character = data;
		STUtils.AddChild(GameObject.Find("CharacterTransform"), character);
		character.transform.localPosition = Vector3.zero;
		character.transform.localScale = Vector3.one;
		character.gameObject.GetComponent<AnchorPoint>().anchor = new Vector2(0.5f,0);
	}

	//SELECT CLOTHE
    private ClotheItemRenderer _currentInUseItem;
	private void selectClothe(ClotheItemRenderer item){
		//Deal with the 3D part
		ClotheTileData tileData = item.tileData;
		// An item already in use is neither tried on again nor saved.
		if(tileData.inUse)
			return;
		
		tryOnClothe(tileData);

		//Deal with the 2D part
		STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
		// Wearing stores the item's id as the avatar's clothes, marks the avatar for syncing and
		// sets its hat colour to the primary colour, then saves locally and posts to the avatar
		// service.
		avatar.clothes = (string)tileData.id;
		avatar.syncRequired = true;
        avatar.hatColour = tileData.primaryColor;
		
		app.storeManager.accountStore.savePlayerAvatar(avatar);
		app.storeManager.avatarService.postAvatar(avatar);

		if(_currentInUseItem != null)
            _currentInUseItem.unselectItem();
        _currentInUseItem = item;
		_currentInUseItem.selectItem();
	}

	private void tryOnClothe(ClotheTileData data){
		// With no model loaded yet, only the analytics event is logged; shirt and hat take the
		// primary colour, shorts and stripes the secondary.
		if(character != null){
			character.shirtColor = data.primaryColor;
			character.shortsColor = data.secondaryColor;
			character.stripesColor = data.secondaryColor;
	        character.hatColor = data.primaryColor;
		}

		// The current view data must be a Hashtable holding "Game Mode", as ClubMenu passes when
		// pushing this view, and AppConfig.IAPIds must contain the item's id.
		Hashtable args = app.getCurrentViewData() as Hashtable;
		string str = "IAP_clothes_tried";
		Hash map = new Hash();
		map.Add("Game Mode", args["Game Mode"]);
		map.Add("Item", AppConfig.IAPIds[data.id]);
		FlurryManager.logEvent(str, map);
	}
	
	//BUY ITEM
	private void onClothesPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
	{
		// Unsubscribes first so each purchase request is answered once; states not tested below
		// are ignored.
		app.storeManager.purchaseStore.onItemPurchased -= onClothesPurchaseCallBack;

		if(status==PurchaseManager.PurchaseState.Success)	{
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.keeping");
			string str = "IAP_clothes_confirmed";
			Hash map = new Hash();
			map.Add("Item", IapId);
			FlurryManager.logEvent(str, map);

			Hashtable args = app.getCurrentViewData() as Hashtable;
			GAManager.logPurchase((string)args["gaMode"],"Clothes", IapId);
		}
		else if(status==PurchaseManager.PurchaseState.Failed){
			app.messagePopup.show(StringsStore.Get("iapFailedError"));
		}
		else if(status==PurchaseManager.PurchaseState.Item_Not_Found){
			app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
		}
		else if(status==PurchaseManager.PurchaseState.Error){
			app.messagePopup.show(StringsStore.Get("iapInternalError"));
		}
		else if(status==PurchaseManager.PurchaseState.Item_already_purchased){
			app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
		}
		else if(status==PurchaseManager.PurchaseState.Cancelled){
			string str = "IAP_clothes_cancelled";
			Hash map = new Hash();
			map.Add("Item", IapId);
			FlurryManager.logEvent(str, map);
		}
	}

	private void buyClothe(ClotheTileData data){
		// Bought items are only worn through select, never purchased again.
		if(data.bought) {
			return;			
		}
		Hashtable args = app.getCurrentViewData() as Hashtable;
		string str = "IAP_tapped";
		Hash map = new Hash();
		map.Add("Game Mode", args["Game Mode"]);
		map.Add("Days since install", timestamp.daysElapsedSince((uint)app.storeManager.settingsStore.retrieve("installDate")));
		map.Add("Minutes in session", FlurryManager.getMinutesInSession());
		FlurryManager.logEvent(str, map);
		
		// The callback is subscribed before purchaseItem so that a result reported during the call
		// still reaches it.
		app.storeManager.purchaseStore.onItemPurchased += onClothesPurchaseCallBack;
		app.storeManager.purchaseStore.purchaseItem((string)data.id);
		string str2 = "IAP_clothes_initiated";
		Hash map2 = new Hash();
		map2.Add("Game Mode", args["Game Mode"]);
		map2.Add("Item", AppConfig.IAPIds[data.id]);
		FlurryManager.logEvent(str2, map2);
	}


}
