/*
 * Pairs a FinishTour outcome with participants, audio and match config; the constructor copies its
 * four arguments into the public fields of the same names.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class FinishTourNode : FinishBaseNode
{
	public FinishTour finish;
    public Participants participants;
    public Audio audio;
    public MatchConfig config;

    public FinishTourNode(FinishTour finish, Participants participants, Audio audio, MatchConfig config)
    {
        this.finish = finish;
        this.participants = participants;
        this.audio = audio;
        this.config = config;
    }
}
