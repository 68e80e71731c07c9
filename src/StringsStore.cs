/*
 * Static string lookup backed by a cache: each constructor makes its store the one Get uses, and
 * subclasses supply text by overriding retrieve.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class StringsStore
{
	[System.NonSerialized]
	static StringsStore instance;

	protected Hashtable cache;
	
	public StringsStore()
	{
		cache = new Hashtable();

		instance = this;
	}
	
	public static string Get(string id)
	{
		if (null != instance) 
		{
			if (!instance.cache.ContainsKey(id))
			{
				// A miss calls retrieve once and caches the result, including an empty one.
				instance.cache[id] = instance.retrieve(id);
			}
	
			return (string)instance.cache[id];
		}
		else
		{
			// Before any store exists, every id yields an empty string.
			return string.Empty;
		}
	}

	virtual public string retrieve(string id) { return string.Empty; }

	public static void clearCache()
	{
		instance.cache.Clear();
	}
}
