/*
 * Records which of a court blur's two overlay renderers is the primary one, by GameObject name,
 * along with its blurred flag. On decode, the primary overlay is restored by swapping the two
 * renderer fields when needed, and then blurred is set.
 */
using System;
using Boo.Lang;
using UnityEngine;
using LitJson;

[System.Serializable]
public class CourtBlurCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		var courtBlur = @object as CourtBlur;
		if (!courtBlur) {
			
			codecManager.writeNull(jsonWriter);
			
		} else {
			
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
			jsonWriter.WriteKeyValue("overlay", courtBlur.overlay.gameObject.name);
			jsonWriter.WriteKeyValue("overlay2", courtBlur.overlay2.gameObject.name);
			jsonWriter.WriteKeyValue("blurred", courtBlur.blurred);
			jsonWriter.WriteObjectEnd();
			
		}
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		var courtBlur = target as CourtBlur;
		if (!courtBlur) return;
		
		// If the saved name matches the current primary, nothing is swapped and the active states
		// are left alone. Otherwise the two fields are exchanged, the new primary's GameObject is
		// activated and the other is deactivated.
		if (courtBlur.overlay.gameObject.name != @object["overlay"].GetString()) {
			var tempRenderer = courtBlur.overlay;
			courtBlur.overlay = courtBlur.overlay2;
			courtBlur.overlay2 = tempRenderer;
			
			courtBlur.overlay.gameObject.SetActive(true);
			courtBlur.overlay2.gameObject.SetActive(false);
		}
		
		courtBlur.blurred = @object["blurred"].GetBoolean();
	}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
