/*
 * Represents one slot in a tournament draw, with its seeded player, played and won flags and
 * score, and writes the slot as a JSON object.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class DrawNode
{
    public SeedConfig player;

    public TennisScore score;
    public bool played;
    public bool won;

    public DrawNode()
    {
        played = false;
        won = false;
        score = new TennisScore();
    }

    public DrawNode(SeedConfig player)
    {
        this.player = player;
        played = false;
        won = false;
        score = new TennisScore();
    }

    public static void toJson(DrawNode obj, LitJson.JsonWriter writer)
    {
        writer.WriteObjectStart();
        // An empty slot leaves out the player key. A filled slot writes only the player's id, not
        // its whole config.
        if (!RuntimeServices.EqualityOperator(obj.player, null))
            writer.WriteKeyValue("player", obj.player.playerId);
        writer.WriteKeyValue("played", obj.played);
        writer.WriteKeyValue("won", obj.won);
        writer.WritePropertyName("score");
        LitJson.JsonMapper.ToJson(obj.score, writer);
        writer.WriteObjectEnd();
    }
}
