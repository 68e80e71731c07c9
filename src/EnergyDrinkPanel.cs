/*
 * Sidebar panel that sells three energy drink packs through a centred scrolling list. prepare must
 * run before start: it ensures the store manager exists, builds a scroll area and list under the
 * panel, and fills them. start then subscribes to each item's buy signal and to the sidebar close
 * button, and stop removes both. A buy press logs analytics, listens for the purchase result and
 * starts the purchase. The result awards drinks on success or shows an error message, and closing
 * slides the panel out, reopens the previous sidebar menu and destroys the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnergyDrinkPanel : SideViewContainer
{
	
	public UnityEngine.Vector3 initialPosition;
	
	private CenteredList  menu;
	
	private List<EnergyDrinkTileData> _menuItems;
	private tk2dUIScrollableArea scrollArea;
	
	public override void prepare() {
		base.prepare();
		// Buying needs the store manager, so init is called when it has not been set up yet.
		if (app.storeManager == null)
			app.init();
		this.menuSideBar.setBackMenu(SideBarBackMenu.EnergyPanel);
		this.gameObject.transform.localPosition = this.initialPosition;

		this.scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
		this.scrollArea.gameObject.name = "ScrollArea";
		// Parented under the panel, with x and z zeroed in local space so the list lines up with
		// the panel while keeping the prefab's y.
		this.scrollArea.transform.parent = this.gameObject.transform;
		var newLocalPos = this.scrollArea.transform.localPosition;
		newLocalPos.x = 0;
		newLocalPos.z = 0;
		this.scrollArea.transform.localPosition = newLocalPos;
		this.menu = new CenteredList(this.scrollArea.gameObject);

		this.animatedPosition.x = 12;
		
		this.setMenuData();
	}
	
	public override void start() {
		base.start();
		this.menuSideBar.onSideBarClosePressed.add(this.onSideCloseButtonPressed);
		
		// Each renderer is cast to EnergyDrinkItemRenderer, so the list must hold only those. This
		// relies on prepare having filled the list.
		for (var i = 0; i < this.menu.itemRenderers.Count; i++)
		{
			var itemRenderer = (EnergyDrinkItemRenderer)this.menu.itemRenderers[i];
			itemRenderer.buy.add(this.buyButtonPressed);
		}
	}
	
	public override void stop() {
		this.menuSideBar.onSideBarClosePressed.remove(this.onSideCloseButtonPressed);
			
		for (var i = 0; i < this.menu.itemRenderers.Count; i++)
		{
			var itemRenderer = (EnergyDrinkItemRenderer)this.menu.itemRenderers[i];
			itemRenderer.buy.remove(this.buyButtonPressed);
		}

		base.stop();
	}


	private void onSideCloseButtonPressed()
	{
		// Passes menuAnimationCompleted by name as the handler for the end of the slide-out.
		this.animateOutOfSidebar(39, "menuAnimationCompleted");
	}
	
	private void menuAnimationCompleted()
	{
		this.menuSideBar.loadPreviousMenu();
		Destroy(this.gameObject);
	}
	
	
	private void setMenuData()
	{
		this.menu.setData(this.menuItems.ToArray());
		// Opens centred on the middle tile: three items give index 3/2 = 1, the six pack.
		this.menu.scrollToIndexInstantly(this.menuItems.Count/2);
		
	}

	
	public virtual string getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType energyDrinkTileType)
	{
		switch (energyDrinkTileType)
		{
			case EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile:
				return "energyPack3";
			case EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile:
				return "energyPack6";
			case EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile:
				return "energyPack20";
			default:
				// Unknown tile types get an empty id.
				return string.Empty;
		}
	}
	
	
	/// <summary>
	/// Built on first access in the order 3, 6, 20 and then cached. dispose clears it, so a later
	/// read rebuilds it.
	/// </summary>
	public virtual List<EnergyDrinkTileData> menuItems
	{
		get {
			if (this._menuItems == null)
			{
				this._menuItems = new List<EnergyDrinkTileData>();
				this._menuItems.Add(
					new EnergyDrinkTileData(
						this.getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile),
						EnergyDrinkTileData.EnergyDrinkTileType.ThreePackTile));

				this._menuItems.Add(
					new EnergyDrinkTileData(
						this.getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile),
						EnergyDrinkTileData.EnergyDrinkTileType.SixPackTile));
				
				this._menuItems.Add(
					new EnergyDrinkTileData(
						this.getEnergyDrinkTileId(EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile),
						EnergyDrinkTileData.EnergyDrinkTileType.TwentyPackTile));
			}
			
			return this._menuItems;
		}
	}

	
	public virtual void OnDestroy()
	{
		// Releases the list and cached items when the panel is destroyed, including by
		// menuAnimationCompleted.
		this.dispose();	
	}
	
	public override void dispose()
	{
		if (this.menu != null)
		{
			this.menu.dispose();
			this.menu = null;
		}
		
		if (this._menuItems != null)
		{
			this._menuItems.Clear();
			this._menuItems = null;
		}
		
		if (this.scrollArea)
			this.scrollArea = null;
		
		base.dispose();
	}

	public virtual void buyButtonPressed(EnergyDrinkItemRenderer energyDrinkItemRenderer)
	{
		var energyDrinkItemData = energyDrinkItemRenderer.tileData;
		
		// viewData must hold a "Game Mode" entry, and installDate is read from the settings store
		// and cast to uint for the days count.
		FlurryManager.logEvent("IAP_tapped", 
		            new Boo.Lang.Hash() { 
										{ "Game Mode", viewData["Game Mode"] },
		                                { "Days since install", timestamp.daysElapsedSince((uint)app.storeManager.settingsStore.retrieve("installDate")) },
										{ "Minutes in session", FlurryManager.getMinutesInSession() }
		                              }
		);		
		
		// The result handler is added before purchaseItem, so a result reported during that call
		// is still received. The handler removes itself on its first result.
		app.storeManager.purchaseStore.onItemPurchased.add(this.onEnergyPurchaseCallBack);
		app.storeManager.purchaseStore.purchaseItem((string)energyDrinkItemData.id);		
		FlurryManager.logEvent("IAP_energy_initiated",  new Boo.Lang.Hash() { 
			{ "Game Mode", viewData["Game Mode"] },
		   { "Upsell", false }
		});
	}

	/// <summary>
	/// Maps each of the three known store purchase ids to 3, 6 or 20 drinks. Any other id gives 0,
	/// so a success for an unknown id awards nothing.
	/// </summary>
	private int getEnergyDrinkCount(string IapId)
	{
		if (IapId.Equals("com.garteno.sticktennistour.energy_pack_1"))
			return 3;
		else if (IapId.Equals("com.garteno.sticktennistour.energy_pack_2"))
			return 6;
		else if (IapId.Equals("com.garteno.sticktennistour.energy_pack_3"))
			return 20;

		return 0;
	}
	
	
	private void onEnergyPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
	{
		this.app.storeManager.purchaseStore.onItemPurchased.remove(this.onEnergyPurchaseCallBack);
		
		if( status == PurchaseManager.PurchaseState.Success) 
		{
			app.storeManager.energyManagerService.AwardEnergyDrinks(this.getEnergyDrinkCount(IapId));

			FlurryManager.logEvent("IAP_energy_confirmed",  new Boo.Lang.Hash() { 
				{ "Item", IapId }
			});
			// viewData must also hold "gaMode" here; as string gives null if the stored value is
			// not a string.
			GAManager.logPurchase(viewData["gaMode"] as string, "EnergyDrink", IapId);
		}else {
			this.setErrorPopupBgElements();
			//Goto error popup
			if( status == PurchaseManager.PurchaseState.Failed ) {
				app.messagePopup.show( StringsStore.Get("iapFailedError") );
			} else if( status == PurchaseManager.PurchaseState.Item_Not_Found ) {
				app.messagePopup.show( StringsStore.Get("iapItemNotFoundError") );
			} else if( status == PurchaseManager.PurchaseState.Error ) {
				app.messagePopup.show( StringsStore.Get("iapInternalError") );
			} else if( status == PurchaseManager.PurchaseState.Item_already_purchased ) {
				app.messagePopup.show( StringsStore.Get("restorePurchasedItemOnBuyPressed") );
			} else if( status == PurchaseManager.PurchaseState.Cancelled ) {
				FlurryManager.logEvent("IAP_energy_cancelled",  new Boo.Lang.Hash() { 
					{ "Item", IapId }
				});
			}
		}
	}	

	private void setErrorPopupBgElements()
	{		
	}
	
}
