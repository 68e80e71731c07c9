using System;

/// <summary>
/// The targets of a placement drill, taken in turn; currentTarget indexes targets and reset goes back
/// to the first. No targets means a drill that counts timing only.
/// </summary>
[Serializable]
public class PlacementTargetComponent
{
	public PlacementTarget[] targets;
	public int currentTarget;

	public PlacementTargetComponent(PlacementTarget[] targets)
	{
		this.targets = targets;
	}

	public virtual void reset()
	{
		currentTarget = 0;
	}
}
