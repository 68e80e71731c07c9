/*
 * Shows a scrollable list of friend tiles and collects the ones the player selects to follow. show
 * builds the scroller on first use, fills it from menuItems and subscribes to each renderer. hide
 * unsubscribes, sends all collected player ids in one followFriends call, then clears them.
 * menuItems must be assigned before show, and dispose drops both the items and any pending ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FriendsTablePopup : MonoBehaviour
{
    private FriendsTablePopup friendsTable;
    private FadeTransition transition;
    private OptimizedScroller menu;
    private List<FriendTileData> _menuItems;
    private GameObject scroller;
    List<string> friendList;

    public static FriendsTablePopup create()
    {
        // Renamed so that the "FriendsTablePopup/Scroller" path used in show can find its child.
        FriendsTablePopup friendsTablePopup = (FriendsTablePopup)STUtils.createObject("Components/FriendsTable", typeof(FriendsTablePopup));
        friendsTablePopup.gameObject.name = "FriendsTablePopup";
        return friendsTablePopup;
    }

    public virtual List<FriendTileData> menuItems
    {
        get
        {
            return _menuItems;
        }
        set
        {
            _menuItems = value;
        }
    }

    public virtual void Awake()
    {
        prepare();
    }

    public virtual void prepare()
    {
    }

    public virtual void show()
    {
        if (menu == null)
        {
            scroller = GameObject.Find("FriendsTablePopup/Scroller");
            // Created once; later calls to show reuse it and only reset its data.
            menu = new OptimizedScroller(scroller, true, 6, true);
        }

        menu.setData(menuItems.ToArray());
        menu.scrollToIndexInstantly(0);

        for (int i = 0; i < menu.itemRenderers.Count; i++)
        {
            FriendItemRenderer renderer = (FriendItemRenderer)menu.itemRenderers[i];
            addListener(renderer);
        }
        gameObject.SetActive(true);
    }

    public virtual void showBegin()
    {
        gameObject.SetActive(true);
    }

    public virtual void showComplete()
    {
    }

    public virtual void hide()
    {
        gameObject.SetActive(false);

        for (int i = 0; i < menu.itemRenderers.Count; i++)
        {
            FriendItemRenderer renderer = (FriendItemRenderer)menu.itemRenderers[i];
            removeListener(renderer);
        }

        // Pending ids are sent only when there is at least one, and the list is then cleared so
        // they are not sent again on the next hide.
        if ((friendList != null) && (friendList.Count > 0))
        {
            App.Instance().storeManager.garteNoService.followFriends(friendList);
            friendList.Clear();
        }
    }

    public virtual void hideBegin()
    {
    }

    public virtual void hideComplete()
    {
        gameObject.SetActive(false);
    }

    public virtual void Destroy()
    {
        dispose();
    }

    public virtual void dispose()
    {
        if (_menuItems != null)
        {
            clearMenuItems();
            _menuItems = null;
        }
        if(friendList != null)
        {
            friendList.Clear();
            friendList = null;
        }
    }

    public virtual void addToFollowList(FriendTileData tile)
    {
        if (friendList == null)
            friendList = new List<string>();

        friendList.Add(tile.playerId);
        // The tile and its friend record are marked and stored locally right away, while the
        // server follow waits for hide; selecting the same tile twice adds its id twice.
        tile.following = true;
        tile.stFriend.following = true;
        App.Instance().storeManager.accountStore.insertFollowedPlayer(tile.stFriend);
    }

    public virtual void addListener(FriendItemRenderer item)
    {
        item.selected.add(addToFollowList);
    }

    public virtual void removeListener(FriendItemRenderer item)
    { 
        item.selected.remove(addToFollowList);
    }

    public virtual void clearMenuItems()
    {
        if(_menuItems != null)
        {
            for(int i = 0; i < _menuItems.Count; i++)
                _menuItems[i].stFriend = null;

            _menuItems.Clear();
        }
    }
}
