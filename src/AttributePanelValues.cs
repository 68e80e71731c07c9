using System;

/// <summary>
/// One attribute bar of a player: the bar's range, the player's value and the value with the item
/// being looked at.
/// </summary>
[Serializable]
public class AttributePanelValues
{
	/// <summary>
	/// The panel lists the attributes in this order.
	/// </summary>
	public enum AttributeType
	{
		speed,
		serveSpeed,
		forhandSpeed,
		backhandSpeed,
		reactionTime,
		accuracy
	}

	public AttributeType attribute;
	public float min;
	public float max;
	public float actual;
	public float increased;

	public AttributePanelValues(AttributeType attribute, float min, float max, float actual, float increased)
	{
		this.attribute = attribute;
		this.min = min;
		this.max = max;
		this.actual = actual;
		this.increased = increased;
	}
}
