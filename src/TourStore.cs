/**
 * @class TourStore
 * @brief keeps the tours of the player's tour (mensTour.json / womensTour.json) and the draws of
 * the tournaments in play.
 * The tours file is downloaded by TourService, held in memory and scanned to locate tours. It
 * holds {tours:[Tour json...], players:[PlayerConfig json...]}: every tour of a tour is played by
 * the same 63 computer players, seeded by the standings with the player among them.
 * Draws (TourDrawStatus) are kept in progress.db, so a tournament goes on after a restart.
 **/

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using SimpleJSON;
using UnityEngine;

[Serializable]
public class TourStore
{
	//
	// toursDownloadCompleted(List<Tour>)
	// dispatched when the tours were downloaded.
	public Signal1 toursDownloadCompleted = new Signal1(typeof(List<Tour>));

	//
	// toursNotChanged()
	// dispatched when the tours were unchanged.
	public Signal0 toursNotChanged = new Signal0();

	//
	// toursDownloadFailed()
	// dispatched when the download failed.
	public Signal0 toursDownloadFailed = new Signal0();

	[NonSerialized]
	public static string createScriptDrawStatus = "CREATE TABLE IF NOT EXISTS drawStatus ( matchId TEXT, gender TEXT, playerId TEXT, data TEXT, PRIMARY KEY ( matchId, gender ) )";

	/// <summary>
	/// Seconds in one day, compared against Unix-second timestamps.
	/// </summary>
	int toursDbUpdatePeriod = 1 * 24 * 60 * 60;
	bool toursDownloading = false;

	AccountStore accountStore;
	EventsStore eventsStore;
	TourService tourService;
	StoreManager storeManager;
	List<Tour> tourCache;
	List<PlayerConfig> playersCache;
	/// <summary>
	/// Each computer player's file entry by the seed it has in the file; the player seeded there
	/// now plays with those stats (updateOpponentCharacteristicsBySeed).
	/// </summary>
	Dictionary<int, JSONClass> playerJsonBySeed;
	string databasePath;
	SQLConnection _connection;

	public TourStore(AccountStore accountStore, EventsStore eventsStore, StoreManager storeManager)
	{
		init(accountStore, eventsStore, storeManager);
	}

	/// <summary>
	/// The id of a computer player of the tour, e.g. "M_RAFA" (EventsStore finds a tour's players by
	/// the "M_"/"F_" part). The tours file gives each player the same id as uniqueName.
	/// </summary>
	public static string getPlayerId(bool female, string shortName)
	{
		return (female ? "F_" : "M_") + shortName;
	}

	PlayerAccount playerAccount
	{
		get { return accountStore.playerAccount; }
	}

	bool female
	{
		get { return playerAccount != null && playerAccount.female; }
	}

	public string jsonFileName
	{
		get { return STCommon.connectionString + (female ? "womensTour.json" : "mensTour.json"); }
	}

	//
	// flush
	// forgets the saved draws (logout and player reset).
	public void flush()
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM drawStatus";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		clearCache();
	}

	#region tours

	/**
	 * the tours of the player's tour, in file order; null (and a download started) while the file
	 * is missing.
	 * */
	public List<Tour> retrieveTours()
	{
		if (tourCache != null) return tourCache;

		if (!jsonFileExists())
		{
			downloadToursIfDue();
			return null;
		}

		StreamReader streamReader = new StreamReader(jsonFileName);
		string jsonString = streamReader.ReadToEnd();
		streamReader.Close();

		JSONClass jsonObject = (JSONClass)JSON.Parse(jsonString);
		playersCache = new List<PlayerConfig>();
		playerJsonBySeed = new Dictionary<int, JSONClass>();
		foreach (JSONNode playerJson in jsonObject["players"].Childs)
		{
			PlayerConfig player = PlayerConfig.parseJSON((JSONClass)playerJson);
			player.id = getPlayerId(player.female, player.shortName);
			if (string.IsNullOrEmpty(player.uniqueName)) player.uniqueName = player.id;
			playersCache.Add(player);
			playerJsonBySeed[player.seed] = (JSONClass)playerJson;
		}

		tourCache = new List<Tour>();
		foreach (JSONNode tourJson in jsonObject["tours"].Childs)
		{
			Tour tour = Tour.parseJSON((JSONClass)tourJson);
			tour.players = new UnityScript.Lang.Array(playersCache);
			tourCache.Add(tour);
		}
		return tourCache;
	}

	/**
	 * the tour with that matchId, for that season; null when the tours are missing or have no such
	 * tour.
	 * */
	public Tour retrieveTour(int seasonId, string matchId)
	{
		List<Tour> tours = retrieveTours();
		if (tours == null) return null;
		Tour tour = tours.Find(t => t.matchId == matchId);
		if (tour != null) tour.seasonId = seasonId;
		return tour;
	}

	public TourPoints retrieveTourPoints(int seasonId, string matchId)
	{
		Tour tour = retrieveTour(seasonId, matchId);
		return tour == null ? null : tour.points;
	}

	/**
	 * the first tour from currentTourId on that the player's rank lets them enter (rank at most the
	 * tour's minRankRequired). Each tour passed over is played by the computer players as if the
	 * player forfeited their first match, so the standings move on; after tour 28 the next season
	 * starts at tour 1.
	 * */
	public Tour retrieveNextUserTour(int seasonId, int currentTourId, int currentUserRank)
	{
		int tourId = currentTourId;
		Tour tour = retrieveTour(seasonId, tourId.ToString());
		for (int played = 0; tour != null && currentUserRank > tour.minRankRequired && played < 28; played++)
		{
			currentUserRank = playTourWithoutPlayer(tour);
			if (tourId == 28)
			{
				seasonId++;
				tourId = 1;
			}
			else
			{
				tourId++;
			}
			tour = retrieveTour(seasonId, tourId.ToString());
		}
		return tour;
	}

	/// <summary>
	/// Runs the tournament as DrawViewController does for a forfeit in the first round, and submits
	/// it. Returns the player's rank after it.
	/// </summary>
	private int playTourWithoutPlayer(Tour tour)
	{
		List<SeedConfig> seeds = retrieveTourSeeds(tour.matchId);
		SeedConfig you = seeds.Find(seed => seed.isYou);
		TourDrawStatus drawStatus = new TourDrawStatus(seeds, you, tour.numberOfSets, false, tour.totalRounds, storeManager.settingsStore);
		SlamMatchResult playerMatch = drawStatus.getNextPlayerMatch();
		MatchConfig match = new MatchConfig();
		match.id = tour.matchId;
		match.seasonId = tour.seasonId;
		match.totalRounds = tour.totalRounds;
		match.player = playerMatch.player1.player;
		match.opponent = playerMatch.player2.player;
		int tournamentId = int.Parse(tour.matchId);
		TournamentResult playerResult = TourPointsCalculator.calculate(tour.seasonId, tournamentId, drawStatus.currentRound, true, false, storeManager, tour.totalRounds);
		drawStatus.updatePlayerMatchResult(match, new List<int>(), new List<int>(), storeManager);
		drawStatus.playAllNextMatches(match, storeManager);
		TournamentResults results = storeManager.progressStore.updateCumalativeTournamentPoints(tour.seasonId, tournamentId, TourPointsCalculator.getPointsForAllRounds(tour.seasonId, tournamentId, storeManager, tour.totalRounds), tour.players, playerResult);
		storeManager.tourService.submitResult(results);
		return playerResult.rank;
	}

	/**
	 * the draw of a tournament: its 63 computer players and the player (isYou), seeded 1 to 64 by
	 * the latest standings; with none yet, in file order with the player last.
	 * */
	public List<SeedConfig> retrieveTourSeeds(string matchId)
	{
		Dictionary<string, int> seeds = currentSeeds();
		if (seeds == null) return null;
		List<SeedConfig> seedConfigs = new List<SeedConfig>();
		foreach (PlayerConfig player in playersCache)
		{
			SeedConfig seedConfig = new SeedConfig(player);
			seedConfig.seed = seeds[player.id];
			seedConfig.slamId = matchId;
			seedConfigs.Add(seedConfig);
		}
		SeedConfig you = new SeedConfig(playerAccount.toPlayerConfig());
		you.seed = seeds[ProgressStore.internalPlayerId];
		you.slamId = matchId;
		you.isYou = true;
		seedConfigs.Add(you);
		return seedConfigs;
	}

	/// <summary>
	/// Seeds by computer player id, and the player's under ProgressStore.internalPlayerId. The
	/// player keeps their standing (64 with none) and the others fill the remaining seeds in their
	/// order in the standings, then in the file.
	/// </summary>
	private Dictionary<string, int> currentSeeds()
	{
		if (retrieveTours() == null) return null;
		Dictionary<string, int> ranks = storeManager.progressStore.getAllTourPlayersSeeds();
		if (ranks == null) ranks = new Dictionary<string, int>();
		List<PlayerConfig> order = new List<PlayerConfig>(playersCache);
		order.Sort((a, b) => standing(ranks, a).CompareTo(standing(ranks, b)));
		int playerSeed = ranks.ContainsKey(ProgressStore.internalPlayerId) ? ranks[ProgressStore.internalPlayerId] : 64;
		Dictionary<string, int> seeds = new Dictionary<string, int>();
		int seed = 1;
		foreach (PlayerConfig player in order)
		{
			if (seed == playerSeed) seeds[ProgressStore.internalPlayerId] = seed++;
			seeds[player.id] = seed++;
		}
		if (!seeds.ContainsKey(ProgressStore.internalPlayerId)) seeds[ProgressStore.internalPlayerId] = seed;
		return seeds;
	}

	private static int standing(Dictionary<string, int> ranks, PlayerConfig player)
	{
		return ranks.ContainsKey(player.id) ? ranks[player.id] : 1000 + player.seed;
	}

	/**
	 * gives every computer player the stats of the file's player with their current seed, so the
	 * better seeds always play the stronger game.
	 * */
	public void updateOpponentCharacteristicsBySeed()
	{
		Dictionary<string, int> seeds = currentSeeds();
		if (seeds == null) return;
		foreach (PlayerConfig player in playersCache)
		{
			JSONClass stats;
			if (playerJsonBySeed.TryGetValue(seeds[player.id], out stats)) player.copyGamePlayConfigs(stats);
		}
	}

	/**
	 * the tour match to restore: the player against opponentId at that tour's venue; null when
	 * the tour or the opponent is unknown.
	 * */
	public MatchConfig retrieveMatch(int seasonId, string matchId, string opponentId)
	{
		Tour tour = retrieveTour(seasonId, matchId);
		if (tour == null) return null;
		PlayerConfig opponent = playersCache.Find(player => player.id == opponentId);
		if (opponent == null) return null;
		MatchConfig match = new MatchConfig();
		match.id = tour.matchId;
		match.title = tour.title;
		match.gameMode = "tour";
		match.seasonId = seasonId;
		match.player = playerAccount.toPlayerConfig();
		match.opponent = opponent;
		match.venue = tour.venue.toVenueConfig();
		match.numberOfSets = tour.numberOfSets;
		match.totalRounds = tour.totalRounds;
		return match;
	}

	/**
	 * determine if the tours should be downloaded again: a day after the last download, or at once
	 * after "tourEventsFetchTimeStamp" was reset; never while logged out.
	 * */
	public bool isTournamentDownloadExpires()
	{
		if (storeManager.accountStore.isLoggedIn() == null) return false;
		return timestamp.secondsPassedSince((uint)toursDbUpdatePeriod, (uint)storeManager.settingsStore.retrieve("tourEventsFetchTimeStamp"));
	}

	public bool jsonFileExists()
	{
		return File.Exists(jsonFileName);
	}

	/**
	 * download the tours if the download expired or no file exists; one download runs at a time,
	 * and it ends with exactly one of the three signals.
	 * */
	public void downloadToursIfDue()
	{
		bool fileExists = jsonFileExists();
		if (!isTournamentDownloadExpires() && fileExists) return;
		if (toursDownloading) return;

		toursDownloading = true;
		// DateTime.MinValue when the file is missing asks for the whole file.
		DateTime since = fileExists ? timestamp.unixTimeStampToDateTime((uint)storeManager.settingsStore.retrieve(downloadedKey)) : DateTime.MinValue;

		if (tourService == null) tourService = storeManager.tourService;
		tourService.toursComplete.add(toursUpdated);
		tourService.toursFailed.add(toursUpdateFailed);
		tourService.toursNotChanged.add(toursNotUpdated);
		tourService.fetchTours(jsonFileName, female, since);
	}

	string downloadedKey
	{
		get { return female ? "womenToursDownloaded" : "menToursDownloaded"; }
	}

	private void toursUpdated()
	{
		removeListeners();
		updateToursTimeStamp();
		clearCache();
		toursDownloading = false;
		toursDownloadCompleted.dispatch(retrieveTours());
	}

	private void toursNotUpdated()
	{
		removeListeners();
		updateToursTimeStamp();
		toursDownloading = false;
		toursNotChanged.dispatch();
	}

	private void toursUpdateFailed()
	{
		removeListeners();
		toursDownloading = false;
		toursDownloadFailed.dispatch();
	}

	private void updateToursTimeStamp()
	{
		// Stored 60 seconds early, like the other download stamps.
		double now = (double)(timestamp.now() - 60);
		storeManager.settingsStore.store("tourEventsFetchTimeStamp", now);
		storeManager.settingsStore.store(downloadedKey, now);
	}

	private void removeListeners()
	{
		tourService.toursComplete.remove(toursUpdated);
		tourService.toursFailed.remove(toursUpdateFailed);
		tourService.toursNotChanged.remove(toursNotUpdated);
	}

	public void clearCache()
	{
		tourCache = null;
		playersCache = null;
		playerJsonBySeed = null;
	}

	#endregion
	#region draws

	/**
	 * the saved draw of the tour's tournament for the player's tour, its players taken from the
	 * tour's seeds; null when none is saved.
	 * */
	public TourDrawStatus retrieveDrawStatus(Tour tour)
	{
		return retrieveDrawStatus(tour, retrieveTourSeeds(tour.matchId));
	}

	public TourDrawStatus retrieveDrawStatus(Tour tour, List<SeedConfig> seedConfigs)
	{
		string data = null;
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "SELECT data FROM drawStatus WHERE matchId = :matchId AND gender = :gender";
			sqlStatement.parameters[":matchId"] = tour.matchId;
			sqlStatement.parameters[":gender"] = playerAccount.playerGender;
			sqlStatement.execute();
			DataTable result = sqlStatement.getResult();
			if (result.Rows != null && result.Rows.Count > 0) data = (string)result.Rows[0]["data"];
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
		if (string.IsNullOrEmpty(data) || seedConfigs == null) return null;
		return drawStatusFromJson((JSONClass)JSON.Parse(data), seedConfigs);
	}

	/**
	 * saves the draw, replacing the tournament's saved one.
	 * */
	public void storeDrawStatus(string matchId, TourDrawStatus drawStatus)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "INSERT OR REPLACE INTO drawStatus ( matchId, gender, playerId, data ) VALUES ( :matchId, :gender, :playerId, :data )";
			sqlStatement.parameters[":matchId"] = matchId;
			sqlStatement.parameters[":gender"] = playerAccount.playerGender;
			sqlStatement.parameters[":playerId"] = playerAccount.playerId;
			sqlStatement.parameters[":data"] = drawStatusToJson(drawStatus);
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	public void deleteDrawStatus(string matchId)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "DELETE FROM drawStatus WHERE matchId = :matchId AND gender = :gender";
			sqlStatement.parameters[":matchId"] = matchId;
			sqlStatement.parameters[":gender"] = playerAccount.playerGender;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/**
	 * moves the saved draws, and the player's id inside them, to the player's new id.
	 * */
	public void reKeyDrawStatus(string oldPlayerId, string newPlayerId)
	{
		try
		{
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = "UPDATE drawStatus SET playerId = :newPlayerId, data = REPLACE(data, :oldQuoted, :newQuoted) WHERE playerId = :oldPlayerId";
			sqlStatement.parameters[":newPlayerId"] = newPlayerId;
			sqlStatement.parameters[":oldPlayerId"] = oldPlayerId;
			sqlStatement.parameters[":oldQuoted"] = "\"" + oldPlayerId + "\"";
			sqlStatement.parameters[":newQuoted"] = "\"" + newPlayerId + "\"";
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// The draw's state and its nodes (DrawNode.toJson: the player by id), with each player's seed
	/// in this draw under "seeds".
	/// </summary>
	private string drawStatusToJson(TourDrawStatus drawStatus)
	{
		Hashtable seeds = new Hashtable();
		foreach (List<DrawNode> round in drawStatus.rounds)
			foreach (DrawNode node in round)
				if (node.player != null) seeds[node.player.playerId] = node.player.seed;
		Hashtable data = new Hashtable();
		data["currentRound"] = drawStatus.currentRound;
		data["numberOfSets"] = drawStatus.numberOfSets;
		data["playerRound1Position"] = drawStatus.playerRound1Position;
		data["isPlayerInUpperHalf"] = drawStatus.isPlayerInUpperHalf;
		data["totalPlayers"] = drawStatus.totalPlayers;
		data["totalRounds"] = drawStatus.totalRounds;
		data["rounds"] = drawStatus.rounds;
		data["seeds"] = seeds;
		return JsonMapper.ToJson(data);
	}

	/// <summary>
	/// Players are the given seed configs, by id, with their seed in this draw; lost follows from a
	/// played node that was not won, and isOpponent from meeting the player in a round so far.
	/// </summary>
	private TourDrawStatus drawStatusFromJson(JSONClass json, List<SeedConfig> seedConfigs)
	{
		TourDrawStatus drawStatus = new TourDrawStatus();
		drawStatus.currentRound = int.Parse(json["currentRound"]);
		drawStatus.numberOfSets = int.Parse(json["numberOfSets"]);
		drawStatus.playerRound1Position = int.Parse(json["playerRound1Position"]);
		drawStatus.isPlayerInUpperHalf = (string)json["isPlayerInUpperHalf"] == "true";
		drawStatus.totalPlayers = int.Parse(json["totalPlayers"]);
		drawStatus.totalRounds = int.Parse(json["totalRounds"]);
		drawStatus.rounds = new List<List<DrawNode>>();
		foreach (JSONNode roundJson in json["rounds"].Childs)
		{
			List<DrawNode> round = new List<DrawNode>();
			foreach (JSONNode nodeJson in roundJson.Childs)
			{
				DrawNode node = new DrawNode(seedConfigs.Find(seed => seed.playerId == (string)nodeJson["player"]));
				node.played = (string)nodeJson["played"] == "true";
				node.won = (string)nodeJson["won"] == "true";
				foreach (JSONNode games in nodeJson["score"]["score"].Childs) node.score.score.Add(int.Parse(games));
				if (node.player != null)
				{
					node.player.seed = int.Parse(json["seeds"][node.player.playerId]);
					if (node.played && !node.won) node.player.lost = true;
				}
				round.Add(node);
			}
			drawStatus.rounds.Add(round);
		}
		for (int r = 0; r <= drawStatus.currentRound && r < drawStatus.rounds.Count; r++)
		{
			List<DrawNode> nodes = drawStatus.rounds[r];
			for (int i = 0; i + 1 < nodes.Count; i += 2)
			{
				if (nodes[i].player == null || nodes[i + 1].player == null) continue;
				if (nodes[i].player.isYou) nodes[i + 1].player.isOpponent = true;
				if (nodes[i + 1].player.isYou) nodes[i].player.isOpponent = true;
			}
		}
		return drawStatus;
	}

	#endregion
	#region internal

	//
	// init
	// sets dependences and creates the draws table in progress.db.
	private void init(AccountStore accountStore, EventsStore eventsStore, StoreManager storeManager)
	{
		this.accountStore = accountStore;
		this.eventsStore = eventsStore;
		// Taken again in downloadToursIfDue, since the tour service is built after this store.
		this.tourService = storeManager.tourService;
		this.storeManager = storeManager;
		// The nodes are written through their own codec, which keeps the player by id.
		JsonMapper.RegisterExporter<DrawNode>(DrawNode.toJson);
		try
		{
			databasePath = STCommon.connectionString + "progress.db";
			SQLStatement sqlStatement = new SQLStatement();
			sqlStatement.sqlConnection = connection;
			sqlStatement.text = createScriptDrawStatus;
			sqlStatement.execute();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	SQLConnection connection
	{
		get
		{
			if (_connection == null || _connection.connection == null)
			{
				_connection = new SQLConnection();
				_connection.open(databasePath);
			}
			return _connection;
		}
	}
	#endregion
}
