using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match's entities: the objects under entityParent, each with the components that hold its
/// data. Systems and codecs find entities by name and enumerate them and their components here;
/// entities and components added later are seen at once.
/// </summary>
[Serializable]
public class Engine
{
	public virtual Transform entityParent { get; set; }

	/// <summary>
	/// The entities, in the order they were put under entityParent; none while it is unset.
	/// </summary>
	public virtual List<GameObject> getEntities()
	{
		List<GameObject> entities = new List<GameObject>();
		if (entityParent)
		{
			foreach (Transform child in entityParent)
			{
				if (child.gameObject) entities.Add(child.gameObject);
			}
		}
		return entities;
	}

	/// <summary>
	/// The first entity of that name, or null.
	/// </summary>
	public virtual GameObject getEntityByName(string name)
	{
		foreach (GameObject entity in getEntities())
		{
			if (entity.name == name) return entity;
		}
		return null;
	}

	/// <summary>
	/// Every T on the entities, entity by entity.
	/// </summary>
	public virtual List<T> getComponents<T>() where T : Component
	{
		List<T> found = new List<T>();
		foreach (GameObject entity in getEntities())
		{
			found.AddRange(entity.GetComponents<T>());
		}
		return found;
	}
}
