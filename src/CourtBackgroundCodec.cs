/*
 * Saves and restores which texture a court background shows, using the texture's name. Decoding
 * never loads a texture: it only switches the existing material's mainTexture between the
 * component's data1 and data2 fields.
 */
using System;
using Boo.Lang;
using UnityEngine;
using LitJson;

[System.Serializable]
public class CourtBackgroundCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		var courtBackground = @object as CourtBackground;
		if (!courtBackground) {
			
			codecManager.writeNull(jsonWriter);
			
		} else {
			
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
			jsonWriter.WriteKeyValue("image", courtBackground.image.material.mainTexture.name);
			jsonWriter.WriteObjectEnd();
			
		}
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		var courtBackground = target as CourtBackground;
		if (!courtBackground) return;
		
		// Only data1 is matched by name, and any other stored name selects data2. Example: with
		// data1 named "clay", a stored "clay" restores data1 and "grass" restores data2.
		courtBackground.image.material.mainTexture = @object["image"].GetString() == courtBackground.data1.name ? courtBackground.data1 : courtBackground.data2;
	}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
