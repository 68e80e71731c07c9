using System;

/// <summary>
/// A direction or velocity in court units, on the same axes as Point3d.
/// </summary>
[Serializable]
public class Vector3d
{
	public double x;
	public double y;
	public double z;

	public Vector3d(double x, double y, double z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
