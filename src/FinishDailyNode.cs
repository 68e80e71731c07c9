/*
 * Bundles a FinishDaily outcome with the participants, audio and match config it is given; the
 * constructor stores the four arguments unchanged in public fields.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class FinishDailyNode : FinishBaseNode
{
	public FinishDaily finish;
    public Participants participants;
    public Audio audio;
    public MatchConfig config;

	public FinishDailyNode(FinishDaily finish, Participants participants, Audio audio, MatchConfig config)
    {
        this.finish = finish;
        this.participants = participants;
        this.audio = audio;
        this.config = config;
    }
}
