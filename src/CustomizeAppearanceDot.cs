/*
 * One node in the appearance ring: its next and prev links are set in the inspector and it holds a
 * data value. It finds its "Selected" child, which it toggles for highlighting, and its "Dot"
 * sprite, which it colours, on first use.
 */
using UnityEngine;

[System.Serializable]
public class CustomizeAppearanceDot : MonoBehaviour
{
	public CustomizeAppearanceDot next;
	public CustomizeAppearanceDot prev;
	public object data;
	
	private GameObject selectedGO;
	private tk2dSprite dotSprite;

	public virtual bool selected
	{
		get { 
			CustomizeAppearanceDot dot = this;
			 dot.setSelectedObject();
			// The lazy lookup lets the property work even before Awake has run.
			return selectedGO.active; 
		}
		set { 
			CustomizeAppearanceDot dot = this;
			 dot.setSelectedObject();
			selectedGO.SetActive(value);
		}
	}
	
	public virtual object color
	{
		set { 
			CustomizeAppearanceDot dot = this;
			 dot.setDotSprite();
			// The value must be a Color; any other type fails the cast.
			dotSprite.color = (Color)value;
		}
	}
	
	public CustomizeAppearanceDot()
	{
	}
	
	public virtual void Awake()
	{
		CustomizeAppearanceDot dot = this;
		// Missing links are only logged, and setup goes on.
		if((prev == null) || (next == null)) {
			Debug.LogError("next or prev of the customize control is not set");
		}
		 dot.setSelectedObject();
		 dot.setDotSprite();
	}
	
	private void setSelectedObject()
	{
		if(selectedGO == null) {
			selectedGO = ((Transform)gameObject.transform.FindChild("Selected")).gameObject;
		}
	}
	
	private void setDotSprite()
	{
		if(dotSprite == null) {
			dotSprite = ((Transform)gameObject.transform.FindChild("Dot")).GetComponent<tk2dSprite>();
		}
	}
}
