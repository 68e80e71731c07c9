using System;
using UnityEngine;

/// <summary>
/// Who plays the match and who has which part in the current point. player1 is the user's player;
/// server, receiver, lastHitBy and toHit each hold player1 or player2.
/// </summary>
[Serializable]
public class Participants : MonoBehaviour
{
	public ParticipantNode player1;
	public ParticipantNode player2;
	public ParticipantNode server;
	public ParticipantNode receiver;
	public ParticipantNode lastHitBy;
	public ParticipantNode toHit;
	public bool playerOpponent05Score;
}
