using System;
using UnityEngine;

/// <summary>
/// Puts each entity's display where its Position says, for a camera behind the near baseline
/// looking down the court: across stays across, further up the court and higher both draw higher
/// (a metre up the court as half a metre up the screen), and the distance up the court is the depth.
/// Displays marked noUpdate (overlays placed once) are left alone.
/// </summary>
[Serializable]
public class RenderSystem : MonoBehaviour
{
	private Engine engine;

	public virtual void init(Engine engine)
	{
		this.engine = engine;
	}

	public virtual void LateUpdate()
	{
		if (engine == null) return;
		foreach (GameObject entity in engine.getEntities())
		{
			STDisplay display = entity.GetComponent<STDisplay>();
			Position position = entity.GetComponent<Position>();
			if (!display || !position || display.noUpdate || display.displayObject == null) continue;
			Point3d point = position.point;
			display.displayObject.transform.localPosition = new Vector3((float)point.x, (float)(point.y / 2 + point.z), (float)point.y);
		}
	}
}
