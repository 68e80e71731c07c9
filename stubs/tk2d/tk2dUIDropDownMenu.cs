// Stand-in for 2D Toolkit's tk2dUIDropDownMenu: a list of strings of which one is selected. The host or a
// test picks an entry by setting Index.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIDropDownMenu : MonoBehaviour
{
    int index;

    public List<string> ItemList = new List<string>();

    public event Action OnSelectedItemChange;

    public int Index
    {
        get { return index; }
        set
        {
            if (index == value) return;
            index = value;
            OnSelectedItemChange?.Invoke();
        }
    }

    /// <summary>
    /// The selected entry, or "" when Index lies outside the list.
    /// </summary>
    public string SelectedItem
    {
        get { return index >= 0 && index < ItemList.Count ? ItemList[index] : ""; }
    }
}
