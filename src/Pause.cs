using System;
using UnityEngine;

/// <summary>
/// Whether an entity is paused; pause and resume listen to the message bus.
/// </summary>
[Serializable]
public class Pause : MonoBehaviour
{
	public bool paused;

	public virtual void pause()
	{
		paused = true;
	}

	public virtual void resume()
	{
		paused = false;
	}
}
