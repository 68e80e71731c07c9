/*
 * Snapshots the on-screen scoreboard into JSON: the drawer state, and each player's name, points,
 * games and sets label text plus the server marker. It writes these back onto an existing
 * Scoreboard. Scores are kept as the displayed strings, not as numbers, so a restore shows exactly
 * what was on screen.
 */
using System;
using Boo.Lang;

[System.Serializable]
public class ScoreboardCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, LitJson.JsonWriter jsonWriter) {
		var scoreboard = @object as Scoreboard;
		if (!scoreboard) {
			// The early return makes a missing scoreboard produce only JSON null, with no object
			// started.
			codecManager.writeNull(jsonWriter);
			return null;
		}
			
		jsonWriter.WriteObjectStart();
		jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
		
		jsonWriter.WriteKeyValue("hideDrawer", scoreboard.hideDrawer);
		jsonWriter.WriteKeyValue("drawerCountdown", scoreboard.drawerCountdown);
		jsonWriter.WriteKeyValue("shownServeSpeed", scoreboard.shownServeSpeed);
		jsonWriter.WriteKeyValue("checkForBreak", scoreboard.checkForBreak);
		
		jsonWriter.WriteKeyValue("name1", scoreboard.name1.text);
		jsonWriter.WriteKeyValue("points1", scoreboard.points1.text);
		jsonWriter.WriteKeyValue("games1", scoreboard.games1.text);
		jsonWriter.WriteKeyValue("sets1", scoreboard.sets1.text);
		// Each server marker is saved as its component's enabled state, so the side showing the
		// serve indicator survives a reload.
		jsonWriter.WriteKeyValue("server1", scoreboard.server1.enabled);
		
		jsonWriter.WriteKeyValue("name2", scoreboard.name2.text);
		jsonWriter.WriteKeyValue("points2", scoreboard.points2.text);
		jsonWriter.WriteKeyValue("games2", scoreboard.games2.text);
		jsonWriter.WriteKeyValue("sets2", scoreboard.sets2.text);
		jsonWriter.WriteKeyValue("server2", scoreboard.server2.enabled);
		
		jsonWriter.WriteKeyValue("speed", scoreboard.drawerText.text);
		
		jsonWriter.WriteObjectEnd();
		
		return null;
	}
	
	public virtual void decodeIntoObject(object target, LitJson.JsonData @object, CodecManager codecManager) {
		var scoreboard = target as Scoreboard;
		if (!scoreboard) return;
		
		// Decoding reads the keys back in the same order. Each lookup expects its key to be
		// present with the type it was written as, for example drawerCountdown as a number.
		scoreboard.hideDrawer = @object["hideDrawer"].GetBoolean();
		scoreboard.drawerCountdown = @object["drawerCountdown"].GetDouble();
		scoreboard.shownServeSpeed = @object["shownServeSpeed"].GetBoolean();
		scoreboard.checkForBreak = @object["checkForBreak"].GetBoolean();
		
		scoreboard.name1.text = @object["name1"].GetString();
		scoreboard.points1.text = @object["points1"].GetString();
		scoreboard.games1.text = @object["games1"].GetString();
		scoreboard.sets1.text = @object["sets1"].GetString();
		scoreboard.server1.enabled = @object["server1"].GetBoolean();
		
		scoreboard.name2.text = @object["name2"].GetString();
		scoreboard.points2.text = @object["points2"].GetString();
		scoreboard.games2.text = @object["games2"].GetString();
		scoreboard.sets2.text = @object["sets2"].GetString();
		scoreboard.server2.enabled = @object["server2"].GetBoolean();
	}
	
	public virtual void decodeIntoProperty(object parent, string property, LitJson.JsonData @object, CodecManager codecManager) {
		// Finds the named public field on parent by reflection and decodes into the object it
		// already holds. The field is never reassigned, so a null value there is simply skipped.
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
