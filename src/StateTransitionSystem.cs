using System;
using UnityEngine;

/// <summary>
/// Moves each player's animation on: a new label starts from its first frame (the label's
/// BitmapFrames, when the player has one), the running one advances at framesPerSecond, and once a
/// stroke has been followed through (PlayerConfig.followThroughTime) the waiting label takes over and the swing's hit is done with
/// (hitDispatched).
/// Paused players stand still.
/// </summary>
[Serializable]
public class StateTransitionSystem : MonoBehaviour
{
	public static readonly double framesPerSecond = 30;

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
			PlayerAnimation animation = entity.GetComponent<PlayerAnimation>();
			Pause pause = entity.GetComponent<Pause>();
			if (!animation || (pause && pause.paused)) continue;
			if (animation.label != animation.currentLabel)
			{
				animation.currentLabel = animation.label;
				animation.currentAnimation = animation.animations.Contains(animation.label) ? (BitmapFrames)animation.animations[animation.label] : null;
				animation.animationTime = 0;
			}
			else
			{
				animation.animationTime += Time.deltaTime;
			}
			animation.animationFrame = (int)(animation.animationTime * framesPerSecond);
			if (animation.totalFrames > 0) animation.animationFrame = Math.Min(animation.animationFrame, animation.totalFrames - 1);
			PlayerConfigComponent config = entity.GetComponent<PlayerConfigComponent>();
			double through = config ? config.playerConfig.followThroughTime : 0;
			if (!string.IsNullOrEmpty(animation.waitLabel) && animation.animationTime >= through)
			{
				animation.label = animation.waitLabel;
				animation.waitLabel = string.Empty;
				animation.hitDispatched = false;
			}
		}
	}
}
