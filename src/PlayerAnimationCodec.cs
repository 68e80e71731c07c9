/*
 * Captures a player animation's playback state (labels, time, frame counters and hit flag) as JSON
 * and restores it. After the fields are restored, decoding rebuilds the displayed clip from the
 * animations table so the view matches the restored currentLabel.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class PlayerAnimationCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, LitJson.JsonWriter jsonWriter) {
		var playerAnimation = @object as PlayerAnimation;
		if (!playerAnimation) {
			
			codecManager.writeNull(jsonWriter);
			
		} else {
			
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
			
			jsonWriter.WriteKeyValue("waitLabel", playerAnimation.waitLabel);
			jsonWriter.WriteKeyValue("label", playerAnimation.label);
			jsonWriter.WriteKeyValue("currentLabel", playerAnimation.currentLabel);
			jsonWriter.WriteKeyValue("animationTime", playerAnimation.animationTime);
			jsonWriter.WriteKeyValue("animationFrame", playerAnimation.animationFrame);
			jsonWriter.WriteKeyValue("totalFrames", playerAnimation.totalFrames);
			jsonWriter.WriteKeyValue("hitDispatched", playerAnimation.hitDispatched);
			
			jsonWriter.WriteObjectEnd();
			
		}
		
		return null;
	}
	
	public virtual void decodeIntoObject(object target, LitJson.JsonData @object, CodecManager codecManager) {
		var playerAnimation = target as PlayerAnimation;
		if (!playerAnimation) return;
		
		// The fields must be restored before the display rebuild, because the lookup below is
		// keyed on the freshly set currentLabel.
		playerAnimation.waitLabel = @object["waitLabel"].GetString();
		playerAnimation.label = @object["label"].GetString();
		playerAnimation.currentLabel = @object["currentLabel"].GetString();
		playerAnimation.animationTime = @object["animationTime"].GetDouble();
		playerAnimation.animationFrame = @object["animationFrame"].GetInt();
		playerAnimation.totalFrames = @object["totalFrames"].GetInt();
		playerAnimation.hitDispatched = @object["hitDispatched"].GetBoolean();
		
		// If animations is null or has no entry for currentLabel, currentAnimation and the display
		// keep their previous state.
		if (playerAnimation.animations != null && playerAnimation.animations.Contains(playerAnimation.currentLabel)) {
			playerAnimation.currentAnimation = (BitmapFrames)playerAnimation.animations[playerAnimation.currentLabel];
			
			// Without a container, only currentAnimation changes and nothing is put on the stage.
			if (playerAnimation.container != null) {
				// Clearing the stage first leaves the new clip as its only child.
				// getChildAt(numChildren - 1) then returns that clip, so displayObject2 ends up
				// pointing at it.
				playerAnimation.container.movieClip.stage.removeAllChildren();
				playerAnimation.currentAnimation.movieClip.gotoAndStop(-1);
				playerAnimation.container.movieClip.stage.addChild(playerAnimation.currentAnimation.movieClip);
				playerAnimation.container.displayObject2 = (pumpkin.display.MovieClip)playerAnimation.container.movieClip.stage.getChildAt(playerAnimation.container.movieClip.stage.numChildren - 1);
			}
		}
	}
	
	public virtual void decodeIntoProperty(object parent, string property, LitJson.JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
