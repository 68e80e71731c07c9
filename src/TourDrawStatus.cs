/*
 * Builds and runs a single-elimination tournament draw. init can first cut a five-round event down
 * to 32 entrants. It then creates one DrawNode list per round, each half the size of the one
 * before, and places players through seedMap, which maps a seed to a first-round slot. Nodes i and
 * i+1 form a match, and the winner moves to index i/2 of the next round. AI matches are simulated
 * by playNextMatch, while the human result arrives through updatePlayerMatchResult. Both paths
 * mark the nodes played, record rounds in the progress store and call checkIfRoundComplete, which
 * advances currentRound and tags your next opponent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TourDrawStatus
{
	/// <summary>
	/// This is the index into rounds. Reaching Finish means the draw is over.
	/// </summary>
	public int currentRound;
	/// <summary>
	/// rounds[r][2k] and rounds[r][2k+1] play each other, and the winner fills rounds[r+1][k].
	/// </summary>
	public List<List<DrawNode>> rounds;
	public int numberOfSets;
	/// <summary>
	/// seedMap[seed - 1] holds that seed's first-round slot. The 64 entries cover seeds 1 to 64.
	/// </summary>
	private int[] seedMap;
	/// <summary>
	/// Your first-round slot index.
	/// </summary>
	public int playerRound1Position;
	/// <summary>
	/// True when your slot falls in the first half of the round-one list.
	/// </summary>
	public bool isPlayerInUpperHalf;
	public int totalPlayers;
	public int totalRounds;

	public TourDrawStatus ()
	{
		seedMap = new int[64];
		totalRounds = 6;
	}

	public TourDrawStatus (List<SeedConfig> players, SeedConfig you, int numberOfSets, bool playAgainstBottom43, int totalRounds, SettingsStore settingsStore)
	{
		seedMap = new int[64];
		// Overwritten by init with the requested round count.
		this.totalRounds = 6;
		init (players, you, null, null, numberOfSets, playAgainstBottom43, totalRounds, settingsStore);
	}

	public TourDrawStatus (List<SeedConfig> players, SeedConfig you, SeedConfig q1, SeedConfig q2, int numberOfSets, int totalRounds, SettingsStore settingsStore)
	{
		seedMap = new int[64];
		this.totalRounds = 6;
		init (players, you, q1, q2, numberOfSets, false, totalRounds, settingsStore);
	}

	public virtual void init (List<SeedConfig> players, SeedConfig you, SeedConfig q1, SeedConfig q2, int numberOfSets, bool playAgainstBottom43, int totalRounds, SettingsStore settingsStore)
	{
		int i = 0;

		// The five-round path reduces the field to 31 opponents plus you, for 32 entrants.
		if (totalRounds == 5 ) {
			List<int> availablePositions = new List<int>();
			int op = 0;
			
			Dictionary<int, int> positions = new Dictionary<int, int>();
			
			// Seeds 35 to 64 always enter, except your own seed.
			i = 35;
			
			for(; i <= 64; i++)
			{
				if(you.seed == i)
				{
					continue;
				}
				
				positions[i] = i;
			}
			
			int lastAvailabelPosition = 34;
			
			// When your seed lies in 35 to 64, only 29 seeds were added. Seed 34 then joins them,
			// and the pool of top seeds shrinks to 1 to 33.
			if(positions.Count < 30)
			{
				if(you.seed == lastAvailabelPosition)
				{
					lastAvailabelPosition--;
				}
				
				positions[lastAvailabelPosition] = lastAvailabelPosition;
				
				lastAvailabelPosition--;
			}
			
			//load alreay used top 34 players
			string opponentsPlayed = settingsStore.retrieveString("opponentsUsedIn5RoundedTours");
			Dictionary<int, int> opponentsFromLoadedPlayedTours = null;
			
			if(string.IsNullOrEmpty(opponentsPlayed) == false)
			{
				// A stored name whose player is not in this field throws at the nameToSeed lookup.
				// So does a name listed twice, because the Add throws. Both cases are swallowed
				// and the name is skipped.
				Dictionary<string, int> nameToSeed = new Dictionary<string, int>(players.Count);
				
				i = 0;
				
				for(; i < players.Count; i++)
				{
					if(players[i].isYou)
					{
						continue;
					}
					
					nameToSeed[players[i].player.uniqueName] = players[i].seed;
				}
				
				String[] opponents = opponentsPlayed.Split(',');
				
				opponentsFromLoadedPlayedTours = new Dictionary<int, int>(opponents.Length);
				
				i = 0;
				for(; i < opponents.Length; i++)
				{
					try
					{
						opponentsFromLoadedPlayedTours.Add(nameToSeed[opponents[i]], nameToSeed[opponents[i]]);

					}
					catch(Exception)
					{
					}
				}
			}
			
			i = 1;
			
			// Builds the pool of top seeds that have not been used yet. When nothing was loaded,
			// the dictionary is null, and a seed that was never used is missing from it. Either
			// way the lookup throws, and the seed is kept.
			for(; i <= lastAvailabelPosition; i++)
			{
				if(you.seed == i)
				{
					continue;
				}
				
				try
				{
					if(opponentsFromLoadedPlayedTours[i] > 0)
					{
						continue;
					}
				}
				catch(Exception exc) { }
				
				availablePositions.Add(i);
			}
			
			// Once every top seed has been used, the history is dropped and every top seed except
			// yours becomes available again.
			if(availablePositions.Count == 0)
			{
				opponentsPlayed = null;
				for(i = 1; i <= lastAvailabelPosition; i++)
					if(you.seed != i)
						availablePositions.Add(i);
			}
			
			// This loops until 31 opponents are present. A duplicate pick makes Add throw, and an
			// empty availablePositions list makes the index throw, so the stored list starts over
			// once every top seed has been used.
			for(; positions.Count < 31; positions.Add(availablePositions[op], availablePositions[op]))
				op = UnityEngine.Random.Range (0, availablePositions.Count);
			
			availablePositions.Clear();
			availablePositions = null;
			
			//CRIA A LISTA DE 32 NUMERAÇÃO E SALVA O NOVO
			List<SeedConfig> finalPlayers = new List<SeedConfig>(32);
			
			int pos = -1;
			i = 0;
			
			// A player whose seed is not in positions throws at the lookup and is left out. Picked
			// top-pool players are appended to the history that is saved next.
			for(; i < players.Count; i++)
			{
				try
				{
					pos = positions[players[i].seed];
					finalPlayers.Add(players[i]);
					
					if(players[i].seed >= 1 && players[i].seed <= lastAvailabelPosition)
						if(string.IsNullOrEmpty(opponentsPlayed))
							opponentsPlayed = players[i].player.uniqueName;
						else
							opponentsPlayed = opponentsPlayed + string.Format(",{0}",players[i].player.uniqueName);
				}
				catch(Exception exc) { }
			}

			settingsStore.storeString("opponentsUsedIn5RoundedTours",opponentsPlayed);
			
			// 31 opponents plus you gives 32 entrants.
			finalPlayers.Add(you);
			
			players = finalPlayers;
		}

		this.numberOfSets = numberOfSets;
		this.currentRound = TourProgress.Round.R1 (totalRounds);
		this.totalRounds = totalRounds;
		// The first round has one node per entrant: 2^5 = 32 for five rounds and 2^6 = 64 for six.
		int numberOfMatchesInRound = (int)Mathf.Pow(2, totalRounds);
		
		this.totalPlayers = numberOfMatchesInRound;
		
		rounds = new List<List<DrawNode>> (TourProgress.Round.Finish (totalRounds));

		// The round sizes halve each time, for example 32, 16, 8, 4 and 2 for five rounds, so the
		// final is a single pair.
		for (i = TourProgress.Round.R1 (totalRounds); i < TourProgress.Round.Finish (totalRounds); i++) {
			rounds.Add (new List<DrawNode> (numberOfMatchesInRound));
			for (int j = 0; j < numberOfMatchesInRound; j++)
				rounds [i].Add (new DrawNode ());
			numberOfMatchesInRound /= 2;
		}

		// This is set before seeding, so that both the seed-map builders and the placement loop
		// can recognise your entry.
		you.isYou = true;

		if (totalPlayers == 64)
			initSeedMap (playAgainstBottom43, you.seed);
		else
			initSeedMap32Players (playAgainstBottom43, you.seed, players);

		for (int n = 0; n < players.Count; n++) {
			// Places each player in its mapped slot. In a 64-player draw, slot 31 gives 32 <= 32
			// and counts as the upper half, while slot 32 is in the lower half.
			rounds [TourProgress.Round.R1 (totalRounds)] [seedMap [players [n].seed - 1]].player = players [n];
			if (players [n].isYou == true) {
				playerRound1Position = seedMap [players [n].seed - 1];
				if (seedMap [players [n].seed - 1] + 1 <= totalPlayers / 2) {
					isPlayerInUpperHalf = true;
				} else {
					isPlayerInUpperHalf = false;
				}
			}
		}
	}

	/// <summary>
	/// Assigns slots 0 to 31 to the seeds in players. The ranges drawn from in both branches assume
	/// exactly 32 entrants, with you among them.
	/// </summary>
	private void initSeedMap32Players (bool playAgainstBottom43, int playerSeed, List<SeedConfig> players)
	{
		List<int> tempList = new List<int> ();
		int index = 0;
		int pos = 0;
		// Ends as the smallest seed number among your opponents, that is, the best-ranked
		// opponent.
		int lowestSeedParticipant = 64;
		
		for(index = 0; index < players.Count; index++)
		{
			tempList.Add(players[index].seed);
			
			if(players[index].seed < lowestSeedParticipant && players[index].seed != playerSeed)
			{
				lowestSeedParticipant = players[index].seed;
			}
		}

		// This grouped placement runs only when requested and when the best opponent is seeded 1
		// to 21.
		if (playAgainstBottom43 && lowestSeedParticipant >= 1 && lowestSeedParticipant <= 21) {
			List<int> availablePositions = new List<int> ();
			int availablePositionPos = 0;
			int playerRound1Pos = UnityEngine.Random.Range (0, 32);

			seedMap [playerSeed - 1] = playerRound1Pos;
			
			List<int> fixedOpponents = new List<int> ();
			List<int> opponentsIndex = new List<int> ();
			// Collects the 30 opponents other than the best seed. Three of them are then drawn to
			// share your block.
			for (index = 0; index < players.Count; index++)
				if (players [index].seed != playerSeed && players [index].seed > lowestSeedParticipant)
					opponentsIndex.Add (players [index].seed);
			
			for (index = 0; index < 3; index++) {
				availablePositionPos = UnityEngine.Random.Range (0, opponentsIndex.Count);
				fixedOpponents.Add (opponentsIndex [availablePositionPos]);
				opponentsIndex.RemoveAt (availablePositionPos);
			}

			//assigns the 4 participants to 4 consecutive positions starting from the player participant. the 4 consecutive positions depend on your draw position.
			//e.g: if you by default were on bottom 4, the positions are 16, 17, 18 and 19
			int yourIndexGroupIn4 = playerRound1Pos % 4;
			// For example, your slot 18 gives 18 % 4 = 2, so the block is 16 to 19, and the three
			// drawn opponents take slots 16, 17 and 19. Pairs 16-17 and 18-19 feed slots 8 and 9
			// of round two, which play each other. You therefore meet one drawn opponent first and
			// the winner of the other two next.
			int firstPositionOfYourIndexGroup = playerRound1Pos - yourIndexGroupIn4;
			availablePositionPos = 0;
			
			for (index = 0; index < 4; index++) {
				if(firstPositionOfYourIndexGroup != playerRound1Pos) {
					seedMap [fixedOpponents [availablePositionPos++] - 1] = firstPositionOfYourIndexGroup;
				}
				
				firstPositionOfYourIndexGroup++;
			}
			
			// This leaves 28 free slots.
			for (index = 0; index < 32; index++)
				if (index != playerRound1Pos && index != seedMap [fixedOpponents [0] - 1] && index != seedMap [fixedOpponents [1] - 1] && index != seedMap [fixedOpponents [2] - 1])
					availablePositions.Add (index);
			
			// Only the best seed satisfies seed <= lowestSeedParticipant. That gives 27 + 1 = 28
			// seeds, and the draw range of 28 - index tracks the shrinking slot list.
			for (index = 0; index < players.Count; index++)
				if (players [index].seed != playerSeed && players [index].seed <= lowestSeedParticipant)
					opponentsIndex.Add (players [index].seed);
			
			for (index = 0; index < opponentsIndex.Count; index++) {
				pos = UnityEngine.Random.Range (0, 28 - index);
				seedMap [opponentsIndex [index] - 1] = availablePositions [pos];
				availablePositions.RemoveAt (pos);
			}
		} else {
			// A plain shuffle: each pass takes a random remaining seed and gives it slot index.
			// The bound 32 - index equals the list's remaining count.
			for (index = 0; index < 32; index++) {
				//draws an index from our list
				pos = UnityEngine.Random.Range (0, 32 - index);
				
				//assigns the provided index into that random position
				seedMap [tempList [pos] - 1] = index;
				
				//removes the provided index from our list
				tempList.RemoveAt (pos);
			}
		}
	}
	
	/// <summary>
	/// Covers the full 64-seed field, so every seed from 1 to 64 must receive a slot.
	/// </summary>
	private void initSeedMap (bool playAgainstBottom43, int playerSeed)
	{
		List<int> tempList = null;
		int index = 0;
		int pos = 0;

		if (playAgainstBottom43) {
			tempList = new List<int> ();
			int playerRound1Pos = UnityEngine.Random.Range (0, 64);

			seedMap [playerSeed - 1] = playerRound1Pos;
			
			List<int> fixedOpponents = new List<int> ();
			List<int> opponents = new List<int> ();
			// The forced block draws its opponents from seeds 22 to 64, excluding you.
			for (index = 22; index <= 64; index++)
				if (index != playerSeed)
					opponents.Add (index);
			
			for (index = 0; index < 3; index++) {
				pos = UnityEngine.Random.Range (0, opponents.Count);
				fixedOpponents.Add (opponents [pos]);
				opponents.RemoveAt (pos);
			}

			//assigns the 4 participants to 4 consecutive positions starting from the player participant. the 4 consecutive positions depend on your draw position.
			//e.g: if you by default were on bottom 4, the positions are 16, 17, 18 and 19
			int yourIndexGroupIn4 = playerRound1Pos % 4;
			int firstPositionOfYourIndexGroup = playerRound1Pos - yourIndexGroupIn4;
			pos = 0;
			
			for (index = 0; index < 4; index++) {
				if(firstPositionOfYourIndexGroup != playerRound1Pos) {
					seedMap [fixedOpponents [pos++] - 1] = firstPositionOfYourIndexGroup;
				}
				
				firstPositionOfYourIndexGroup++;
			}
			
			for (index = 0; index < 64; index++)
				if (index != playerRound1Pos && index != seedMap [fixedOpponents [0] - 1] && index != seedMap [fixedOpponents [1] - 1] && index != seedMap [fixedOpponents [2] - 1])
					tempList.Add (index);
			
			// Seeds 1 to 21 are then added. With your seed at 40 this gives 42 - 3 + 21 = 60
			// opponents, and with your seed at 10 it gives 43 - 3 + 20 = 60. Either way the count
			// matches the 60 free slots.
			for (index = 1; index <= 21; index++)
				if (index != playerSeed)
					opponents.Add (index);
			
			for (index = 0; index < opponents.Count; index++) {
				pos = UnityEngine.Random.Range (0, 60 - index);
				seedMap [opponents [index] - 1] = tempList [pos];
				tempList.RemoveAt (pos);
			}
		} else {
			tempList = new List<int> ();

			pos = 0;

			// The plain case builds a random permutation of slots 0 to 63, one slot per seed.
			for (; pos < 64; pos++)
				tempList.Add (pos);

			index = 0;

			for (; index < 64; index++) {
				//draws an index from our list
				pos = UnityEngine.Random.Range (0, 64 - index);
				
				//assigns the provided index into that random position
				seedMap [index] = tempList [pos];
				
				//removes the provided index from our list
				tempList.RemoveAt (pos);
			}
		}
	}
	
	public virtual void prepareFirstRoundOpponent()
	{
		tagOpponent ();
	}

	/// <summary>
	/// Returns true after leaving round one, or while still in round one once no unplayed pair
	/// contains you.
	/// </summary>
	public virtual bool playedAnyMatch()
	{
		return currentRound != TourProgress.Round.R1(totalRounds) || getNextPlayerMatch() == null;
	}

	public virtual SlamMatchResult playNextMatch(MatchConfig match, StoreManager storeManager)
	{
		if(this.rounds != null && this.currentRound < TourProgress.Round.Finish(totalRounds))
		{
			List<DrawNode> nodes = rounds[currentRound];
			List<DrawNode> next = (currentRound >= TourProgress.Round.F(totalRounds)) ? null : rounds[currentRound+1];
			
			for(int i = 0; i<nodes.Count; i+=2)
			{
				// Played pairs and your own pair are skipped. Your match is settled only through
				// updatePlayerMatchResult, so a round holding your unplayed match cannot complete
				// here.
				if(nodes[i].played || nodes[i+1].played || nodes[i].player.isYou || nodes[i+1].player.isYou)
				{
					continue;
				}
				
				// In the final there is no next round, so the winner is not copied forward.
				SlamMatchResult result = playAiMatch(nodes[i], nodes[i+1], (next==null) ? null : next[i/2], match, storeManager);
				checkIfRoundComplete();
				
				return result;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Stops when playNextMatch finds no AI match to play. Because rounds advance as they complete,
	/// one call can cross several rounds; for example, after you are out it runs on to the final.
	/// </summary>
	public virtual void playAllNextMatches(MatchConfig match, StoreManager storeManager)
	{
		SlamMatchResult result;
		
		do
		{
			result = playNextMatch(match, storeManager);
		} while(result != null);
	}

	/// <summary>
	/// player1 is always your entry. The result is null when you have no unplayed match in the
	/// current round or the draw has finished.
	/// </summary>
	public virtual SlamMatchResult getNextPlayerMatch()
	{
		if(currentRound < TourProgress.Round.Finish(totalRounds))
		{
			List<DrawNode> rnd = rounds[currentRound];
			
			for(int i = 0; i<rnd.Count; i+=2)
			{
				if(rnd[i].played == false && (rnd[i].player.isYou || rnd[i+1].player.isYou))
				{
					SlamMatchResult result = new SlamMatchResult();
					
					if(rnd[i].player.isYou)
					{
						result.player1 = rnd[i].player;
						result.player2 = rnd[i+1].player;
					}
					else
					{
						result.player1 = rnd[i+1].player;
						result.player2 = rnd[i].player;
					}

					return result;
				}
			}
		}
		
		return null;
	}

	private SlamMatchResult playAiMatch(DrawNode node1, DrawNode node2, DrawNode next, MatchConfig match, StoreManager storeManager)
	{
		SlamMatchResult result = new SlamMatchResult();
		
		result.player1 = node1.player;
		result.player2 = node2.player;
		// Scores are cleared before TourAI fills them.
		result.score1.reset();
		result.score2.reset();

		TourAI.resolveMatch(result, this.numberOfSets);
		
		node1.score = result.score1;
		node2.score = result.score2;
		
		// A tie counts as a win for node1.
		if(node1.score.compare(node2.score) < 0)
		{
			node2.won = true;
			node1.player.lost = true;
			
			if(next!=null) next.player = node2.player;

			// The loser's exit round is recorded. In the final, the winner is also recorded with
			// the Finish round.
			storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, node1.player.player.id, currentRound, node1.player.seed);

			if(this.currentRound == TourProgress.Round.F(totalRounds))
				storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, node2.player.player.id, TourProgress.Round.Finish(totalRounds), node2.player.seed);
		}
		else
		{
			node1.won = true;
			node2.player.lost = true;
			
			if(next!=null) next.player = node1.player;

			storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, node2.player.player.id, currentRound, node2.player.seed);

			if(this.currentRound == TourProgress.Round.F(totalRounds))
				storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, node1.player.player.id, TourProgress.Round.Finish(totalRounds), node1.player.seed);
		}
		
		node1.played = true;
		node2.played = true;
		
		return result;
	}

	private void checkIfRoundComplete()
	{
		// Only even indices are checked, because both nodes of a pair are marked played together.
		List<DrawNode> nodes = rounds[currentRound];
		
		for(int i = 0; i<nodes.Count; i+=2)
		{
			if(!nodes[i].played)
			{
				return; //round not complete
			}
		}

		currentRound++;
				
		// This guard keeps tagOpponent from indexing past the last round once the final has been
		// decided.
		if(currentRound < rounds.Count) tagOpponent();
	}

	private void tagOpponent()
	{
		if(currentRound == TourProgress.Round.Finish(totalRounds)) return;

		List<DrawNode> nodes = rounds[currentRound];
		
		for(int i = 0; i<nodes.Count; i+=2)
		{
			// Marks whoever shares your pair in the current round.
			if(nodes[i].player.isYou)nodes[i+1].player.isOpponent = true;
			if(nodes[i+1].player.isYou)nodes[i].player.isOpponent = true;
		}
	}

	public virtual List<DrawNode> getPreviousRound()
	{
		// Returns null in round one, or when the previous round's list is empty.
		return (currentRound <= TourProgress.Round.R1 (totalRounds)) ? null : (rounds [currentRound - 1].Count > 0 ? rounds [currentRound - 1] : null);
	}

	public virtual void updatePlayerMatchResult(MatchConfig match, List<int> playerScoreArray, List<int> opponentScoreArray, StoreManager storeManager)
	{
		DrawNode player = null;
		DrawNode opponent = null;
		
		if(currentRound >= rounds.Count) return;
		List<DrawNode> nodes = rounds[currentRound];
		
		for(int i = 0; i<nodes.Count; i+=2)
		{
			if(!nodes[i].played) {
				
				// Your pair is found by player ids in either order. Unplayed pairs that do not
				// match are passed over.
				if(nodes[i].player.playerId == match.player.id && nodes[i+1].player.playerId == match.opponent.id)
				{
					player = nodes[i];
					opponent = nodes[i+1];
				}
				else if(nodes[i+1].player.playerId == match.player.id && nodes[i].player.playerId == match.opponent.id)
				{
					player = nodes[i+1];
					opponent = nodes[i];
				}
				
				if(player!=null && opponent!=null)
				{
					player.score.score = playerScoreArray;
					opponent.score.score = opponentScoreArray;
					
					// The comparison is strict, so a tie counts as a win for the opponent.
					if(player.score.compare(opponent.score) > 0)
					{
						player.won = true;
						opponent.player.lost = true;
						
						// The winner fills slot i/2 of the next round unless this is the final.
						if(currentRound < TourProgress.Round.F(totalRounds))
							rounds[currentRound+1][i/2].player = player.player;
						
						storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, opponent.player.player.id, currentRound, opponent.player.seed);
						
						if(this.currentRound == TourProgress.Round.F(totalRounds))
							storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, player.player.player.id, TourProgress.Round.Finish(totalRounds), player.player.seed);
					}
					else
					{
						opponent.won = true;
						player.player.lost = true;
						
						if(currentRound < TourProgress.Round.F(totalRounds))
							rounds[currentRound+1][i/2].player = opponent.player;
						
						storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, player.player.player.id, currentRound, player.player.seed);
						
						if(this.currentRound == TourProgress.Round.F(totalRounds))
							storeManager.progressStore.updatePlayerTournamentRound(match.seasonId, match.id, opponent.player.player.id, TourProgress.Round.Finish(totalRounds), opponent.player.seed);
					}
					
					player.played = true;
					opponent.played = true;
					break;
				}
			}
		}
		
		// The round check runs even when no pair matched the given players.
		checkIfRoundComplete();
	}
}
