/*
 * Settings for one match: venue, both players and their racquets, set count, presentation text,
 * mode flags, cost, control method and gameplay tuning values. The constructor sets a few
 * defaults, and assign overwrites most fields from another config.
 */
using System;
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class MatchConfig
{
	public string id;
	public string gameMode;
	public int gameLevel;
	public VenueConfig venue;
	public PlayerConfig player;
	public Racquet playerRacquet;
	public PlayerConfig opponent;
	public Racquet opponentRacquet;

	public BallMachineConfig ballMachine;
	public int numberOfSets;
	public string title;
	public string description;
	public int celebrationLevel;
	public FinishBase finishComponent;
	public System.Type finishSystem;
	public PracticeComponent practiceComponent;
	public string practiceSystem;
	public PlacementTargetComponent placementTarget;
	public PostMatchScoreHandler postMatchScoreHandler;
	public bool pracometer;
	public bool isReplay;
	public bool isDaily;
	public bool isToken;
	public double initialVolume;
	public bool isChampionship;
	public string forfeitMessageId;
	public bool forfeitIncludesWarning;
	public string gameModeLogoName;
	public int matchCost;
	public int userControlMethod;
	
	public ForfeitDialogue forfeitDialogue;
	
	public GameType gameType;
	public int seasonId;

    /// <summary>
    /// Match-level tuning values with the same names as the per-player fields on PlayerConfig;
    /// assign copies them unchanged.
    /// </summary>
    public double runSpeed;
    public double serveSpeed;
    public double smashSpeed;
    public double forehandSpeed;
    public double backhandSpeed;
    public double followThroughTime;
    public double reactionTime;
    public double accuracy;
    public double netApproachProbability;

	public int totalRounds;

	/// <summary>
	/// Sets the defaults: Minimal celebration, full volume (1), keyboard control, season 1 and the
	/// scorecard forfeit message id. Other numbers start at zero and references at null.
	/// </summary>
	public MatchConfig()
	{
		celebrationLevel = CelebrationLevel.Minimal;
		initialVolume = 1;
		forfeitMessageId = "scorecardForfeitMessage";
		userControlMethod = UserControlOptions.keyboard;
		
		seasonId = 1;
	}

	/// <summary>
	/// This is a shallow copy: venue, players, racquets and postMatchScoreHandler become shared
	/// references, so a change made through either config shows in both. ballMachine,
	/// finishComponent, finishSystem, practiceComponent, practiceSystem, placementTarget,
	/// forfeitDialogue and seasonId are not copied and keep this object's current values.
	/// </summary>
	public virtual void assign(MatchConfig config)
	{	
		id = config.id;
		gameMode = config.gameMode;
		gameLevel = config.gameLevel;
		venue = config.venue;
		player = config.player;
		playerRacquet = config.playerRacquet;
		opponent = config.opponent;
		opponentRacquet = config.opponentRacquet;
		numberOfSets = config.numberOfSets;
		title = config.title;
		description = config.description;
		celebrationLevel = config.celebrationLevel;
		postMatchScoreHandler = config.postMatchScoreHandler;
		pracometer = config.pracometer;
		isReplay = config.isReplay;
		isDaily = config.isDaily;
		isToken = config.isToken;
		initialVolume = config.initialVolume;
		isChampionship = config.isChampionship;
		forfeitMessageId = config.forfeitMessageId;
		forfeitIncludesWarning = config.forfeitIncludesWarning;
		gameModeLogoName = config.gameModeLogoName;
		matchCost = config.matchCost;
		userControlMethod = config.userControlMethod;

		gameType = config.gameType;
		runSpeed = config.runSpeed;
		serveSpeed = config.serveSpeed;
		smashSpeed = config.smashSpeed;
		forehandSpeed = config.forehandSpeed;
		backhandSpeed = config.backhandSpeed;
		followThroughTime = config.followThroughTime;
		reactionTime = config.reactionTime;
		accuracy = config.accuracy;
		netApproachProbability = config.netApproachProbability;
		totalRounds = config.totalRounds;
	}
}
