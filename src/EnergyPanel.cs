/*
 * Builds a side-bar menu of energy options inside a scroll area and routes a tile's buy press
 * either to a follow-up panel or to a reward video. prepare creates the scroll area, the
 * CenteredList and its data, so it must run before start. start subscribes to the side bar's close
 * signal and to each renderer's buy signal, and stop removes both. The chosen tile type is kept in
 * a field because the decision is acted on only after the slide-out tween finishes. Leaving by the
 * close button, or by pushing another panel, destroys this object, and OnDestroy then releases the
 * list and its items.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EnergyPanel : SideViewContainer
{
    public Vector3 initialPosition;
    private CenteredList menu;
    private List<EnergyTileData> _menuItems;
    private tk2dUIScrollableArea scrollArea;
    private EnergyTileData.EnergyTileType energyTileType;

    public override void prepare()
    { 
        base.prepare();
        // menuItems reads app.storeManager.coachService, so the store manager has to exist before
        // setMenuData runs.
        if(app.storeManager == null)
            app.init();

        menuSideBar.setBackMenu(SideBarBackMenu.MainMenu);
        gameObject.transform.localPosition = initialPosition;

        scrollArea = (tk2dUIScrollableArea)STUtils.createObject("Components/ScrollArea", typeof(tk2dUIScrollableArea));
        scrollArea.gameObject.name = "ScrollArea";
        scrollArea.transform.parent = gameObject.transform;
        
		// Only y and z are zeroed; the prefab's local x is kept.
		Vector3 positionObjectiveList = scrollArea.transform.localPosition;
        positionObjectiveList.y = 0;
        positionObjectiveList.z = 0;
        scrollArea.transform.localPosition = positionObjectiveList;
        
        menu = new CenteredList (scrollArea.gameObject);
        setMenuData();
    }

    public override void start()
    {
        base.start();
        menuSideBar.onSideBarClosePressed.add( onSideCloseButtonPressed);

        for(int i = 0 ; i < menu.itemRenderers.Count ; i++)
        {
            EnergyItemRenderer renderer = (EnergyItemRenderer)menu.itemRenderers[i];
            renderer.buy.add(buyButtonPressed);
        }
    }

    public override void stop()
    {
        menuSideBar.onSideBarClosePressed.remove( onSideCloseButtonPressed);
        for(int i = 0 ; i < menu.itemRenderers.Count ; i++)
        {
            EnergyItemRenderer renderer = (EnergyItemRenderer)menu.itemRenderers[i];
            renderer.buy.remove(buyButtonPressed);
        }
		
		base.stop();
    }
	
	private void onSideCloseButtonPressed()
	{
		// The second argument is the name of menuAnimationCompleted, so that method must keep this
		// name.
		animateOutOfSidebar(27, "menuAnimationCompleted");
	}
	
	private void menuAnimationCompleted()
	{
		menuSideBar.loadPreviousMenu();
		UnityEngine.Object.Destroy(this.gameObject);
	}

    private void setMenuData()
    {
        menu.setData(menuItems.ToArray());
        // With 3 items, 3 / 2 gives index 1, the middle tile; with 1 or 2 items the list starts at
        // index 0.
        menu.scrollToIndexInstantly(menuItems.Count <= 2 ? 0: (menuItems.Count / 2));
    }

    public List<EnergyTileData> menuItems
    {
        get
        {
            // Built once and cached. The energy pack and promo video tiles are always added, and
            // the coach upgrade tile sits between them only when another coach can still be
            // bought, so the list holds two or three items.
            if (_menuItems == null)
            {
                _menuItems = new List<EnergyTileData>();
                _menuItems.Add(new EnergyTileData(EnergyTileData.EnergyTileType.EnergyPack));
                Coach nextAvailableCoach = app.storeManager.coachService.checkNextAvailableCoachToPurchase();
                if (nextAvailableCoach != null)
                    _menuItems.Add(new EnergyTileData(EnergyTileData.EnergyTileType.UpgradeCoach));
                _menuItems.Add(new EnergyTileData(EnergyTileData.EnergyTileType.PromoVideo));
            }
            return _menuItems;
        }
    }

    public override void OnDestroy()
    {
        dispose();
    }

    public override void dispose()
    {
        if (menu != null)
        {
            menu.dispose();
            menu = null;
        }

        if (_menuItems != null)
        {
            _menuItems.Clear();
            _menuItems = null;
        }

        if (scrollArea)
            scrollArea = null;

        base.dispose();
    }

    public void buyButtonPressed(EnergyItemRenderer energyItemRenderer)
    {
        EnergyTileData data = energyItemRenderer.tileData;
        // Saved in a field because onSideBarClosed reads it later, after the tween completes.
        energyTileType = data.tileType;

        // The promo video tile skips the slide-out, and the panel stays in place while the video
        // is requested.
        if (energyTileType != EnergyTileData.EnergyTileType.PromoVideo)
            animteToLeft();
        else
            onSideBarClosed();
    }

    private void animteToLeft()
    {
        GameObject view = this.gameObject;
        Hashtable tweenParams = new Boo.Lang.Hash();
        tweenParams.Add("x", 27);
        tweenParams.Add("time", MenuSideBar.animationDuration);
        tweenParams.Add("delay", MenuSideBar.animationDelay);
        tweenParams.Add("islocal", true);
        // iTween calls the method named by oncomplete on this target object once the move
        // finishes, and that is how onSideBarClosed is reached.
        tweenParams.Add("oncompletetarget", this.gameObject);
        tweenParams.Add("oncomplete", "onSideBarClosed");
        tweenParams.Add("easetype", "linear");
        tweenParams.Add("looptype", "none");

        iTween.MoveTo(view, tweenParams);
    }

    private void onSideBarClosed()
    {       
        if (energyTileType == EnergyTileData.EnergyTileType.EnergyPack)
        {
            EnergyDrinkPanel energyDrinkPanel = (EnergyDrinkPanel)STUtils.createObject("Components/EnergyDrinkPanel", typeof(EnergyDrinkPanel));
            // The new panel receives this panel's viewData before this one is destroyed.
            menuSideBar.pushSideView(energyDrinkPanel, null, viewData);  
            UnityEngine.Object.Destroy(this.gameObject);
          
        }
        else if (energyTileType == EnergyTileData.EnergyTileType.UpgradeCoach)
        {
            BuyCoachPanel buyCoachPanel = (BuyCoachPanel)STUtils.createObject("Components/BuyCoachPanel", typeof(BuyCoachPanel));
            menuSideBar.pushSideView(buyCoachPanel, null, viewData);  
            UnityEngine.Object.Destroy(this.gameObject);  
        }
        else if (energyTileType == EnergyTileData.EnergyTileType.PromoVideo)
        {
            app.storeManager.rewardVideoService.requestAndShowRewardVideo();
        }
    }
}
