/*
 * Saves and restores an overlay bitmap's visible state: its text and the name of the sprite it
 * shows. Decoding writes the text back and reselects the sprite by name through SetSprite on the
 * existing overlay.
 */
using System;
using Boo.Lang;
using UnityEngine;
using LitJson;

[System.Serializable]
public class OverlayBitmapCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		var overlayBitmap = @object as OverlayBitmap;
		// A null argument, or one of another type, fails the cast and is written as JSON null
		// instead of an object.
		if (overlayBitmap == null) {
			
			codecManager.writeNull(jsonWriter);
			
		} else {
			
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
			jsonWriter.WriteKeyValue("message", overlayBitmap.overlayText.Text);
			jsonWriter.WriteKeyValue("overlay", overlayBitmap.overlay.CurrentSprite.name);
			jsonWriter.WriteObjectEnd();
			
		}
		
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		var overlayBitmap = target as OverlayBitmap;
		if (overlayBitmap == null) return;
		
		overlayBitmap.overlayText.Text = @object["message"].GetString();
		overlayBitmap.overlay.SetSprite(@object["overlay"].GetString());
	}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
