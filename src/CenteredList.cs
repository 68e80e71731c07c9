/*
 * Turns an array of TileData into a row or column of ItemRenderer cards inside a tk2d scrollable
 * area, and reports which card is current as the user scrolls. setData or
 * setDataWithFixedItemLength stores the array and rebuilds every card through redrawList, which
 * calls removeList and then addItem for each tile. They then feed the summed length, the item
 * length and the visible length back into the scroller. Each of those calls also subscribes
 * checkForItemChange to the scroller's OnScroll. That handler compares the scroller's index with
 * the cached current renderer and dispatches itemRendererChanged when it moves. itemRenderers is
 * kept index-aligned with tileData, which updateListState relies on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class CenteredList
{
	public TileData[] tileData;
	public List<ItemRenderer> itemRenderers;
	public Signal1 itemRendererAdded;
	public Signal1 itemRendererRemoved;
	public Signal2 itemRendererChanged;
	
	private tk2dUIScrollableArea scroller;
	private ItemRenderer _currentItem;
	private GameObject content;
	private tk2dUIItem uiItem;
	/// <summary>
	/// When false, addItem places every card at local z -9; when true, at z 0.
	/// </summary>
	public bool zeroZOrder;
	/// <summary>
	/// Running y offset used only for varied-length tiles on the Y axis.
	/// </summary>
	public float yPos;
	/// <summary>
	/// Set only by the int constructor.
	/// </summary>
	private bool tilesWithVariedLength;
	
	
	/// <summary>
	/// The object must carry a tk2dUIScrollableArea; cards are parented under its contentContainer.
	/// </summary>
	public CenteredList(GameObject scrollerObject){
		itemRendererAdded = new Signal1(typeof(ItemRenderer));
		itemRendererRemoved = new Signal1(typeof(ItemRenderer));
		itemRendererChanged = new Signal2(typeof(ItemRenderer),typeof(ItemRenderer));
		
		scroller = scrollerObject.GetComponent<tk2dUIScrollableArea>();
		content = scroller.contentContainer;
		
		uiItem = scrollerObject.GetComponent<tk2dUIItem>();
		itemRenderers = new List<ItemRenderer>();
		zeroZOrder = false;
		tilesWithVariedLength = false;
	}
	
	public CenteredList(GameObject scrollerObject, bool zOrder){
		itemRendererAdded = new Signal1(typeof(ItemRenderer));
		itemRendererRemoved = new Signal1(typeof(ItemRenderer));
		itemRendererChanged = new Signal2(typeof(ItemRenderer),typeof(ItemRenderer));
		
		scroller = scrollerObject.GetComponent<tk2dUIScrollableArea>();
		content = scroller.contentContainer;
		
		uiItem = scrollerObject.GetComponent<tk2dUIItem>();
		itemRenderers = new List<ItemRenderer>();
		zeroZOrder = zOrder;
		tilesWithVariedLength = false;
	}
	
	/// <summary>
	/// The int works as a flag, not a count: only 1 turns on varied-length stacking, and any other
	/// value leaves it off.
	/// </summary>
	public CenteredList(GameObject scrollerObject, int isTilesWithVariedLength){
		itemRendererAdded = new Signal1(typeof(ItemRenderer));
		itemRendererRemoved = new Signal1(typeof(ItemRenderer));
		itemRendererChanged = new Signal2(typeof(ItemRenderer),typeof(ItemRenderer));
		
		scroller = scrollerObject.GetComponent<tk2dUIScrollableArea>();
		content = scroller.contentContainer;
		
		uiItem = scrollerObject.GetComponent<tk2dUIItem>();
		itemRenderers = new List<ItemRenderer>();
		zeroZOrder = false;
		tilesWithVariedLength = isTilesWithVariedLength == 1;
	}
	
	/// <summary>
	/// Reads tileData.Length, so it throws until setData has stored a non-empty array.
	/// </summary>
	public virtual int Count {
		get{return tileData.Length;}
	}
	
	public virtual void setData(TileData[] data){
		// An empty array returns at once and leaves the previous tiles, cards and scroller
		// settings as they were; a null array throws here.
		if(data.Length == 0)
			return;
		
		tileData = data;
		
		scroller.ContentLength = redrawList();
		// Average length per card, e.g. a total of 300 over 3 children gives 100. redrawList has
		// just rebuilt the container, so its child count is the new card count.
		scroller.ItemLength = scroller.ContentLength / scroller.contentContainer.transform.childCount;
		
		// With a BoxCollider on the container, the visible length is its size along the scroll
		// axis; without one, exactly one item's length is visible.
		BoxCollider container = scroller.contentContainer.GetComponent<BoxCollider>();
		if(container)
		{
			if(scroller.isXAxis)
				scroller.VisibleAreaLength = container.size.x;
			else
				scroller.VisibleAreaLength = container.size.y;
		}
		else
            scroller.VisibleAreaLength = scroller.ItemLength;
			
		// The handler is added on every call, and from then on it runs for each scroll event.
		scroller.OnScroll += checkForItemChange;
	}
	
	/// <summary>
	/// Same steps as setData, but the caller supplies the item length instead of it being averaged
	/// from the content length.
	/// </summary>
	public virtual void setDataWithFixedItemLength(TileData[] data, float ItemLength){
		if(data.Length == 0)
			return;
		
		tileData = data;
		
		scroller.ContentLength = redrawList();
		scroller.ItemLength = ItemLength;
		
		BoxCollider container = scroller.contentContainer.GetComponent<BoxCollider>();
		if(container)
		{
			if(scroller.isXAxis)
				scroller.VisibleAreaLength = container.size.x;
			else
				scroller.VisibleAreaLength = container.size.y;
		}
		else
            scroller.VisibleAreaLength = scroller.ItemLength;
			
		scroller.OnScroll += checkForItemChange;
	}
	

	public virtual TileData[] getData(){
		return tileData;
	}
	
	/// <summary>
	/// Assumes itemRenderers matches tileData in length and order, as redrawList leaves it. Each
	/// tile refreshes its state and is pushed again into its card.
	/// </summary>
	public virtual void updateListState(){
		for (int i = 0; i < tileData.Length; i++){
			tileData[i].updateState ();
			itemRenderers[i].setData (tileData[i]);
		}
	}

	/// <summary>
	/// Returns the sum of all card lengths, which the setData methods use as the content length.
	/// The current item resets to the first card, or null when there are none.
	/// </summary>
	public virtual float redrawList(){
		removeList();
		yPos = 0;
		float length = 0;

		for(int i=0;i < tileData.Length;i++)
		{
			TileData data = tileData[i];
			length += addItem(data);
		}
		
		_currentItem = itemRenderers.Count > 0 ? itemRenderers[0] : null;
		return length;
	}
	
	// remove items
	public virtual void removeList(){
		foreach(ItemRenderer rdr in itemRenderers)
			Object.DestroyObject(rdr.gameObject);
		
		itemRenderers.Clear ();
		// Object destruction is deferred to the end of the frame, so detaching is what empties the
		// container's child count straight away. This count is read right after the rebuild.
		scroller.contentContainer.transform.DetachChildren();
	}
	
	// add single item at the end
	public virtual float addItem(TileData data){
		ItemRenderer itemRenderer = ItemRenderer.create(data);
		GameObject card = itemRenderer.gameObject;
		card.transform.parent = content.transform;
		
		itemRenderer.setData(data);
		
		if(scroller.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
		{
			if(tilesWithVariedLength)
			{
				// yPos is reset by redrawList, so a redraw starts again from the top.
				// Each step moves down by half of each neighbour plus 1, e.g. lengths 10 and 6
				// give a step of 9.
				if(itemRenderers.Count > 0)
					yPos -= 1 + (itemRenderer.length /2) + (itemRenderers[itemRenderers.Count-1].length / 2);
				card.transform.localPosition = new Vector3(0,yPos,!zeroZOrder ? -9 : 0);
			}
			else
				card.transform.localPosition = new Vector3(0,itemRenderers.Count*-itemRenderer.length,!zeroZOrder ? -9 : 0);
		}
		else
			card.transform.localPosition = new Vector3(itemRenderers.Count * itemRenderer.length,0,!zeroZOrder ? -9 : 0);
		
		itemRenderers.Add(itemRenderer);
		itemRendererAdded.dispatch(itemRenderer);
		
		return itemRenderer.length;
	}
	
	/// <summary>
	/// The old card is only deactivated, not destroyed, and stays a child of the container. No
	/// signal is dispatched, and tileData is not changed.
	/// </summary>
	public virtual void replaceItemAt(int index,TileData data){
		ItemRenderer itemRenderer = ItemRenderer.create(data);
		GameObject card = itemRenderer.gameObject;
		card.transform.parent = content.transform;
		
		itemRenderer.setData(data);
		card.transform.localPosition = itemRenderers[index].transform.localPosition;
		
		itemRenderers[index].gameObject.SetActive(false);
		// The new renderer takes the old one's slot, so the list keeps its size and indices.
		itemRenderers[index] = itemRenderer;
	}
	
	public virtual ItemRenderer currentItem {
		get{return _currentItem;}
	}
	
	/// <summary>
	/// Index as the scroller reports it. This can differ from currentItem until checkForItemChange
	/// runs again.
	/// </summary>
	public virtual int currentPosition {
		get{return scroller.CurrentItem;}
	}

	/// <summary>
	/// An out-of-range index gives null, which never replaces the cached card, so scrolling past
	/// either end keeps the last valid one. Listeners receive the previous card first, then the new
	/// one, before the cache is updated.
	/// </summary>
	public virtual void checkForItemChange(tk2dUIScrollableArea scroller){
		ItemRenderer prev = _currentItem;
		int currentIndex = scroller.CurrentItem;
		ItemRenderer current = currentIndex < itemRenderers.Count && currentIndex >= 0 ? itemRenderers[currentIndex] : null;
		
		if(prev != current && current != null){
			itemRendererChanged.dispatch(prev,current);
			_currentItem = current;
		}
	}
	
	// not animated
	public virtual void scrollToIndexInstantly(int position){
		scroller.ScrollInstantlyToItemAt(position);
	}

	/// <summary>
	/// Finishes when the scroller's animated scroll does, so callers can yield on it.
	/// </summary>
	public virtual IEnumerator scrollToIndex(int position){
		yield return scroller.StartCoroutine(scroller.ScrollToItemAt(position));
	}
	
	// animated
	public virtual void autoScrollToIndex(int position){
		scroller.StartCoroutine(scroller.ScrollToItemAt(position));
	}
	
	/// <summary>
	/// The first tile with a matching id wins; an unknown id does nothing.
	/// </summary>
	public virtual void autoScrollToTileId(string tileId){
		// loops through all tiles to find id
		int count = 0;
		for(;count < tileData.Length;count++)
			if(tileData[count].id == tileId)
				break;
		
		if(count < tileData.Length)	// id found
			autoScrollToIndex(count);
	}
	
	/// <summary>
	/// Clears the list without destroying the card objects and nulls the signals, so any later call
	/// that uses them throws.
	/// </summary>
	public virtual void dispose(){
		if(itemRenderers != null)
			itemRenderers.Clear ();
		
		tileData = null;
		itemRenderers = null;
		itemRendererAdded = null;
		itemRendererRemoved = null;
		itemRendererChanged = null;
	}
}
