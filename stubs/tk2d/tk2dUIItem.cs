// Stand-in for 2D Toolkit's tk2dUIItem: a touchable button. Nothing here reads touches; the host or a test
// presses it with simulateClick().
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;

    /// <summary>
    /// Presses and releases the item: OnDown, OnUp, then OnClick. A disabled item, one whose collider is
    /// disabled or one on an inactive object raises nothing.
    /// </summary>
    public void simulateClick()
    {
        Collider hitArea = GetComponent<Collider>();
        if (!enabled || !gameObject.activeInHierarchy || (hitArea != null && !hitArea.enabled)) return;
        OnDown?.Invoke();
        OnUp?.Invoke();
        OnClick?.Invoke();
    }
}
