/*
 * Converts an Audio component's two volume values to and from a JSON object. Encoding writes a
 * type tag and both volumes. Decoding overwrites those volumes on an existing Audio and never
 * builds a new one.
 */
using System;
using Boo.Lang;
using UnityEngine;
using LitJson;

[System.Serializable]
public class AudioComponentCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		var audioObject = @object as Audio;
		// A null argument, or one of another type, fails the as cast and is written as JSON null
		// instead of an object.
		if (!audioObject) {
			
			codecManager.writeNull(jsonWriter);
			
		} else {
			
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
			jsonWriter.WriteKeyValue("volume", audioObject.volume);
			jsonWriter.WriteKeyValue("currentVolume", audioObject.currentVolume);
			jsonWriter.WriteObjectEnd();
			
		}
		
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		var audioObject = target as Audio;
		if (!audioObject) return;
		
		audioObject.volume = @object["volume"].GetDouble();
		audioObject.currentVolume = @object["currentVolume"].GetDouble();
	}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
