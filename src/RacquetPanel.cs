/*
 * Runs a side-bar racquet shop. prepare builds a scroll area and a centred list of racquet tiles
 * from the config, account and purchase stores. start and stop add and remove the event handlers,
 * and a close press animates the panel away before the previous menu loads. Scrolling to a tile
 * previews its bat colours and attributes. Tapping its button either selects an owned racquet,
 * saving it to the avatar along with the list position, or starts a store purchase whose result
 * arrives in a callback. prepare must run before start, which reads the menu prepare creates.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TileMenu;
using Hash = Boo.Lang.Hash;

[System.Serializable]
public class RacquetPanel : SideViewContainer
{
	public AttributePanel attributePanel;
	public GameObject attributePanelWithBackground;
	public float attributePanelInitialPosition = -24f;
	public tk2dSprite arrowIcon;
	public tk2dUIItem restorePurchasesButton;	
	
	private CenteredList menu;
	private List<RacquetTileData> _menuItems;
	private RacquetTileData inUseData;	
	private tk2dUIScrollableArea scrollArea;
	private RacquetItemRenderer purchasedTileRenderer;
	
	public override void prepare() 
	{
		base.prepare();
		
		// Later steps read settingsStore and configStore through app.storeManager, so the app is
		// initialised first when the store manager does not exist yet.
		if (RuntimeServices.EqualityOperator(app.storeManager, null))
		{
			app.init();
		}	
				
		menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
		runBasicAnimation = false;
		
		// The scroll area is created at runtime and parented to this panel, and the restore button
		// is moved inside it so it scrolls with the tiles.
		scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
		scrollArea.gameObject.name = "ScrollArea";
		scrollArea.transform.parent = this.gameObject.transform;
		restorePurchasesButton.transform.parent = scrollArea.transform;
		restorePurchasesButton.transform.localPosition = new Vector3(1, -13.21f, -5);
		
		// When more than one AttributePanel exists in the scene, this panel's own copies are
		// hidden and another one is used instead (the second found, or the first when the second
		// is this panel's own), so only one shows.
		AttributePanel[] attributePanels = GameObject.FindObjectsOfType<AttributePanel>();
		
		if (!RuntimeServices.EqualityOperator(attributePanels, null) && attributePanels.Length > 1)
		{
			attributePanelWithBackground.SetActive(false);
			attributePanel.gameObject.SetActive(false);
			attributePanelWithBackground = null;
			attributePanel = attributePanels[1] != attributePanel ? attributePanels[1] : attributePanels[0];
		}
	
		Vector3 pos = scrollArea.transform.localPosition;
		// The saved list index moves the scroll area down in steps of 15 from 135; for example, a
		// stored index of 2 gives y = 135 - 30 = 105. The cast expects the setting to hold an int.
		pos.y = 135f - ((int)app.storeManager.settingsStore.retrieve("racquetMenuPosition") * 15);
		scrollArea.transform.localPosition  = pos;
		
		// This is null when another AttributePanel took over above. Otherwise the background panel
		// starts at attributePanelInitialPosition, from which start slides it to the origin.
		if(this.attributePanelWithBackground != null)
		{
			pos = attributePanelWithBackground.transform.localPosition;
			pos.x = attributePanelInitialPosition;
			attributePanelWithBackground.transform.localPosition = pos;
		}
		
		// menu must exist before setMenuData runs and before start, which reads menu.currentItem
		// and its renderers.
		menu = new CenteredList(scrollArea.gameObject);
		setMenuData();
	}
	
	public override void start()
	{
		base.start();
		// Handlers added here are removed one for one in stop, and onPurchasesRestoredCallBack
		// runs stop then start to redo both passes.
		menu.itemRendererChanged.add(displayRacquetInfo);
		menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);
		attributePanel.setData(menu.currentItem.getData());
			
		// Each tile's buy signal goes to buyButtonPressed; the cast expects every renderer in the
		// list to be a RacquetItemRenderer.
		for (int i = 0; i < menu.itemRenderers.Count; i++)
		{
			RacquetItemRenderer racquetItemRenderer = menu.itemRenderers[i] as RacquetItemRenderer;
			racquetItemRenderer.buy.add(buyButtonPressed);
		}
		// Opening move: the attribute panel goes to the origin and the scroll area to x 12.35,
		// ending in menuAnimationCompleted.
		animateObjects(Vector3.zero, new Vector3(12.35f, 0.0f, 0.0f), false);
		
		if (restorePurchasesButton)		
			restorePurchasesButton.OnClick += onRestorePurchasesButtonPress;
	}
	
	public override void stop()
	{		
		menu.itemRendererChanged.remove(displayRacquetInfo);
		menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);
		
		for (int i = 0; i < menu.itemRenderers.Count; i++)
		{
			RacquetItemRenderer racquetItemRenderer = menu.itemRenderers[i] as RacquetItemRenderer;
			racquetItemRenderer.buy.remove(buyButtonPressed);
		}
		
		if (restorePurchasesButton)	
			restorePurchasesButton.OnClick -= onRestorePurchasesButtonPress;		
		
		base.stop();
	}
	
	public override void OnDestroy()
	{
		dispose();
	}
	
	public override void dispose()
	{
		// Free resources
		if (menu != null)
		{
			menu.dispose();
			menu = null;
		}
		
		if (!RuntimeServices.EqualityOperator(_menuItems, null))
		{
			_menuItems.Clear();
			_menuItems = null;
		}
		
		if (scrollArea)
			scrollArea = null;
			
		if (inUseData != null)
			inUseData = null;
			
		base.dispose();
	}
	
	public virtual void displayRacquetInfo(RacquetItemRenderer oldRenderer, RacquetItemRenderer newRenderer)
	{
		// Runs on each change of centred tile. The new tile's colours go on the character's bat as
		// a preview only, and nothing is saved; onSideCloseButtonPressed puts back the avatar's
		// saved colours when the panel closes.
		RacquetTileData racquetTileData = (RacquetTileData)newRenderer.getData();
			
		if (character != null)
		{
			character.batHighColor = racquetTileData.highColor;
			character.batLowColor = racquetTileData.lowColor;
		}
		
		attributePanel.setData(racquetTileData);
	}
	
	/// <summary>
	/// Both moves use iTween in local space with the side bar's shared duration and delay. Only the
	/// scroll-area move has a completion callback, which iTween calls by method name on this game
	/// object, so loadPreviousMenu and menuAnimationCompleted must keep those names.
	/// </summary>
	private void animateObjects(Vector3 attributePanelPosition, Vector3 scrollAreaPosition, bool isCloseAnimation)
	{
		if (attributePanelWithBackground != null)
		{
			Hashtable moveTargetHash = new Hash();
			moveTargetHash.Add("position", attributePanelPosition);
			moveTargetHash.Add("time", MenuSideBar.animationDuration);
			moveTargetHash.Add("delay", MenuSideBar.animationDelay);
			moveTargetHash.Add("islocal", true);
			moveTargetHash.Add("easetype", "linear");
			moveTargetHash.Add("looptype", "none");
			
			Hashtable moveTargetHash1 = moveTargetHash;
			iTween.MoveTo(attributePanelWithBackground, moveTargetHash1);
		}
		
		GameObject displayObject = scrollArea.gameObject;
		
		Hashtable moveTargetHash2 = new Hash();
		moveTargetHash2.Add("position", scrollAreaPosition);
		moveTargetHash2.Add("time", MenuSideBar.animationDuration);
		moveTargetHash2.Add("delay", MenuSideBar.animationDelay);
		moveTargetHash2.Add("islocal", true);
		moveTargetHash2.Add("oncompletetarget", this.gameObject);
		moveTargetHash2.Add("oncomplete", isCloseAnimation ? "loadPreviousMenu" : "menuAnimationCompleted");
		moveTargetHash2.Add("easetype", "linear");
		moveTargetHash2.Add("looptype", "none");
		
		Hashtable moveTargetHash3 = moveTargetHash2;
		iTween.MoveTo(displayObject, moveTargetHash3);
	}
	
	void loadPreviousMenu()
	{
		// Reached only through the close animation's oncomplete message, after the scroll area has
		// slid out.
		menuSideBar.loadPreviousMenu();
		
		// Destroy this after loading the menu
		GameObject.Destroy(this.gameObject);
	}
	
	void menuAnimationCompleted()
	{
		
	}
	
	void onPurchasesRestoredCallBack(bool success)
	{
		// The handler detaches itself first, so each restore press handles exactly one result.
		app.storeManager.purchaseStore.onPurchasesRestored.remove(onPurchasesRestoredCallBack);
							
		if (success)
		{
			// On success the tile flags are refreshed from the purchase store and the list data is
			// set again; stop then start redo the handler passes over the menu's renderers.
			setMenuData();
			stop();
			start();
		}
		else
		{
			setErrorPopupBgElements();
			app.messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
		}
	}
	
	public virtual void onRestorePurchasesButtonPress()
	{
		app.storeManager.purchaseStore.onPurchasesRestored.add(onPurchasesRestoredCallBack);
		app.storeManager.purchaseStore.restorePurchases("racquets");
	}
	
	private void setMenuData()
	{
		// Uses the same setting prepare read for the scroll offset. Index 0, negative values and
		// values at or past the item count leave the list where setData put it; with 5 racquets,
		// for example, 4 scrolls and 5 does not.
		int menuPosition = (int)app.storeManager.settingsStore.retrieve("racquetMenuPosition");
		menu.setData(menuItems.ToArray());
		
		if (menuPosition > 0 && menuPosition < menuItems.Count)
			menu.scrollToIndexInstantly(menuPosition);
	}
	
	private void onSideCloseButtonPressed()
	{
		// The avatar's saved racquet, not the previewed one, is what the character and the
		// attribute panel show while the panel closes.
		Racquet racquet = app.storeManager.configStore.retrieveRacquet(app.storeManager.accountStore.retrievePlayerAvatar().racquet);
		this.gameObject.transform.parent = GameObject.FindObjectOfType<ViewContainer>().gameObject.transform;
		arrowIcon.gameObject.SetActive(false);
		
		if (character != null)
		{
			character.batHighColor = racquet.highlightColour;
			character.batLowColor = racquet.lowlightColour;
		}
		
		Vector3 newPosition = scrollArea.transform.localPosition;
		
		Vector3 attributeNewPosition = Vector3.zero;
		
		if (this.attributePanelWithBackground != null)
		{
			attributeNewPosition = attributePanelWithBackground.transform.localPosition;
			attributeNewPosition.x = attributePanelInitialPosition;
		}
		attributePanel.setData(RacquetTileData.racquetToRacquetTile(racquet));
		// The scroll area slides to x 40 and keeps its y; the close animation ends in
		// loadPreviousMenu, which destroys this panel.
		newPosition.x = 40;
		animateObjects(attributeNewPosition, newPosition, true);
	}
	
	/// <summary>
	/// Builds the tile list once and only refreshes its flags on later reads. Tiles are matched to
	/// racquets by index, so configStore must return the same racquets in the same order each time.
	/// Flags are only ever set to true here: bought for the avatar's racquet and for purchased ids,
	/// and inUse for the avatar's racquet, which also becomes inUseData.
	/// </summary>
	public List<RacquetTileData> menuItems
	{
		get
		{
			List<Racquet> racquets = app.storeManager.configStore.retrieveAllRacquets();
			STAvatar playerAvatar = app.storeManager.accountStore.retrievePlayerAvatar();	
			
			if (_menuItems == null)
			{
				_menuItems = new List<RacquetTileData>();
				
				for (int i = 0; i < racquets.Count; i++)
				{
					RacquetTileData racquetTileData = RacquetTileData.racquetToRacquetTile(racquets[i]);
					_menuItems.Add(racquetTileData);
					
					// Check which racquet's selected
					if (_menuItems[i]._id.Equals(playerAvatar.racquet))
					{
						_menuItems[i].bought = true;
						_menuItems[i].inUse = true;
						inUseData = _menuItems[i];
					}
					else
					{
						// Set prices of items the user has bought
						if (app.storeManager.purchaseStore.isPurchased(racquetTileData.id as string))
							_menuItems[i].bought = true;
					}
				}
			}
			else
			{
				for (int i = 0; i < racquets.Count; i++)
				{
					RacquetTileData racquetTileData = RacquetTileData.racquetToRacquetTile(racquets[i]);
					
					// Check which racquet's selected
					if (_menuItems[i]._id.Equals(playerAvatar.racquet))
					{
						_menuItems[i].bought = true;
						_menuItems[i].inUse = true;
						inUseData = _menuItems[i];
					}
					else
					{
						// Set prices of items the user has bought
						if (app.storeManager.purchaseStore.isPurchased(racquetTileData.id as string))
							_menuItems[i].bought = true;
					}
				}
			}
				
			return _menuItems;
		}
	}

	/// <summary>
	/// The stored position is the current index, minus one when the centred tile is not the one
	/// being selected. For example, centred at 3 with another tile's button pressed stores 2, while
	/// index 0 is stored as it is.
	/// </summary>
	void selectRacquet(RacquetTileData data)
	{
		int menuPosition = menu.currentPosition;
		
		if (menuPosition > 0)
		{
			int heightMultiplier;
			
			if ((menu.currentItem as RacquetItemRenderer).tileData.id.Equals(data.id))
				heightMultiplier = 0;
			else
				heightMultiplier = 1;
				
			menuPosition -= heightMultiplier;
		}
		
		// The avatar is saved locally and posted to the avatar service with syncRequired set.
		STAvatar playerAvatar = app.storeManager.accountStore.retrievePlayerAvatar();
		playerAvatar.racquet = data.id as string;
		playerAvatar.syncRequired = true;
		
		app.storeManager.settingsStore.store("racquetMenuPosition", menuPosition);
		app.storeManager.accountStore.savePlayerAvatar(playerAvatar);
		app.storeManager.avatarService.postAvatar(playerAvatar);
		
		// inUseData still points to the previous racquet here, so the loop relabels that tile as
		// selectable and the new tile as in use before inUseData moves to data.
		data.inUse = true;
		inUseData.inUse = false;
		
		for (int i = 0; i < menu.itemRenderers.Count; i++)
		{
			RacquetItemRenderer racquetItemRenderer = menu.itemRenderers[i] as RacquetItemRenderer;
			
			if (racquetItemRenderer.tileData.id.Equals(inUseData.id))
				racquetItemRenderer.price.text = StringsStore.Get("fcSelectButton");			
			else if (racquetItemRenderer.tileData.id.Equals(data.id))
				racquetItemRenderer.price.text = StringsStore.Get("inUse");			
		}
		
		inUseData = data;
	}
	
	void onRacquetPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
	{		
		// Detaches itself so one purchase gives one handling; purchasedTileRenderer, set in
		// buyButtonPressed, identifies the tile being bought.
		app.storeManager.purchaseStore.onItemPurchased.remove(onRacquetPurchaseCallBack);
		
		if (status == PurchaseManager.PurchaseState.Success)
		{
			// Success marks the tile bought and offers Select but does not equip it; a further
			// press selects it.
			if (purchasedTileRenderer != null)
			{
				purchasedTileRenderer.price.text = StringsStore.Get("fcSelectButton");				
				purchasedTileRenderer.tileData.bought = true;
			}
			
			app.storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.swag");
			FlurryManager.logEvent("IAP_racquets_confirmed", new Hash {{ "Item", IapId }});
			GAManager.logPurchase(viewData["gaMode"] as string, "Racquet", IapId);
		}
		else
		{
			this.setErrorPopupBgElements();
			
			// Each failure status shows its own message. Cancelled only logs an analytics event,
			// and other statuses do nothing more.
			if (status == PurchaseManager.PurchaseState.Failed)
				app.messagePopup.show(StringsStore.Get("iapFailedError"));
			else if (status == PurchaseManager.PurchaseState.Item_Not_Found)
				app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
			else if (status == PurchaseManager.PurchaseState.Error)
				app.messagePopup.show(StringsStore.Get("iapInternalError"));
			else if (status == PurchaseManager.PurchaseState.Item_already_purchased)
				app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
			else if (status == PurchaseManager.PurchaseState.Cancelled)
				FlurryManager.logEvent("IAP_racquets_cancelled", new Hash {{ "Item", IapId }});		
		}
	}
	
	public virtual void buyButtonPressed(RacquetItemRenderer racquetItemRenderer)
	{
		RacquetTileData racquetTileData = racquetItemRenderer.tileData;
		
		// A tile that is both bought and in use ignores the press. A bought tile is selected with
		// no store call, and any other tile starts a purchase.
		if (racquetTileData.bought && racquetTileData.inUse)
			return;
		
		if (racquetTileData.bought)
			this.selectRacquet(racquetTileData);
		else
		{
			FlurryManager.logEvent("IAP_tapped", new Hash{
															{"Game Mode", viewData["Game Mode"]},
															{"Days since install", timestamp.daysElapsedSince((uint)app.storeManager.settingsStore.retrieve("installDate"))},
															{"Minutes in session", FlurryManager.getMinutesInSession()}});			
			
			// The renderer is kept for onRacquetPurchaseCallBack, and the handler is added before
			// purchaseItem so the result is not missed.
			purchasedTileRenderer = racquetItemRenderer;
			app.storeManager.purchaseStore.onItemPurchased.add(onRacquetPurchaseCallBack);
			app.storeManager.purchaseStore.purchaseItem(racquetItemRenderer.tileData.id as string);
			FlurryManager.logEvent("IAP_racquets_initiated", new Hash {{ "Game Mode", viewData["Game Mode"] }, {"Upsell", false}});
		}
	}
	
	void setErrorPopupBgElements()
	{
	}
}
