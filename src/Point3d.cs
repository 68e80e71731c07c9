using System;

/// <summary>
/// A point in court units: x across the court, y along it (the user's side negative; for display
/// entities the display depth) and z the height.
/// </summary>
[Serializable]
public class Point3d
{
	public double x;
	public double y;
	public double z;

	public Point3d(double x, double y, double z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
