/// <summary>
/// Identifiers for coach messages sent to the player; numbering starts at 1, so the default value 0
/// matches no member.
/// </summary>
[System.Serializable]
public enum CoachMessages
{
	/// <summary>
	/// Later members count up from this 1, e.g. EnergyDrinksAvailable is 17, so inserting or
	/// reordering members changes stored values.
	/// </summary>
	WelcomeMessageNewUser=1,
	EndInitialTrainingNewUser,
	WelcomeMessageExistingUser,
	RankingIncrease,
	RankingDecrease,
	TrainingLevelAvailable,
	DailyChallengeAvailable,
	AccessTour45,
	AccessTour32,
	LossAccessTour45,
	LossAccessTour32,
	NewCoachAvailableSemipro,
	NewCoachAvailablePro,
	NewCoachAvailableExpert,
	RewardedVideoAvailable,
	RewardedVideoWatched,
	EnergyDrinksAvailable,
	AchievedTopRank,
	RacquetRacquetUpsell,
	RacquetShoesUpsell,
	NewSeasonMessage,
	UserReset,
	UserLogin,
	FreeEnergyDrink,
}
