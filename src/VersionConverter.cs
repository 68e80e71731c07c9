/*
 * Packs a dotted version string into one integer so versions can be compared.
 */
#pragma warning disable 1591
using Boo.Lang.Runtime;
using UnityEngine;
using System;

[Serializable]
public class VersionConverter : MonoBehaviour
{
	public VersionConverter() { }

	/// <summary>
	/// Uses the first three parts, giving the last two a two-digit slot each. For example, "1.2.3"
	/// with build 4 gives 1020304, and fewer than three parts gives 0.
	/// </summary>
	public virtual int versionAsInt(string version, int build)
	{
		string[] array = version.Split('.');
		if (array.Length >= 3)
		{
			return 1000000 * int.Parse(array[0]) + 10000 * int.Parse(array[1]) + 100 * int.Parse(array[2]) + build;
		}
		return 0;
	}

	public virtual int versionAsInt(string version)
	{
		int build = 0;
		string[] array = version.Split('.');
		if (array.Length < 3)
		{
			return 0;
		}
		return 1000000 * int.Parse(array[0]) + 10000 * int.Parse(array[1]) + 100 * int.Parse(array[2]) + build;
	}

	public virtual void Main() { }
}
