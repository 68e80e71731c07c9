/*
 * Shows the clothing outfits as a scrollable centered list in a side panel. From it the player can
 * preview outfits on the character, equip owned ones, buy unowned ones through the purchase store
 * and restore earlier purchases. prepare builds the scroll area, offsets the panel by the equipped
 * outfit's position, takes a snapshot of the saved avatar and fills the list. start wires the item
 * and store listeners and highlights the equipped outfit, and stop removes the same listeners.
 * Closing puts the avatar snapshot back on the character, animates out, returns to the previous
 * menu and destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ClothesPanel : SideViewContainer
{
    public tk2dSprite arrowIcon;
    public tk2dUIItem restorePurchasesButton;
    private tk2dUIScrollableArea scrollArea;
    private CenteredList menu;
    /// <summary>
    /// Tile data cached by menuItems. It is built on the first read, and later reads only refresh
    /// its flags; dispose clears it.
    /// </summary>
    private List<ClotheTileData> _menuItems;

    /// <summary>
    /// Avatar snapshot taken in prepare and kept current by selectClothe. onSideCloseButtonPressed
    /// reapplies it, so outfits that were only previewed are reverted on close.
    /// </summary>
    private STAvatar avatar;
    
    /// <summary>
    /// Renderer currently highlighted as equipped; selectClothe unselects it before highlighting
    /// the newly chosen one.
    /// </summary>
    private ClotheItemRenderer _currentInUseItem;
    /// <summary>
    /// List position of the equipped outfit. It is used for the panel's vertical offset and for the
    /// scroll in setMenuData.
    /// </summary>
    private int position;

    public ClothesPanel()
    {
        // -1 means the position is not computed yet, and setMenuData skips scrolling while it
        // stays -1.
        position = -1;
    }
    
    public override void prepare()
    {
        base.prepare();

        // Every later step reads app.storeManager, so the app is initialised first when it is
        // missing.
        if ((app.storeManager == null))
            app.init();

        menuSideBar.setBackMenu(SideBarBackMenu.CustomizeMenu);
        runBasicAnimation = false;
        
        // Captured before the y offset below is applied, so the animation target keeps the panel's
        // x and z with y forced to 0.
        animatedPosition = gameObject.transform.localPosition;
        animatedPosition.y = 0;

        Vector3 pos = Vector3.zero;
        
        scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
        scrollArea.gameObject.name = "ScrollArea";
        scrollArea.transform.parent = gameObject.transform;
        pos = scrollArea.transform.localPosition;
        // The scroll area's local z is set to the negative of the panel's local z, so the two z
        // offsets cancel.
        pos.z = -gameObject.transform.localPosition.z;
        scrollArea.transform.localPosition = pos;
        
        var initPos = gameObject.transform.localPosition;
        // getPosition reads menuItems, so this call is what first builds _menuItems.
        position = getPosition();
        // For example, position 3 gives y = 135 - 45 = 90, and position 0 (also returned when no
        // outfit matches) gives 135.
        initPos.y = 135 - (position*15);
        gameObject.transform.localPosition = initPos;

        // Taken before any preview, so the close handler has the saved outfit to restore.
        avatar = new STAvatar(app.storeManager.accountStore.retrievePlayerAvatar());

        // Parented to the scroll area so the button scrolls together with the list.
        restorePurchasesButton.transform.parent = scrollArea.transform;
        restorePurchasesButton.transform.localPosition = new Vector3(1, -13.21f, -5);
        
        menu = new CenteredList(scrollArea.gameObject);

        // position is already set at this point, so setMenuData also scrolls to the equipped
        // outfit.
        setMenuData();
    }

    public override void start()
    {
        base.start();
        animateObject();
        menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);

        // This local shadows the avatar field; its clothes id is compared with each renderer's
        // tile id to find the equipped outfit.
        STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
        for (int i = 0; i < menu.itemRenderers.Count; i++)
        {
            if (((ClotheItemRenderer)menu.itemRenderers[i]).tileData._id.Equals(avatar.clothes))
            {
                _currentInUseItem = ((ClotheItemRenderer)menu.itemRenderers[i]);
                _currentInUseItem.selectItem();
            }

            // Every renderer gets select and buy listeners. stop removes them from the same list,
            // so start and stop must run in pairs over the same menu data.
            addListener((ClotheItemRenderer)menu.itemRenderers[i]);
        }

        // Changing the centred item previews that outfit through displayClothInfo without saving
        // anything.
        menu.itemRendererChanged.add(displayClothInfo);
        // The button is an inspector field; stop uses the same check so the subscriptions stay
        // matched.
        if (restorePurchasesButton)
            this.restorePurchasesButton.OnClick += this.onRestorePurchasesButtonPress;
    }

    public override void stop()
    {
        // Mirrors start, and runs before base.stop.
        for (int i = 0; i < menu.itemRenderers.Count; i++)
            removeListener((ClotheItemRenderer)menu.itemRenderers[i]);

        menu.itemRendererChanged.remove(displayClothInfo);
        menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);
        if (restorePurchasesButton)
            this.restorePurchasesButton.OnClick -= this.onRestorePurchasesButtonPress;
        base.stop();
    }

    public override void OnDestroy()
    {
        // Releases the list and the cached tile data when the panel's GameObject is destroyed.
        dispose();
    }

    public void displayClothInfo(ClotheItemRenderer oldRenderer, ClotheItemRenderer newRenderer)
    {
        // Only previews the new renderer's outfit; nothing is saved.
        ClotheTileData data = (ClotheTileData)newRenderer.getData();
        tryOnClothe(data);
    }

    public override void dispose()
    {
        if (menu != null)
        {
            // Each reference is nulled after release, so a second dispose call skips these steps.
            menu.dispose();
            menu = null;
        }

        if (_menuItems != null)
        {
            _menuItems.Clear();
            _menuItems = null;
        }
        base.dispose();
    }

    private void onPurchasesRestoredCallBack(bool success)
    {
        // The handler removes itself before acting, so it handles one restore result per
        // subscription.
        app.storeManager.purchaseStore.onPurchasesRestored.remove(onPurchasesRestoredCallBack);
        if (success)
        {
            // Rebuilds the list from refreshed flags. stop and start then move the listeners onto
            // the new renderers and highlight the equipped outfit again.
            setMenuData();
            stop();
            start();
        }
        else
            app.messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
    }

    public void onRestorePurchasesButtonPress()
    {
        // Subscribed before the request so that a result dispatched during the call is still
        // received.
        app.storeManager.purchaseStore.onPurchasesRestored.add(onPurchasesRestoredCallBack);
        app.storeManager.purchaseStore.restorePurchases("clothes");
    }

    public List<ClotheTileData> menuItems
    {
        get
        {
            bool isFemale = app.storeManager.accountStore.isLoggedIn().female;
            List<Clothes> clothesData = app.storeManager.configStore.retrieveAllClothes();
            STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
            
            // The first read creates one tile per configured outfit, in config order. Later reads
            // reuse the same tile objects and only update their flags.
            if (_menuItems == null)
            {
                _menuItems = new List<ClotheTileData>();
                for (int i = 0; i < clothesData.Count; i++)
                {
                    _menuItems.Add(new ClotheTileData(clothesData[i]));
                    // The equipped outfit counts as bought and in use; any other outfit is marked
                    // bought when the purchase store reports it as purchased.
                    if(_menuItems[i]._id.Equals(avatar.clothes))
                    {
                        _menuItems[i].bought = true;
                        _menuItems[i].inUse = true;
                    }
                    else
                    {
                        if (app.storeManager.purchaseStore.isPurchased(clothesData[i].id))
                            _menuItems[i].bought = true;
                    }
                }
            }
            else
            {
                // The refresh pass pairs each cached tile with the config entry at the same index.
                for (int i = 0; i < clothesData.Count; i++)
                {
                    if(_menuItems[i]._id.Equals(avatar.clothes))
                    {
                        _menuItems[i].bought = true;
                        _menuItems[i].inUse = true;
                    }
                    else
                    {
                        if (app.storeManager.purchaseStore.isPurchased(clothesData[i].id))
                            _menuItems[i].bought = true;
                    }
                }
            }
            return _menuItems;
        }
    }

    private void setMenuData()
    {
        if (app.storeManager == null)
            app.init();
        // Reading menuItems refreshes the flags, and the list receives an array copy of the tiles.
        menu.setData(menuItems.ToArray());

        // Scrolls without animation, so the list opens on the equipped outfit.
        if (position != -1)
            menu.scrollToIndexInstantly(position);
    }

    private void onSideCloseButtonPressed()
    {
        // The snapshot holds the last outfit chosen with selectClothe, so previews are undone but
        // an equipped choice stays.
        character.setConfig(avatar);
        animateOutOfSidebar(27, "menuAnimationCompleted");
    }

    private void menuAnimationCompleted()
    {
        // Runs after the exit animation: the previous menu loads, then destroying the GameObject
        // triggers OnDestroy and dispose.
        menuSideBar.loadPreviousMenu();
        Object.Destroy(gameObject);
    }

    private int getPosition()
    {
        // Returns the list position of the equipped outfit, or 0 when no tile matches.
        string clotheId = app.storeManager.accountStore.retrievePlayerAvatar().clothes;
        var clotheData = menuItems;
        for (int i = 0; i < clotheData.Count; i++)
        {
            ClotheTileData clothe = clotheData[i];
            if (clothe.id.Equals(clotheId))
                return clothe.position;
        }
        return 0;
    }

    public void addListener(ClotheItemRenderer item)
    {
        // removeListener must remove these same delegates.
        item.select.add(selectClothe);
        item.buy.add(buyClothe);
    }

    public void removeListener(ClotheItemRenderer item)
    {
        item.select.remove(selectClothe);
        item.buy.remove(buyClothe);
    }

    private void selectClothe(ClotheItemRenderer item)
    {
        ClotheTileData data = item.tileData;
        // Tapping the outfit already in use does nothing: no preview, no save and no post.
        if (data.inUse == true)
        {
            return;
        }

        tryOnClothe(data);

        // Reads the saved avatar again and updates the clothes id and hat colour. It marks the
        // avatar for sync and copies it into the snapshot, so closing keeps this outfit. It is
        // then saved locally and posted to the avatar service.
        STAvatar avatar = app.storeManager.accountStore.retrievePlayerAvatar();
        avatar.clothes = (string)data.id;
        avatar.syncRequired = true;
        // The hat takes the primary colour, matching tryOnClothe.
        avatar.hatColour = data.primaryColor;
        avatar.copyTo(this.avatar);
        app.storeManager.accountStore.savePlayerAvatar(avatar);
        app.storeManager.avatarService.postAvatar(avatar);

        // Moves the equipped highlight from the old renderer to this one.
        if (_currentInUseItem != null)
            _currentInUseItem.unselectItem();
        
        _currentInUseItem = item;
        _currentInUseItem.selectItem();
    }

    private void tryOnClothe(ClotheTileData data)
    {
        // Preview only: shirt and hat take the primary colour, shorts and stripes the secondary.
        // The analytics event logs the standard outfit "M_F_standard" with an empty item; any
        // other outfit is looked up in AppConfig.IAPIds by its id.
        character.shirtColor = data.primaryColor;
        character.shortsColor = data.secondaryColor;
        character.stripesColor = data.secondaryColor;
        character.hatColor = data.primaryColor;
        
        // track change try on
        FlurryManager.logEvent("IAP_clothes_tried", new Boo.Lang.Hash()
        {
           {"Game Mode", viewData["Game Mode"]},
           {"Item", !"M_F_standard".Equals(data.id) ? AppConfig.IAPIds[data.id] : string.Empty}
        });
    }

    private void onClothesPurchaseCallBack(PurchaseManager.PurchaseState status, string IapId)
    {
        // The handler removes itself, and buyClothe adds it again for each purchase attempt.
        app.storeManager.purchaseStore.onItemPurchased.remove(onClothesPurchaseCallBack);
        // Success grants the achievement and logs the purchase to both analytics services, but
        // does not mark the tile bought or equip it here. Failure states show a localised message,
        // and Cancelled is only logged.
        if ((status == PurchaseManager.PurchaseState.Success))
        {
            app.storeManager.achievementService.achievementComplete("ACHIEVEMENT_ID_PLACEHOLDER");
            FlurryManager.logEvent("IAP_clothes_confirmed", new Boo.Lang.Hash() { { "Item", IapId } });
            
            GAManager.logPurchase((string)viewData["gaMode"], "Clothes", IapId);
        }
        else if ((status == PurchaseManager.PurchaseState.Failed))
            app.messagePopup.show(StringsStore.Get("iapFailedError"));
        else if ((status == PurchaseManager.PurchaseState.Item_Not_Found))
            app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
        else if ((status == PurchaseManager.PurchaseState.Error))
            app.messagePopup.show(StringsStore.Get("iapInternalError"));
        else if ((status == PurchaseManager.PurchaseState.Item_already_purchased))
            app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
        else if ((status == PurchaseManager.PurchaseState.Cancelled))
            FlurryManager.logEvent("IAP_clothes_cancelled", new Boo.Lang.Hash() { { "Item", IapId } });
    }
    
    private void buyClothe(ClotheTileData data)
    {
        // Only outfits not yet bought start a purchase; the buy signal on an owned outfit does
        // nothing.
        if (data.bought == false)
        {
            // Logs the tap with the game mode, the days since the stored install date and the
            // minutes in the session.
            FlurryManager.logEvent("IAP_tapped", new Boo.Lang.Hash()
            {
                {"Game Mode", viewData["Game Mode"]},
                {"Days since install", timestamp.daysElapsedSince((uint)app.storeManager.settingsStore.retrieve("installDate"))},
                {"Minutes in session", FlurryManager.getMinutesInSession()}
            });
            
            // Subscribed before purchaseItem, so a result dispatched during that call is still
            // handled.
            app.storeManager.purchaseStore.onItemPurchased.add(onClothesPurchaseCallBack);
            app.storeManager.purchaseStore.purchaseItem((string)data.id);
            FlurryManager.logEvent("IAP_clothes_initiated", new Boo.Lang.Hash()
            {
               {"Game Mode", viewData["Game Mode"]},
               {"Item", AppConfig.IAPIds[data.id]}
            });
        }
    }
}
