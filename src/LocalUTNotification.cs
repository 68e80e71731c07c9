[System.Serializable]
public enum LocalUTNotification
{// NOTE: IDS MUST BE UNIQUE
	/// <summary>
	/// Explicit ids keep scheduled notifications matched to their type.
	/// </summary>
	ActiveTournament = 1,
	FullEnergy = 2,
	GenericThreeTournaments = 3,  
	GenericFourTournaments = 4,
}
