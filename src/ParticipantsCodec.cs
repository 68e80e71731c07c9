/*
 * Stores which player holds each match role as player number 1 or 2, along with a 1/0 flag and the
 * service side. Decoding maps the numbers back onto the target's existing player1 and player2
 * references, so both players must already be set.
 */
using System;
using Boo.Lang;
using LitJson;

[System.Serializable]
public class ParticipantsCodec : IObjectCodec
{
	[DuckTyped()]
	public virtual object encode(object @object, CodecManager codecManager, JsonWriter jsonWriter) {
		var participants = @object as Participants;
		if (!participants) {
			
			codecManager.writeNull(jsonWriter);
			
		} else {
			
			jsonWriter.WriteObjectStart();
			jsonWriter.WriteKeyValue("type", @object.GetType().ToString());
			// Each role is stored as 1 when it is the same reference as player1 and as 2
			// otherwise. So a role held by player2 and a role left null both encode as 2, and both
			// decode to player2.
			jsonWriter.WriteKeyValue("server", participants.server == participants.player1 ? 1 : 2);
			jsonWriter.WriteKeyValue("receiver", participants.receiver == participants.player1 ? 1 : 2);
			jsonWriter.WriteKeyValue("lastHitBy", participants.lastHitBy == participants.player1 ? 1 : 2);
			jsonWriter.WriteKeyValue("toHit", participants.toHit == participants.player1 ? 1 : 2);
			jsonWriter.WriteKeyValue("playerOpponent05Score", participants.playerOpponent05Score ? 1 : 0);
			jsonWriter.WriteKeyValue("serviceside", participants.player1.state.serviceSide);
			
			jsonWriter.WriteObjectEnd();
			
		}
		
		return null;
	}
	
	public virtual void decodeIntoObject(object target, JsonData @object, CodecManager codecManager) {
		var participants = target as Participants;
		if (!participants) return;
		
		participants.server = @object["server"].GetInt() == 1 ? participants.player1 : participants.player2;
		participants.receiver = @object["receiver"].GetInt() == 1 ? participants.player1 : participants.player2;
		participants.lastHitBy = @object["lastHitBy"].GetInt() == 1 ? participants.player1 : participants.player2;
		participants.toHit = @object["toHit"].GetInt() == 1 ? participants.player1 : participants.player2;
		// Any stored value other than 1 decodes as false.
		participants.playerOpponent05Score = @object["playerOpponent05Score"].GetInt() == 1 ? true : false;
		try {
			// Both players get the single value read from player1 at encode time. Any exception
			// here is swallowed, and the roles already restored above are kept.
			participants.player1.state.serviceSide = participants.player2.state.serviceSide = @object["serviceside"].GetInt();
		} catch (Exception) {}
	}
	
	public virtual void decodeIntoProperty(object parent, string property, JsonData @object, CodecManager codecManager) {
		decodeIntoObject(parent.GetType().GetField(property).GetValue(parent), @object, codecManager);
	}
}
