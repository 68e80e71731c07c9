/*
 * Builds a side-menu view that lists every configured shoe in a scrollable centered list. It shows
 * the focused shoe's attributes and colours on a leg preview, and lets the player equip a bought
 * shoe or buy one through the purchase store. prepare creates the scroll area and list and fills
 * them from menuItems. start wires the list, buy and close signals and slides the panels in, and
 * stop removes those same handlers. Selecting, buying and restoring all update the shared tile
 * data objects. Closing slides the panels out, reopens the previous side menu and destroys this
 * object.
 */
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
[System.Serializable]
public class ShoePanel : SideViewContainer {
    public  AttributePanel attributePanel= default(AttributePanel);
    public  tk2dSprite shoeDetail= default(tk2dSprite);
    public  tk2dSprite shoeLow= default(tk2dSprite);
    public  tk2dSprite shoeHigh= default(tk2dSprite);
    public  tk2dSprite legs= default(tk2dSprite);
    public  tk2dUIItem restorePurchasesButton= default(tk2dUIItem);
    public  GameObject arrowIcon=null;
    public  GameObject attributePanelWithShoes=null;
    public  GameObject attributePanelWithBackground=null;
    /// <summary>
    /// Set in prepare when another AttributePanel exists in the scene; start then animates the shoe
    /// attribute block to a raised resting position instead of the origin.
    /// </summary>
    private  bool isPreMatchScene= false;
    private  CenteredList menu= null;
    /// <summary>
    /// Tile cache built once by menuItems; later reads only refresh the bought and in-use flags on
    /// these same objects, and dispose clears it.
    /// </summary>
    private  System.Collections.Generic.List<ShoeTileData> _menuItems = null;
    /// <summary>
    /// Tile of the shoe currently equipped; selectShoe clears its inUse flag and then replaces it
    /// with the newly selected tile.
    /// </summary>
    private  ShoeTileData inUseData= null;
    private  tk2dUIScrollableArea scrollArea= null;
    /// <summary>
    /// Renderer whose buy button started the pending purchase; onShoePurchaseCallBack marks its
    /// tile bought on success.
    /// </summary>
    private  ShoeItemRenderer purchasedTileRenderer= null;
    private  float attributePanelInitialPosition= 0f;
    public override void prepare() {
        base.prepare();
        // Initialises the app when the store manager has not been created yet, because the
        // settings and account stores are read below.
        if (RuntimeServices.EqualityOperator(app.storeManager, null))
        {
            app.init();
        }
        menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
        runBasicAnimation = false;
        // The scroll area is created at runtime and parented under this panel, and the
        // CenteredList is attached to it.
        scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
        scrollArea.gameObject.name = "ScrollArea";
        scrollArea.transform.parent = gameObject.transform;
        menu = new CenteredList(scrollArea.gameObject);
        // More than one AttributePanel in the scene means this panel is opened on top of the
        // pre-match screen. In that case another panel is used (the second found, or the first
        // when the second is this panel's own) and the panel's own copies are hidden.
        AttributePanel[] attributePanels = Object.FindObjectsOfType<AttributePanel>();
        if (RuntimeServices.EqualityOperator(attributePanels, null) == false && (attributePanels.Length) > 1)
        {
            attributePanelWithBackground.SetActive(false);
            attributePanel.gameObject.SetActive(false);
            attributePanelWithBackground = null;
            attributePanel = attributePanels[1] != attributePanel ? attributePanels[1] : attributePanels[0];
            isPreMatchScene = true;
            // The shoe attribute block is placed at y 6.5, z -5, the same resting spot start
            // animates it to in pre-match.
            Vector3 attributetransform = attributePanelWithShoes.transform.localPosition;
            attributetransform.y = 6.5f;
            attributetransform.z = -5;
            attributePanelWithShoes.transform.localPosition = attributetransform;
            attributetransform = attributePanel.transform.localPosition;
            attributetransform.z = -27;
            attributePanel.transform.localPosition = attributetransform;
        }
        Vector3 position = scrollArea.transform.localPosition;
        // The start height depends on the saved list index, lowering by 15 units per index; for
        // example, index 2 gives y = 135 - 30 = 105, and start then slides the area to y = 0.
        position.y = (float)(135 - (((app.storeManager.settingsStore.retrieve("shoesMenuPosition")) * 15)));
        position.z = -23;
        scrollArea.transform.localPosition = position;
        // The full character is hidden while only the leg preview is shown; menuAnimationCompleted
        // shows it again.
        character.gameObject.SetActive(false);
        // setMenuData must run before menu.currentItem is read, because it fills the list and may
        // scroll to the saved index.
        setMenuData();
        Color legColor = app.storeManager.accountStore.retrievePlayerAvatar().skinColour;
        setData((ShoeTileData)menu.currentItem.getData());
        setCharacterLegColor(legColor);
    }
    public override void start() {
        base.start();
        // Focus changes in the list refresh the attribute panel and shoe colours through
        // displayShoeInfo.
        menu.itemRendererChanged.add(displayShoeInfo);
        menuSideBar.onSideBarClosePressed.add(onSideCloseButtonPressed);
        setData((ShoeTileData)menu.currentItem.getData());
        // Each renderer's buy signal goes to shoeButtonClicked; stop removes the same handler from
        // each renderer, so the two loops must stay paired.
        for (int i = 0; (i) < (menu.itemRenderers.Count); ++i) {
            ShoeItemRenderer renderer = (ShoeItemRenderer)menu.itemRenderers[i];
            renderer.buy.add(shoeButtonClicked);
        }
        Vector3 attributePosition = Vector3.zero;
        if (isPreMatchScene)
        {
            attributePosition.y = 6.5f;
            attributePosition.z = -5;
        }
        // Slides the attribute panel to its resting spot (raised in pre-match) and the scroll area
        // from the start height set in prepare to x = 35, y = 0, keeping its depth.
        Vector3 scrollPosition = scrollArea.transform.localPosition;
        scrollPosition.x = 35;
        scrollPosition.y = 0;
        animateObjects(attributePosition, scrollPosition, false);
        // The restore button is optional and is wired only when assigned; stop checks it the same
        // way before unhooking.
        if (restorePurchasesButton) restorePurchasesButton.OnClick += onRestorePurchasesButtonPress;
    }
    public override void stop() {
        // Unhooks everything start added, before the base teardown; onPurchasesRestoredCallBack
        // relies on calling stop then start to rebuild the handlers.
        menu.itemRendererChanged.remove(displayShoeInfo);
        menuSideBar.onSideBarClosePressed.remove(onSideCloseButtonPressed);
        for (int i = 0; i < menu.itemRenderers.Count; i++) {
            ShoeItemRenderer renderer = (ShoeItemRenderer)menu.itemRenderers[i];
            renderer.buy.remove(shoeButtonClicked);
        }
        if (restorePurchasesButton) restorePurchasesButton.OnClick -= onRestorePurchasesButtonPress;
        base.stop();
    }
    /// <summary>
    /// Only the newly focused renderer's data is used; the previous renderer is ignored.
    /// </summary>
    public void displayShoeInfo(ShoeItemRenderer oldRenderer, ShoeItemRenderer newRenderer) {
        ShoeTileData data = (ShoeTileData)newRenderer.getData();
        setData(data);
    }
    /// <summary>
    /// Releases the list and the cached tiles; a later read of menuItems would rebuild the cache
    /// from the config store.
    /// </summary>
    public override void dispose() {
        if (menu != null) {
            menu.dispose();
            menu = null;
        }
        if (_menuItems != null) {
            _menuItems.Clear();
            _menuItems = null;
        }
        base.dispose();
    }
    /// <summary>
    /// Moves the shoe attribute block and the scroll area to the given local positions, using the
    /// same MenuSideBar duration and delay so that both slide together.
    /// </summary>
    private void animateObjects(Vector3 attributePanelPosition, Vector3 scrollPosition, bool isCloseAnimation) {
        Hashtable attributeArgs = new Boo.Lang.Hash();
        attributeArgs.Add("position", attributePanelPosition);
        attributeArgs.Add("time", MenuSideBar.animationDuration);
        attributeArgs.Add("delay", MenuSideBar.animationDelay);
        attributeArgs.Add("islocal", true);
        attributeArgs.Add("easetype", "linear");
        attributeArgs.Add("looptype", "none");

        // Only the closing animation calls menuAnimationCompleted on this GameObject, when the
        // attribute block's tween ends; the scroll tween never has a callback.
        if (isCloseAnimation)
        {
            attributeArgs.Add("oncompletetarget", gameObject);
            attributeArgs.Add("oncomplete", "menuAnimationCompleted");
        }
        iTween.MoveTo(attributePanelWithShoes, attributeArgs);

        GameObject scrollAnimationObject = scrollArea.gameObject;
        Hashtable scrollArgs = new Boo.Lang.Hash();
        scrollArgs.Add("position", scrollPosition);
        scrollArgs.Add("time", MenuSideBar.animationDuration);
        scrollArgs.Add("delay", MenuSideBar.animationDelay);
        scrollArgs.Add("islocal", true);
        scrollArgs.Add("easetype", "linear");
        scrollArgs.Add("looptype", "none");
        iTween.MoveTo(scrollAnimationObject, scrollArgs);
    }
    /// <summary>
    /// Final step of closing: it runs once the closing tween ends and destroys this panel only
    /// after the side bar has loaded the previous menu.
    /// </summary>
    private void menuAnimationCompleted() {
        if (character != null)
            character.gameObject.SetActive(true);
        menuSideBar.loadPreviousMenu();
        Object.Destroy(gameObject);
    }
    /// <summary>
    /// Slides the attribute block to x = -50 and the scroll area to x = 60, keeping their other
    /// coordinates. It first resets the attribute panel to the shoe actually equipped, so a shoe
    /// that was only browsed is not left on display.
    /// </summary>
    private void onSideCloseButtonPressed() {
        Vector3 revertScrollAreaPosition = scrollArea.transform.localPosition;
        Vector3 revertAttributePanelPosition = attributePanelWithShoes.transform.localPosition;
        revertAttributePanelPosition.x = -50;
        revertScrollAreaPosition.x = 60;
        Shoe shoe = app.storeManager.configStore.retrieveShoe(app.storeManager.accountStore.retrievePlayerAvatar().shoes);
        arrowIcon.gameObject.SetActive(false);
        attributePanel.setData(ShoeTileData.shoeToShoeTile(shoe));
        animateObjects(revertAttributePanelPosition, revertScrollAreaPosition, true);
    }
    private void onPurchasesRestoredCallBack(bool success) {
        // One-shot handler: it removes itself before acting, so each restore press is answered
        // once.
        app.storeManager.purchaseStore.onPurchasesRestored.remove(onPurchasesRestoredCallBack);
        if (success) {
            // On success the flags are refreshed through setMenuData and the handlers are
            // re-registered by stop then start; start also replays the slide-in animation.
            setMenuData();
            stop();
            start();
        } else {
            setErrorPopupBgElements();
            App.Instance().messagePopup.show(StringsStore.Get("iapPurchasesNotRestored"));
        }
    }
    public void onRestorePurchasesButtonPress() {
        // The result callback is registered before the restore request is sent.
        app.storeManager.purchaseStore.onPurchasesRestored.add(onPurchasesRestoredCallBack);
        app.storeManager.purchaseStore.restorePurchases("shoes");
    }
    /// <summary>
    /// Builds the tile list once from the config store and, on every read, sets flags on each tile.
    /// The tile whose id matches the avatar's shoes becomes bought and in use and is recorded as
    /// inUseData; any other tile becomes bought when the purchase store reports it purchased. Flags
    /// are only set true here, never cleared.
    /// </summary>
    public System.Collections.Generic.List<ShoeTileData> menuItems {
        get {
            System.Collections.Generic.List<Shoe> shoes = app.storeManager.configStore.retrieveAllShoes();
            bool isFamale = app.storeManager.accountStore.playerAccount.female;
            STAvatar playerAvatar = App.Instance().storeManager.accountStore.retrievePlayerAvatar();
            if (_menuItems == null) {
                _menuItems = new System.Collections.Generic.List<ShoeTileData>();
                for (int i = 0; (i) < (shoes.Count); ++i)
                {
                    _menuItems.Add(ShoeTileData.shoeToShoeTile(shoes[i]));
                    if (_menuItems[i]._id.Equals(playerAvatar.shoes))
                    {
                        _menuItems[i].bought = true;
                        _menuItems[i].inUse = true;
                        inUseData = _menuItems[i];
                    }
                    else if (App.Instance().storeManager.purchaseStore.isPurchased(shoes[i].id))
                    {
                        _menuItems[i].bought = true;
                    }
                }
            } else {
                // Refresh pass; tiles are paired with shoes by index, so the config order must
                // match the order in which the cache was built.
                for (int i = 0; (i) < (shoes.Count); ++i)
                {
                    if (_menuItems[i]._id.Equals(playerAvatar.shoes))
                    {
                        _menuItems[i].bought = true;
                        _menuItems[i].inUse = true;
                        inUseData = _menuItems[i];
                    }
                    else if (App.Instance().storeManager.purchaseStore.isPurchased(shoes[i].id))
                    {
                        _menuItems[i].bought = true;
                    }
                }
            }
            return _menuItems;
        }
    }
    private void setMenuData() {
        if (RuntimeServices.EqualityOperator(app.storeManager, null))
        {
            app.init();
        }
        int currentShoeMenuPosition= (int)(app.storeManager.settingsStore.retrieve("shoesMenuPosition"));
        menu.setData((TileData[])menuItems.ToArray());
        // The saved index is applied only in the range 1 to Count-1; for example, with 5 shoes a
        // saved 3 scrolls to index 3, while a saved 0 or 5 leaves the list where setData put it.
        if (((currentShoeMenuPosition) > 0) && ((currentShoeMenuPosition) < (menuItems.Count)))
        {
            menu.scrollToIndexInstantly(currentShoeMenuPosition);
        }
    }
    private void selectShoe(ShoeTileData data) 
    {
        int position = menu.currentPosition;
        // The stored position is the current index, minus one when the focused renderer is not the
        // shoe being selected, and it stays 0 at index 0; for example, focused index 4 on a
        // different shoe stores 3.
        if ((position) > 0) position = (int)((position) - (((menu.currentItem as ShoeItemRenderer).tileData.id.Equals((data.id))) ? 0 : 1));
        STAvatar playerAvatar = App.Instance().storeManager.accountStore.retrievePlayerAvatar();
        // Equipping updates the avatar, marks it for sync, saves it locally and posts it to the
        // avatar service, in that order.
        playerAvatar.shoes = (string)(data.id);
        playerAvatar.syncRequired = true;
        app.storeManager.settingsStore.store("shoesMenuPosition", position);
        app.storeManager.accountStore.savePlayerAvatar(playerAvatar);
        app.storeManager.avatarService.postAvatar(playerAvatar);
        // inUseData must still hold the previous shoe here. The loop relabels that shoe's renderer
        // with the select text and the new shoe's renderer with the in-use text, and only
        // afterwards is inUseData replaced.
        inUseData.inUse = false;
        data.inUse = true;
        for (int i = 0; i < menu.itemRenderers.Count; i++) {
            ShoeItemRenderer renderer = (ShoeItemRenderer)menu.itemRenderers[i];
            if (renderer.tileData.id.Equals(inUseData.id)) 
            {
                renderer.price.text = StringsStore.Get("fcSelectButton");
            }
            else if (renderer.tileData.id.Equals(data.id)) 
            {
                renderer.price.text = StringsStore.Get("inUse");
            }
        }
        inUseData = data;
    }
    private void setErrorPopupBgElements() 
    {
    }
    /// <summary>
    /// One-shot purchase result handler, removed before handling. Success marks the pending
    /// renderer's tile bought and sets its button to the select text without equipping it, then
    /// logs the purchase. The listed failure states each show their own message, and Cancelled only
    /// logs an event.
    /// </summary>
    private void onShoePurchaseCallBack(PurchaseManager.PurchaseState status, string IapId) {
        app.storeManager.purchaseStore.onItemPurchased.remove(onShoePurchaseCallBack);
        if (status == PurchaseManager.PurchaseState.Success) {
            if (purchasedTileRenderer != null) {
                purchasedTileRenderer.price.text = StringsStore.Get("fcSelectButton");
                purchasedTileRenderer.tileData.bought = true;
            }
            FlurryManager.logEvent("IAP_shoes_confirmed", new Boo.Lang.Hash() {
                {"Item",IapId}
            });
            GAManager.logPurchase(((string)(viewData["gaMode"])), "Shoes", IapId);
        } else {
            setErrorPopupBgElements();
            if (status == PurchaseManager.PurchaseState.Failed) app.messagePopup.show(StringsStore.Get("iapFailedError"));
            else if (status == PurchaseManager.PurchaseState.Item_Not_Found) app.messagePopup.show(StringsStore.Get("iapItemNotFoundError"));
            else if (status == PurchaseManager.PurchaseState.Error) app.messagePopup.show(StringsStore.Get("iapInternalError"));
            else if (status == PurchaseManager.PurchaseState.Item_already_purchased) app.messagePopup.show(StringsStore.Get("restorePurchasedItemOnBuyPressed"));
            else if (status == PurchaseManager.PurchaseState.Cancelled) {
                FlurryManager.logEvent("IAP_shoes_cancelled", new Boo.Lang.Hash() {
                    {"Item",IapId}
                });
            }
        }
    }
    private void shoeButtonClicked(ShoeItemRenderer shoeItemRenderer) {
        ShoeTileData data = shoeItemRenderer.tileData;
        // There are three cases: an equipped shoe is ignored, a bought shoe is equipped through
        // selectShoe, and otherwise a purchase starts.
        if ((data.bought == true) && (data.inUse == true)) return;
        if (data.bought == true) {
            selectShoe(data);
        } else {
            FlurryManager.logEvent("IAP_tapped", new Boo.Lang.Hash() { 
                {"Game Mode", viewData["Game Mode"]},
                {"Days since install", timestamp.daysElapsedSince((uint)app.storeManager.settingsStore.retrieve("installDate"))},
                {"Minutes in session",FlurryManager.getMinutesInSession()}
            });
            // The renderer and the callback are set before purchaseItem, so the result can reach
            // this renderer.
            purchasedTileRenderer = shoeItemRenderer;
            app.storeManager.purchaseStore.onItemPurchased.add(onShoePurchaseCallBack);
            app.storeManager.purchaseStore.purchaseItem((string)(data.id));
            FlurryManager.logEvent("IAP_shoes_initiated", new Boo.Lang.Hash() {
                {"Game Mode", viewData["Game Mode"]},
                {"Item",AppConfig.IAPIds[data.id]},
                {"Upsell",false}
            });
        }
    }
    /// <summary>
    /// Shows a tile on the attribute panel and tints the low and high shoe sprites with the tile's
    /// two colours.
    /// </summary>
    private void setData(ShoeTileData data) 
    {
        attributePanel.setData((TileData)data);
        shoeLow.color = data.color1;
        shoeHigh.color = data.color2;
    }
    /// <summary>
    /// The legs take the avatar's skin colour, which prepare passes in.
    /// </summary>
    private void setCharacterLegColor(Color characterLegsColor) => legs.color = characterLegsColor;
}
