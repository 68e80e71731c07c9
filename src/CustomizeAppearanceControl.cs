/*
 * Steps a selection around a ring of dots with next and previous buttons. The dots form a circular
 * linked list that starts at firstDot. setData and setColor walk the ring, assigning array entries
 * in order, and setSelection finds the dot holding a given value. Button clicks move the selection
 * and dispatch selectionChanged with the new dot's data.
 */
using UnityEngine;

[System.Serializable]
public class CustomizeAppearanceControl : MonoBehaviour
{
	public tk2dUIItem nextbutton;
	public tk2dUIItem prevButton;
	public Signal1 selectionChanged;
	public CustomizeAppearanceDot firstDot;
	private CustomizeAppearanceDot _selection;

	public CustomizeAppearanceControl()
	{
		selectionChanged = new Signal1(typeof(object)); 
	}
	
	public virtual void Awake()
	{
	}
	
	public virtual void OnEnable()
	{
		nextbutton.OnClick += nextButtonClicked;
		prevButton.OnClick += prevButtonClicked;
	}
	
	public virtual void OnDisable()
	{
		nextbutton.OnClick -= nextButtonClicked;
		prevButton.OnClick -= prevButtonClicked;
	}
	
	private CustomizeAppearanceDot selection
	{
		get { return _selection; }
		set { 
			// Null and the current dot are ignored; otherwise the old dot is unhighlighted and the
			// new one highlighted.
			if((_selection != value) && (value != null)) {
				if(_selection != null)
					_selection.selected = false;
				_selection = value;
				_selection.selected = true;
			}
		}
	}
	
	/// <summary>
	/// Sets the data.
	/// 
	/// Each dots should get a different data
	/// </summary>
	public virtual void setData(object[] data)
	{
		// The array needs at least one entry per dot, taken in ring order from firstDot; for a
		// ring of 3, data[0] to data[2] are used.
		int i = 0;
		firstDot.data = data[i++];
		for(CustomizeAppearanceDot it=firstDot.next; it != firstDot; it=it.next) {
			it.data = data[i++];
		}
	}
	
	/// <summary>
	/// Sets the color.
	/// 
	/// Each dot can be assigned a different color
	/// </summary>
	public virtual void setColor(Color[] color)
	{
		int i = 0;
		firstDot.color = color[i++];
		for(CustomizeAppearanceDot it=firstDot.next; it != firstDot; it=it.next) {
			it.color = color[i++];
		}
	}
	
	public virtual void setSelection(object data)
	{
		CustomizeAppearanceControl control = this;
		CustomizeAppearanceDot dot = firstDot;
		while(true) {
			// When no dot matches, the walk stops back at firstDot, so firstDot becomes selected;
			// each dot's data must be non-null.
			if(dot.data.Equals(data)) {
				break;
			}
			dot = dot.next;
			if(!(dot != firstDot)) {
				break;
			}
		}
		control.selection = dot;
	}
	
	private void nextButtonClicked()
	{
		CustomizeAppearanceControl control = this;
		// A selection must already exist, normally set by setSelection, before a button is
		// clicked.
		control.selection =  control.selection.next;
		selectionChanged.dispatch(control.selection.data);
	}
	
	private void prevButtonClicked()
	{
		CustomizeAppearanceControl control = this;
		control.selection =  control.selection.prev;
		selectionChanged.dispatch(control.selection.data);
	}
}
