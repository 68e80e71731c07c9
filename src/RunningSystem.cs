using System;
using UnityEngine;

/// <summary>
/// Runs each player at its run speed (metres a second) towards the run target its HitAiSystem or
/// HitUserSystem sets, keeping it inside Player.bounds. A player stays put while paused and while
/// following through a stroke (PlayerConfig.followThroughTime).
/// </summary>
[Serializable]
public class RunningSystem : MonoBehaviour
{
	private Engine engine;

	public virtual void init(Engine engine)
	{
		this.engine = engine;
	}

	public virtual void Update()
	{
		if (engine == null) return;
		foreach (GameObject entity in engine.getEntities())
		{
			Player player = entity.GetComponent<Player>();
			PlayerConfigComponent config = entity.GetComponent<PlayerConfigComponent>();
			Pause pause = entity.GetComponent<Pause>();
			if (!player || !config || (pause && pause.paused)) continue;
			HitAiSystem ai = entity.GetComponent<HitAiSystem>();
			HitUserSystem user = entity.GetComponent<HitUserSystem>();
			Point3d target = ai ? ai.runTarget : user ? user.runTarget : null;
			PlayerAnimation animation = entity.GetComponent<PlayerAnimation>();
			if (target == null || (HitSystem.isStroke(animation.currentLabel) && animation.animationTime < config.playerConfig.followThroughTime)) continue;
			Position position = entity.GetComponent<Position>();
			double dx = target.x - position.point.x;
			double dy = target.y - position.point.y;
			double distance = Math.Sqrt(dx * dx + dy * dy);
			double step = Math.Min(1, config.playerConfig.runSpeed * Time.deltaTime / Math.Max(distance, 1e-9));
			Rect bounds = player.bounds;
			position.point = new Point3d(Math.Max(bounds.x, Math.Min(bounds.x + bounds.width, position.point.x + dx * step)),
				Math.Max(bounds.y, Math.Min(bounds.y + bounds.height, position.point.y + dy * step)), 0);
		}
	}
}
