using System;

/// <summary>
/// One player taking part in a match: the player's config and Player component.
/// </summary>
[Serializable]
public class ParticipantNode
{
	public PlayerConfig config;
	public Player state;

	public ParticipantNode(PlayerConfig config, Player state)
	{
		this.config = config;
		this.state = state;
	}
}
