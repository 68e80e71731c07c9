// Stand-in for 2D Toolkit's tk2dUIScrollableArea, in the project's modified form that also scrolls item by
// item (ItemLength, CurrentItem, oLength, ScrollToItemAt...). Nothing reads touches: the host or a test
// scrolls by setting Value (with isSwipeScrollingInProgress set for a swipe) or through the Scroll* calls.
// The content moves along the axis by the scrolled offset and the current item follows from that offset.
using System;
using System.Collections;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes { XAxis, YAxis }

    const float itemScrollTime = 0.3f;

    float offset;

    public GameObject contentContainer;

    public Axes scrollAxes = Axes.YAxis;

    public bool isSwipeScrollingInProgress;

    public event Action<tk2dUIScrollableArea> OnScroll;

    public float ContentLength { get; set; }

    public float VisibleAreaLength { get; set; }

    public float ItemLength { get; set; }

    /// <summary>
    /// The item at the scrolled offset (offset over ItemLength, rounded); scrolling sets it, and so may
    /// the caller.
    /// </summary>
    public int CurrentItem { get; set; }

    /// <summary>
    /// The number of items in the list; when set, it and ItemLength give the scrolled length in place of
    /// ContentLength, for lists that build fewer tiles than they hold.
    /// </summary>
    public int oLength { get; set; }

    public bool isXAxis
    {
        get { return scrollAxes == Axes.XAxis; }
    }

    /// <summary>
    /// How far the content is scrolled, from 0 (start) to 1 (end).
    /// </summary>
    public float Value
    {
        get { return scrollRange > 0 ? offset / scrollRange : 0; }
        set { scrollTo(Mathf.Clamp01(value) * scrollRange, scrollAxes); }
    }

    float scrollRange
    {
        get { return Mathf.Max(0, (oLength > 0 ? oLength * ItemLength : ContentLength) - VisibleAreaLength); }
    }

    public void Awake()
    {
        if (contentContainer != null) return;
        contentContainer = new GameObject("content");
        contentContainer.transform.parent = transform;
    }

    public void ScrollInstantlyToItemAt(int index)
    {
        scrollTo(index * ItemLength, scrollAxes);
    }

    public IEnumerator ScrollToItemAt(int index)
    {
        return scrollOver(index * ItemLength, scrollAxes, itemScrollTime);
    }

    public void AutoScrollToPosition(float position, Axes axis, float duration)
    {
        StartCoroutine(scrollOver(position, axis, duration));
    }

    /// <summary>
    /// The length of the content's colliders along the scroll axis.
    /// </summary>
    public float MeasureContentLength()
    {
        float min = 0, max = 0;
        foreach (BoxCollider box in contentContainer.GetComponentsInChildren<BoxCollider>())
        {
            Vector3 centre = box.transform.position - contentContainer.transform.position + box.center;
            float middle = isXAxis ? centre.x : centre.y;
            float half = (isXAxis ? box.size.x : box.size.y) / 2;
            min = Mathf.Min(min, middle - half);
            max = Mathf.Max(max, middle + half);
        }
        return max - min;
    }

    IEnumerator scrollOver(float target, Axes axis, float duration)
    {
        float start = offset;
        for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime)
        {
            scrollTo(Mathf.Lerp(start, target, elapsed / duration), axis);
            yield return null;
        }
        scrollTo(target, axis);
    }

    void scrollTo(float position, Axes axis)
    {
        offset = Mathf.Clamp(position, 0, scrollRange);
        Vector3 contentPosition = contentContainer.transform.localPosition;
        if (axis == Axes.XAxis) contentPosition.x = -offset;
        else contentPosition.y = offset;
        contentContainer.transform.localPosition = contentPosition;
        CurrentItem = ItemLength > 0 ? Mathf.RoundToInt(offset / ItemLength) : 0;
        OnScroll?.Invoke(this);
    }
}
