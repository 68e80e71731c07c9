/*
 * Shows a long TileData list in a tk2dUIScrollableArea while creating only a window of
 * ItemRenderer objects, pageSize plus two, and reusing them as the user swipes. setData must come
 * first: it resets the indices, hooks replaceForItemChange and checkForItemChange to OnScroll, and
 * builds the window through redrawList and addItem. On each scroll, replaceForItemChange moves the
 * oldest or newest renderer to the slot that has come into range and gives it the matching tile.
 * It uses replaceItemAt as a ring index over itemRenderers and originalIndex as the next tile to
 * load. With pageSize 0 every tile gets its own renderer and none is recycled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class OptimizedScroller
{
	private TileData[] tileData;

	public List<ItemRenderer> itemRenderers;

	public Signal1 itemRendererAdded = new Signal1(typeof(ItemRenderer));

	public Signal1 itemRendererRemoved = new Signal1(typeof(ItemRenderer));

	public Signal2 itemRendererChanged = new Signal2(typeof(ItemRenderer), typeof(ItemRenderer));

	private int pageSize;

	private tk2dUIScrollableArea scroller;

	private ItemRenderer _currentItem;

	/// <summary>
	/// Ring index into itemRenderers of the renderer to recycle next when scrolling forward;
	/// scrolling backward steps it back first.
	/// </summary>
	private int replaceItemAt;

	private GameObject content;

	private tk2dUIItem uiItem;

	public bool zeroZOrder;

	/// <summary>
	/// CurrentItem as seen on the previous scroll; the gap to the new value sets how many renderers
	/// move.
	/// </summary>
	private int currIndex;

	/// <summary>
	/// Index of the next tile past the loaded window; after redrawList it equals the number of
	/// renderers.
	/// </summary>
	private int originalIndex;

	private Vector3 originalContentPosition = Vector3.zero;

	public bool updatedLength;

	private int outOfView;

	/// <summary>
	/// Number of renderers built beyond pageSize.
	/// </summary>
	private int EXTRA_ENTRIES = 2;

	private int maxY;

	/// <summary>
	/// Leaves pageSize at 0, so every tile gets a renderer, and keeps the component's scroll axis.
	/// originalContentPosition stays zero, and setData writes that back as the content's world
	/// position.
	/// </summary>
	public OptimizedScroller(GameObject scrollerObject)
	{
		this.scroller = scrollerObject.GetComponent<tk2dUIScrollableArea>();
		this.scroller.enabled = false;
		this.content = this.scroller.contentContainer;
		this.uiItem = scrollerObject.GetComponent<tk2dUIItem>();
		this.itemRenderers = new List<ItemRenderer>();
		this.zeroZOrder = false;
	}

	public OptimizedScroller(GameObject scrollerObject, bool zOrder, int pageSize, bool isYAxis)
	{
		// The scroller stays disabled until setData; the content's world position is stored so
		// setData can restore it for each new list.
		this.scroller = scrollerObject.GetComponent<tk2dUIScrollableArea>();
		this.scroller.scrollAxes = ((!isYAxis) ? tk2dUIScrollableArea.Axes.XAxis : tk2dUIScrollableArea.Axes.YAxis);
		this.scroller.enabled = false;
		this.content = this.scroller.contentContainer;
		this.uiItem = scrollerObject.GetComponent<tk2dUIItem>();
		this.pageSize = pageSize;
		this.itemRenderers = new List<ItemRenderer>();
		this.currIndex = 0;
		this.originalIndex = pageSize;
		this.zeroZOrder = zOrder;
		this.replaceItemAt = 0;
		this.originalContentPosition = new Vector3(this.scroller.contentContainer.transform.position.x, this.scroller.contentContainer.transform.position.y, this.scroller.contentContainer.transform.position.z);
	}

	public virtual void setData(TileData[] data)
	{
		// Empty data returns before anything is touched, so the old list and handlers stay in
		// place.
		if (data.Length == 0)
		{
			return;
		}
		// Removing first keeps repeated setData calls from adding the handlers twice; removing a
		// handler that was never added does nothing.
		this.scroller.OnScroll -= new Action<tk2dUIScrollableArea>(this.replaceForItemChange);
		this.scroller.OnScroll -= new Action<tk2dUIScrollableArea>(this.checkForItemChange);
		this.scroller.enabled = false;
		this.scroller.ScrollInstantlyToItemAt(0);
		this.currIndex = 0;
		this.scroller.CurrentItem = 0;
		this.replaceItemAt = 0;
		this.outOfView = 0;
		this.maxY = 0;
		this.tileData = data;
		this.scroller.OnScroll += new Action<tk2dUIScrollableArea>(this.replaceForItemChange);
		this.scroller.OnScroll += new Action<tk2dUIScrollableArea>(this.checkForItemChange);
		this.scroller.enabled = true;
		this.scroller.contentContainer.transform.position = this.originalContentPosition;
		this.scroller.oLength = this.tileData.Length;
		this.scroller.ContentLength = this.redrawList();
		// ItemLength is the mean length of the built window: 7 renderers totalling 14 give 2.
		this.scroller.ItemLength = this.scroller.ContentLength / (float)this.scroller.contentContainer.transform.childCount;
		BoxCollider component = this.scroller.contentContainer.GetComponent<BoxCollider>();
		// The visible length comes from the content's BoxCollider along the scroll axis, or is one
		// item's length when there is no collider.
		if (component != null)
		{
			if (this.scroller.isXAxis)
			{
				this.scroller.VisibleAreaLength = component.size.x;
			}
			else
			{
				this.scroller.VisibleAreaLength = component.size.y;
			}
		}
		else
		{
			this.scroller.VisibleAreaLength = this.scroller.ItemLength;
		}
	}

	public virtual TileData[] getData()
	{
		return this.tileData;
	}

	public virtual float redrawList()
	{
		this.removeList();
		// pageSize 5 with 20 tiles builds min(20, 7) = 7 renderers and sets originalIndex to 7;
		// pageSize 0 builds all 20.
		int count = ((this.pageSize != 0) ? Mathf.Min(this.tileData.Length, this.pageSize + this.EXTRA_ENTRIES) : this.tileData.Length);
		this.originalIndex = count;
		float totalLength = 0f;
		for (int i = 0; i < count; i++)
		{
			TileData data = this.tileData[i];
			totalLength += this.addItem(data);
		}
		this._currentItem = ((this.itemRenderers.Count <= 0) ? null : this.itemRenderers[0]);
		return totalLength;
	}

	public virtual void removeList()
	{
		IEnumerator enumerator = RuntimeServices.GetEnumerator(this.itemRenderers);
		while (enumerator.MoveNext())
		{
			ItemRenderer itemRenderer;
			itemRenderer = (ItemRenderer)RuntimeServices.Coerce(enumerator.Current, typeof(ItemRenderer));
			// Detaching first removes the child from content at once, because Destroy only takes
			// effect later, so setData's childCount sees only the new renderers.
			itemRenderer.gameObject.transform.parent = null;
			UnityEngine.Object.DestroyObject(itemRenderer.gameObject);
		}
		this.itemRenderers.Clear();
	}

	public virtual float addItem(TileData data)
	{
		ItemRenderer itemRenderer = ItemRenderer.create(data);
		GameObject gameObject = itemRenderer.gameObject;
		gameObject.transform.parent = this.content.transform;
		if (this.scroller.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
		{
			// The slot is the current Count times this renderer's length, growing downward on Y
			// and rightward on X: the third renderer, with length 1.5, lands at y -3. z is -9
			// unless zeroZOrder is set.
			gameObject.transform.localPosition = new Vector3(0f, (float)this.itemRenderers.Count * (0f - itemRenderer.length), (!this.zeroZOrder) ? (-9) : 0);
		}
		else
		{
			gameObject.transform.localPosition = new Vector3((float)this.itemRenderers.Count * itemRenderer.length, 0f, (!this.zeroZOrder) ? (-9) : 0);
		}
		itemRenderer.setData(data);
		this.itemRenderers.Add(itemRenderer);
		this.itemRendererAdded.dispatch(itemRenderer);
		return itemRenderer.length;
	}

	public virtual ItemRenderer currentItem
	{
		get
		{
			int currentItem = scroller.CurrentItem;
			// Index into itemRenderers, not into tileData; an index outside the list gives null.
			return (currentItem >= itemRenderers.Count || currentItem < 0) ? null : itemRenderers[currentItem];
		}
	}

	public virtual void checkForItemChange(tk2dUIScrollableArea scroller)
	{
		ItemRenderer previousItem = this._currentItem;
		ItemRenderer newItem = this.currentItem;
		// previousItem may be null on the first change; a null new item never fires the signal.
		if (previousItem != newItem && newItem != null)
		{
			this.itemRendererChanged.dispatch(previousItem, newItem);
			this._currentItem = this.currentItem;
		}
	}

	/// <summary>
	/// Only swipes recycle tiles. Programmatic scrolls skip this unless isSwipeScrollingInProgress
	/// is set first, as scrollToPosition and scrollToIndexInstantly do.
	/// </summary>
	public virtual void replaceForItemChange(tk2dUIScrollableArea scroller)
	{
		if (!scroller.isSwipeScrollingInProgress)
		{
			return;
		}
		int currentItem = scroller.CurrentItem;
		int index = 0;
		GameObject gameObject = null;
		int visibleCount = ((this.pageSize != 0) ? Mathf.Min(this.tileData.Length, this.pageSize + this.EXTRA_ENTRIES) : this.tileData.Length);
		// Scrolling forward moves one renderer per item passed. Example with pageSize 10 and 30
		// tiles: there are 12 renderers and originalIndex is 12. Going from item 5 to 7 moves
		// renderers 0 and 1 to slots 12 and 13 with tiles 12 and 13, leaving originalIndex 14 and
		// replaceItemAt 2.
		if (this.currIndex < currentItem && currentItem > 0)
		{
			for (int i = this.currIndex; i < currentItem; i++)
			{
				// Skips the step when no tiles are left or when currentItem is still at most
				// pageSize minus 5.
				if (this.originalIndex >= this.tileData.Length || currentItem <= this.pageSize - 5)
				{
					continue;
				}
				index = this.replaceItemAt;
				gameObject = this.itemRenderers[index].gameObject;
				if (scroller.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
				{
					gameObject.transform.localPosition = new Vector3(0f, (float)this.originalIndex * (0f - this.itemRenderers[index].length), (!this.zeroZOrder) ? (-9) : 0);
				}
				else
				{
					gameObject.transform.localPosition = new Vector3((float)this.originalIndex * this.itemRenderers[index].length, 0f, (!this.zeroZOrder) ? (-9) : 0);
				}
				this.itemRenderers[index].setData(this.tileData[this.originalIndex++]);
				this.replaceItemAt++;
				if (this.replaceItemAt >= this.itemRenderers.Count)
				{
					this.replaceItemAt = 0;
				}
			}
		}
		else
		{
			// This branch handles backward movement, and also no movement. previousIndex is the
			// slot just before the first loaded one. In the example, originalIndex 14 means tiles
			// 2..13 are loaded and previousIndex is 14 - 10 - 3 = 1, so the renderer before
			// replaceItemAt moves there. originalIndex never drops below visibleCount.
			for (int i = this.currIndex; i > currentItem; i--)
			{
				int previousIndex = this.originalIndex - this.pageSize - 3;
				if (previousIndex >= 0 && this.originalIndex > visibleCount && currentItem < this.tileData.Length - this.pageSize)
				{
					this.replaceItemAt--;
					if (this.replaceItemAt < 0)
					{
						this.replaceItemAt = this.itemRenderers.Count - 1;
					}
					index = this.replaceItemAt;
					gameObject = this.itemRenderers[index].gameObject;
					if (scroller.scrollAxes == tk2dUIScrollableArea.Axes.YAxis)
					{
						gameObject.transform.localPosition = new Vector3(0f, (float)previousIndex * (0f - this.itemRenderers[index].length), (!this.zeroZOrder) ? (-9) : 0);
					}
					else
					{
						gameObject.transform.localPosition = new Vector3((float)previousIndex * this.itemRenderers[index].length, 0f, (!this.zeroZOrder) ? (-9) : 0);
					}
					this.itemRenderers[index].setData(this.tileData[previousIndex]);
					this.originalIndex--;
					if (this.originalIndex < visibleCount)
					{
						this.originalIndex = visibleCount;
					}
				}
			}
		}
		// Updated even when nothing moved, so the next call measures from here.
		this.currIndex = currentItem;
	}

	public virtual void scrollToIndexInstantly(int position)
	{
		// Setting the flag makes any OnScroll raised during the jump run the recycling in
		// replaceForItemChange.
		this.scroller.isSwipeScrollingInProgress = true;
		this.scroller.ScrollInstantlyToItemAt(position);
		this.scroller.isSwipeScrollingInProgress = false;
	}

	/// <summary>
	/// As an iterator this does nothing until a MonoBehaviour runs it as a coroutine. After the 0.5
	/// s Y-axis scroll it sets CurrentItem to 2, runs both handlers once with the flag set, then
	/// restores CurrentItem to 0.
	/// </summary>
	public virtual IEnumerator scrollToPosition(int position)
	{
		float duration = 0.5f;
		this.scroller.AutoScrollToPosition(position, tk2dUIScrollableArea.Axes.YAxis, duration);
		yield return new WaitForSeconds(duration);
		this.scroller.isSwipeScrollingInProgress = true;
		this.scroller.CurrentItem = 2;
		this.replaceForItemChange(this.scroller);
		this.checkForItemChange(this.scroller);
		this.scroller.isSwipeScrollingInProgress = false;
		this.scroller.CurrentItem = 0;
	}

	/// <summary>
	/// Drops references only: unlike removeList, it does not destroy the renderer GameObjects.
	/// </summary>
	public virtual void dispose()
	{
		if (this.itemRenderers != null)
		{
			this.itemRenderers.Clear();
		}
		this.tileData = null;
		this.itemRenderers = null;
		this.itemRendererAdded = null;
		this.itemRendererRemoved = null;
		this.itemRendererChanged = null;
	}
}
