/*
 * Persists a player's local progress in one SQLite database: practice results, the player's own
 * tour results, per-tournament points for every tour player, and live, daily and exhibition match
 * results. Each of these carries a sync flag that upload code reads and then clears. The
 * constructor runs init first, which fixes the database path and creates the tables. After that
 * almost every method takes a new connection from the connection property, binds named parameters
 * on an SQLStatement, executes, and closes the connection in a finally block or right after.
 * Queries scoped to a player read gender and player id from the account store on each call, batch
 * writers build one multi-row INSERT OR REPLACE with index-suffixed parameter names, and two
 * tour-stats results stay cached in fields until clearTourCachedStats runs.
 */
using UnityEngine;
using System;
using System.Text ;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Instance state is only the database path, the account store and two caches. The CREATE TABLE
/// scripts are static strings that init executes against the database.
/// </summary>
[Serializable]
public class ProgressStore
{
	/// <summary>
	/// Set once in init from STCommon.connectionString plus "progress.db". Every read of the
	/// connection property opens a new connection to this value, so it must be set before any other
	/// method runs.
	/// </summary>
	private string database ;
	/// <summary>
	/// Read through the playerAccount property on every query, so a change of account between calls
	/// changes which gender's rows and which player id later calls use.
	/// </summary>
	private AccountStore accountStore ;
	
		
	/// <summary>
	/// In tournamentPoints and tour stats the signed-in player's own rows use this id instead of
	/// the account id. updatePlayerTournamentRound maps the account id to it, and the ranking code
	/// compares playerId against it to find the player.
	/// </summary>
	[NonSerialized]
	public const string internalPlayerId = "user";
	
	/// <summary>
	/// Filled by getPlayerCurrentTourStats and then handed back unchanged while it is non-null. It
	/// stays null when the query finds no rows, so the next call queries again.
	/// clearTourCachedStats empties and nulls it.
	/// </summary>
	private List<TournamentResult> cachedPlayerTourStats  ;
	/// <summary>
	/// Filled by getAllTourPlayersCurrentTourStats. It is keyed by current rank from 1 upward, and
	/// each value is a List&lt;TournamentResult&gt; whose first element is that player's
	/// current-tournament entry and whose optional second element is the same player's
	/// previous-tournament entry.
	/// </summary>
	private Dictionary<int,object> cachedAllPlayersTourStats ; 	
	
	/// <summary>
	/// init runs before the constructor returns, so the tables exist before any other method is
	/// called on the new instance.
	/// </summary>
	public ProgressStore( AccountStore accountStore ){
		init( accountStore ); 
	}

	/// <summary>
	/// Holds a single text column. In this class it is only created and emptied by flushTourRecord.
	/// </summary>
	[NonSerialized]
	public static string createScriptTourRecord = "CREATE TABLE IF NOT EXISTS tourRecord ( data TEXT )" ;
	
	/// <summary>
	/// matchId is the primary key, so storePractice's REPLACE overwrites the whole row for a match.
	/// syncRequired defaults to 1, so rows inserted without that column count as pending upload.
	/// </summary>
	[NonSerialized]
	public static string createScriptPractice = "CREATE TABLE IF NOT EXISTS practice ( " +
    "matchId TEXT PRIMARY KEY, " +
    "attempts INTEGER, "+
    "stars INTEGER, "+
	"complete BOOLEAN, "+
	"syncRequired BOOLEAN DEFAULT 1,"+
	"playerScore TEXT, "+
	"opponentScore TEXT"+
	
	" )";
	
	
			
	
	/// <summary>
	/// One row per season, tournament and gender holding the player's own result. syncRequired has
	/// no default, so writers bind it explicitly from the result object.
	/// </summary>
	[NonSerialized]
	public static string createScriptTour = "CREATE TABLE IF NOT EXISTS tour ( " +
    "seasonId INTEGER, "+
    "tournamentId INTEGER, "+
    "gender  TEXT, "+
    "round INTEGER, "+
	"syncRequired BOOLEAN, "+
	"points  INTEGER, "+
	"cumlativePoints  INTEGER, "+
	"rank  INTEGER, "+
	"PRIMARY KEY ( seasonId, tournamentId, gender ) )";
	
	
	/// <summary>
	/// Keyed by gender and matchId. seen defaults to 0, and storeLiveEventResults keeps an existing
	/// seen = 1 when it replaces a row.
	/// </summary>
	[NonSerialized]
	public static string createScriptLive = "CREATE TABLE IF NOT EXISTS live ( "+
	"gender TEXT, "+
	"matchId TEXT, "+
	"position  INTEGER, "+
	"totalPlayers INTEGER, "+
	"total INTEGER, "+
	"state TEXT, "+
	"trophy TEXT, "+
	"message TEXT, "+
	"playerScore TEXT, "+
	"playerSets INTEGER, "+
	"playerGames INTEGER, "+
	"playerPoints INTEGER, "+
	"opponentScore TEXT, "+
	"opponentSets INTEGER, "+
	"opponentGames INTEGER, "+
	"opponentPoints INTEGER, "+
	"syncRequired BOOLEAN, "+
	"seen BOOLEAN DEFAULT 0, "+
	"PRIMARY KEY ( gender, matchId ) )";
	
	/// <summary>
	/// Keyed by gender and matchId. Unlike live, storeDailyResults takes the gender from each
	/// result rather than from the account.
	/// </summary>
	[NonSerialized]
	public static string createScriptDaily = "CREATE TABLE IF NOT EXISTS daily ( "+
	"gender TEXT, "+
	"matchId TEXT, "+
	"syncRequired BOOLEAN DEFAULT 1, "+
	"playerScore TEXT, "+
	"playerSets INTEGER, "+
	"playerGames INTEGER, "+
	"playerPoints INTEGER, "+
	"opponentScore TEXT, "+
	"opponentSets INTEGER, "+
	"opponentGames INTEGER, "+
	"opponentPoints INTEGER, "+
	"isForfeited BOOLEAN DEFAULT 0, "+
	"PRIMARY KEY ( gender, matchId ) )";
	
    
	/// <summary>
	/// One row per player per tournament. playerId is part of the key, so a second write for the
	/// same player, season, tournament and gender replaces the first instead of adding a row.
	/// </summary>
	[NonSerialized]
	public static string createScriptTournamentPoints = "CREATE TABLE IF NOT EXISTS tournamentPoints ( "+
	"seasonId INTEGER, "+
    "tournamentId INTEGER, "+
    "gender  TEXT, "+
	"seedId  INTEGER, "+
	"playerId TEXT,"+
	"round  INTEGER, "+
	"points  INTEGER, "+
	"performancePoints  INTEGER, "+
	"playerScore  TEXT, "+
	"cumlativePoints  INTEGER, "+
	"rank  INTEGER, "+
	"PRIMARY KEY ( seasonId, tournamentId, gender, playerId ) )";

	
	

	
	/// <summary>
	/// position is an INTEGER PRIMARY KEY, which SQLite treats as the rowid. storeExhibitionResults
	/// omits it, so each insert receives the next value. Ordering by position therefore gives
	/// insertion order, and because matchId is not a key, rows with the same matchId can coexist.
	/// </summary>
	[NonSerialized]
	public static string createScriptExhibitionMatch = "CREATE TABLE IF NOT EXISTS exhibition ( " +
	"position INTEGER PRIMARY KEY, "+
    "matchId TEXT, "+
	"syncRequired BOOLEAN DEFAULT 1, "+
	"playerScore TEXT, "+
	"playerSets INTEGER, "+
	"playerGames INTEGER, "+
	"playerPoints INTEGER, "+
	"opponentScore TEXT, "+
	"opponentSets INTEGER, "+
	"opponentGames INTEGER, "+
	"opponentPoints INTEGER, "+
	"isForfeited BOOLEAN DEFAULT 0 "+
	" )";
   
   	
   
   

   /// <summary>
   /// Not cached; each access goes through accountStore, so queries see the account as it is at
   /// call time.
   /// </summary>
   private PlayerAccount playerAccount{
		get{ return  accountStore.playerAccount;  }	
  	}
 	
	/// <summary>
	/// Declared lowest to highest. getCurrentTrainingLevel returns one of these from completed
	/// practice matches.
	/// </summary>
	[Serializable]
	public enum TrainingLevel {
		Novice	,
		Intermediate,
		Advance ,
		Pro,
		SuperStar  
	}
	
 	/// <summary>
 	/// Checks practice ids from the highest level down and returns at the first completed one, so
 	/// lower ids are not needed once a higher one is complete. Female players use club7, club5,
 	/// club3, club1; others use club8, club6, club4, club2. Example: a male player with club4 and
 	/// club2 complete but no club6 or club8 rows gets Advance.
 	/// </summary>
 	public virtual TrainingLevel getCurrentTrainingLevel(){
		
		BestResultPractice result;
		TrainingLevel level;
		
		if( playerAccount.female ){		
			// retrievePractice returns null both when there is no row and when the query fails, so
			// a failure reads the same as "not played" and pushes the level down.
			result = retrievePractice("club7");
			if( result != null && result.complete )
				level = TrainingLevel.SuperStar;
			else{
				result = retrievePractice("club5");
				if( result != null && result.complete )
					level = TrainingLevel.Pro;
				else{
					result = retrievePractice("club3");
					if( result != null && result.complete )
						level = TrainingLevel.Advance;	
					else{
						result = retrievePractice("club1");
						if( result != null && result.complete )
							level = TrainingLevel.Intermediate;	
						else
							level = TrainingLevel.Novice;	
					}	
				}
			}
		}else{
			// Same ladder as the female branch, one id higher at each step.
			result = retrievePractice("club8");
			if( result != null && result.complete )
				level = TrainingLevel.SuperStar;
			else{
				result = retrievePractice("club6");
				if( result != null && result.complete )
					level = TrainingLevel.Pro;
				else{
					result = retrievePractice("club4");
					if( result != null && result.complete )
						level = TrainingLevel.Advance;	
					else{
						result = retrievePractice("club2");
						if( result != null && result.complete )
							level = TrainingLevel.Intermediate;	
						else
							level = TrainingLevel.Novice;	
					}	
				}
			}
		}
		return level ;
	}
	
	/// <summary>
	/// REPLACE keyed on matchId rewrites every column, so attempts, stars and complete are
	/// overwritten, not accumulated; the caller must pass the already merged values. There is no
	/// catch here, so a failing statement throws to the caller before the close runs.
	/// </summary>
	public virtual void storePractice( BestResultPractice score ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "REPLACE INTO practice " +
			"(matchId,attempts,stars,complete, syncRequired, playerScore, opponentScore) " +
			"VALUES " +
			"(:matchId,:attempts,:stars,:complete, :syncRequired, :playerScore, :opponentScore )";	
			
		statement.parameters[":matchId"] = score.matchId ;
		statement.parameters[":attempts"] = score.attempts ;
		statement.parameters[":stars"] = score.stars ;
		statement.parameters[":complete"] = score.complete ;	
		statement.parameters[":syncRequired"] = score.syncRequired ;
		// Both scores are turned into text through scoreToStr on the same object before storage.
		statement.parameters[":playerScore"] = score.scoreToStr(score.playerScore) ;
		statement.parameters[":opponentScore"] = score.scoreToStr(score.opponentScore) ;
		
		statement.execute();
		statement.sqlConnection.close();
		statement = null ;		
	}
	
	/// <summary>
	/// Sets the flag for one matchId. Passing false removes the row from
	/// retrievePracticeForSyncing's results. A matchId with no row updates nothing and raises no
	/// error.
	/// </summary>
	public virtual void markPracticeSynced( string matchId , bool syncRequired ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		statement.text = 
			"UPDATE practice " +
			"SET syncRequired = :syncRequired " +
			"WHERE matchId = :matchId ";
			
		statement.parameters[":matchId"] = matchId ;
		statement.parameters[":syncRequired"] = syncRequired ;
		statement.execute();
		statement.sqlConnection.close();
		statement = null ;	
	}
	
	/// <summary>
	/// The primary key allows at most one row, so only Rows[0] is read. It returns null on no row,
	/// and also after logging an exception.
	/// </summary>
	public virtual BestResultPractice retrievePractice( string matchId ){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM practice WHERE matchId=:matchId"	;
			statement.itemClass = typeof(BestResultPractice) ;
			statement.parameters[":matchId"] = matchId ;
			statement.execute();
			DataTable table = statement.getResult() ;
			// A null Rows collection is treated as zero rows. The same guard is repeated in every
			// query method below.
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  null;
			}else{
				return new BestResultPractice(table.Rows[0]  ) ;	
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			// Runs on every exit, including the early returns inside try, so the connection is
			// closed whether a row was found or not.
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  null ;	
	}
	
	/// <summary>
	/// Returns a Hashtable keyed by matchId with BestResultPractice values. It is never null: with
	/// no rows, or after a logged exception, the caller gets an empty table.
	/// </summary>
	public virtual Hashtable retrieveAllPractice(){
		SQLStatement statement = null  ;
		Hashtable hashtable = new Hashtable();
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM practice" ;
			statement.itemClass = typeof(BestResultPractice) ;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  hashtable;
			}else{
				for( int i = 0 ; i < numRows;i++ ){
					BestResultPractice score = new BestResultPractice(table.Rows[i]);
					hashtable[score.matchId] = score ;
				}
				return hashtable ;
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  hashtable ;	
	}
	
	
	
	/// <summary>
	/// Unlike retrieveAllPractice this returns null, not an empty dictionary, when no practice is
	/// complete or the query fails, so callers must check for null. Every value is true, so the
	/// dictionary acts as a set of completed matchIds.
	/// </summary>
	public virtual Dictionary<string,bool> retrieveWonPractice(){
		SQLStatement statement = null  ;
		Dictionary<string,bool> dictionary = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM practice where complete=1" ;
			statement.itemClass = typeof(BestResultPractice) ;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  dictionary;
			}else{
				dictionary = new Dictionary<string,bool>();
				for( int i = 0 ; i < numRows;i++ ){
					// matchId is the primary key, so Add never meets a duplicate key here.
					dictionary.Add(table.Rows[i]["matchId"] as string,true);
				}
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  dictionary ;	
	}
	
	
	/// <summary>
	/// Returns rows still flagged for upload, each wrapped in a TrainingResult built with the
	/// current account's playerId. The result is null rather than empty when nothing is pending.
	/// </summary>
	public virtual UnityScript.Lang.Array retrievePracticeForSyncing(){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM practice WHERE syncRequired = 1" ;
			statement.itemClass = typeof(BestResultPractice) ;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  null;
			}else{
				UnityScript.Lang.Array results = new UnityScript.Lang.Array();
				for( int i = 0 ; i < numRows;i++ ){
					// playerAccount is read through accountStore inside the loop, so every wrapper
					// gets the same id only while the account is unchanged.
					results.Add(new TrainingResult(this.playerAccount.playerId, table.Rows[i]));
				}
				return results ;
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  null ;	
	}
	
	
	
	/// <summary>
	/// The key is completed with the account's gender, so the same season and tournament can hold
	/// separate results per gender. It returns null on no row or after a logged exception.
	/// </summary>
	public virtual TournamentResult retrieveTourResult( int seasonId , int tournamentId ){
		SQLStatement statement = null  ;
		TournamentResult result = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM tour WHERE seasonId = :seasonId AND tournamentId = :tournamentId AND gender = :gender"	;
			statement.parameters[":seasonId"] = seasonId ;
			statement.parameters[":tournamentId"] = tournamentId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  null;
			}else{
				result = new TournamentResult(table.Rows[0]  ) ;	
				return result ;
			}	
		}catch( Exception e ){
			result = null ;
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  null ;	
	}
	
	/// <summary>
	/// INSERT OR REPLACE on the tour key overwrites an earlier row for the same season, tournament
	/// and gender. It returns null in every case. Unlike storeTourResults it does not call
	/// clearTourCachedStats, so cached tour stats keep their earlier contents.
	/// </summary>
	public virtual object storeTourResult( TournamentResult tournamentResult ){
		SQLStatement statement = null ;
		
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "INSERT OR REPLACE INTO tour " +
				"( seasonId, tournamentId, gender, round, points, cumlativePoints, syncRequired, rank ) " +
				"VALUES " +
				"( :seasonId, :tournamentId, :gender, :round, :points, :cumlativePoints, :syncRequired, :rank ) "	;
			statement.parameters[":seasonId"] = tournamentResult.seasonId ;
			statement.parameters[":tournamentId"] = tournamentResult.tournamentId ;
			// Gender comes from the account, not from the result object being stored.
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.parameters[":round"] = tournamentResult.round ;
			statement.parameters[":points"] = tournamentResult.points ;
			statement.parameters[":cumlativePoints"] = tournamentResult.cumlativePoints ;
		
			statement.parameters[":syncRequired"] = tournamentResult.syncRequired ;
			statement.parameters[":rank"] = tournamentResult.rank ;
		
			statement.execute();
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return null ;
	}
	
		
	/// <summary>
	/// Writes a whole list with one statement. Each item i gets its own parameter names ending in
	/// i, so for two items the VALUES part reads "(:seasonId0,…,:rank0),(:seasonId1,…,:rank1)". It
	/// returns null in every case.
	/// </summary>
	public virtual object storeTourResults( List<TournamentResult> tournamentResult ){
		SQLStatement statement = null ;
		
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			StringBuilder stringBuilder = new StringBuilder();
			string id = null ;
			int i ;
			
			i = 0 ;
			// The first pass only builds placeholder text. The second pass binds values under the
			// same suffixes, so both loops must walk the list in the same order.
			for( ; i < tournamentResult.Count ; i++ ){
				id = i.ToString();
				stringBuilder.Append("(");
				stringBuilder.Append(":seasonId").Append(id).Append(",");
				stringBuilder.Append(":tournamentId").Append(id).Append(",");
				stringBuilder.Append(":gender").Append(id).Append(",");
				stringBuilder.Append(":round").Append(id).Append(",");
				stringBuilder.Append(":points").Append(id).Append(",");
				stringBuilder.Append(":cumlativePoints").Append(id).Append(",");
				stringBuilder.Append(":syncRequired").Append(id).Append(",");
				stringBuilder.Append(":rank").Append(id);	
				stringBuilder.Append(")");
				// The comma goes only between groups, never after the last one.
				if( i < tournamentResult.Count - 1 )
					stringBuilder.Append(",");
			}
			
			i = 0 ;
			while( i < tournamentResult.Count ){
				TournamentResult tr = tournamentResult[i];
				id = i.ToString();
				statement.parameters[":seasonId"+id] = tr.seasonId ;
				statement.parameters[":tournamentId"+id] = tr.tournamentId ;
				statement.parameters[":gender"+id] = playerAccount.playerGender ;
				statement.parameters[":round"+id] = tr.round ;
				statement.parameters[":points"+id] = tr.points ;
				statement.parameters[":cumlativePoints"+id] = tr.cumlativePoints ;	
				statement.parameters[":syncRequired"+id] = tr.syncRequired ;	
				statement.parameters[":rank"+id] = tr.rank ;	
				i++;
				
			}
		
			string values = stringBuilder.ToString();
			// An empty list gives an empty values string, and no INSERT is run; the caches are
			// still cleared below.
			if( !String.IsNullOrEmpty(values ) ){
				statement.text = "INSERT OR REPLACE INTO tour " +
					"( seasonId, tournamentId, gender, round, points, cumlativePoints, syncRequired, rank ) " +
					"VALUES " +
					values;
				stringBuilder = null ;
				statement.execute();
			}		
			// After a write, cached tour stats no longer match the table, so they are dropped for
			// the next getPlayerCurrentTourStats or getAllTourPlayersCurrentTourStats call to
			// rebuild. If execute throws, control jumps to the catch and the caches stay as they
			// were.
			clearTourCachedStats();
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return null ;
	}
	
	/// <summary>
	/// Returns true whenever the DELETE runs without an exception, even if no row matched. It
	/// returns false only after a logged exception.
	/// </summary>
	public virtual bool deleteTourResult( int seasonId , int tournamentId ){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text ="DELETE from tour where " +
				"seasonId = :seasonId AND tournamentId = :tournamentId AND gender = :gender"	;
			statement.parameters[":seasonId"] = seasonId ;
			statement.parameters[":tournamentId"] = tournamentId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			return  true ;
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  false ;	
	}
	
	
	/// <summary>
	/// No catch here, so a failing statement throws to the caller before the close runs. An
	/// unmatched key updates nothing.
	/// </summary>
	public virtual void markTourSynced( int seasonId , int tournamentId , bool syncRequired ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		statement.text = 
			"UPDATE tour " +
			"SET syncRequired = :syncRequired " +
			"where gender = :gender AND tournamentId = :tournamentId AND seasonId = :seasonId"	;
		statement.parameters[":tournamentId"] = tournamentId ;
		statement.parameters[":syncRequired"] = syncRequired ;
		statement.parameters[":gender"] = playerAccount.playerGender ;
		statement.parameters[":seasonId"] = seasonId ;
		statement.execute();
		statement.sqlConnection.close();
		statement = null ;	
	}
	
	
	/// <summary>
	/// Filters tour rows by matchId, account gender and round, and wraps the first match in a
	/// TourResult. It returns null on no row or after a logged exception.
	/// </summary>
	public virtual TourResult retriveMatchRound( string matchId , int round ){
			SQLStatement statement = null  ;
			try{
				statement = new SQLStatement();
				statement.sqlConnection = connection;
				statement.text = 
					"SELECT * FROM tour WHERE matchId = :matchId AND " +
					"gender = :gender AND round = :round";
					
				statement.parameters[":matchId"] = matchId ;
				statement.parameters[":gender"] = playerAccount.playerGender ;
				statement.parameters[":round"] = round ;
				statement.execute();
				DataTable table = statement.getResult() ;
				int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
				if( numRows == 0 ){
					return  null;
				}else{
					return new TourResult(table.Rows[0]  ) ;	
				}	
			}catch( Exception e ){
				Debug.LogError( e );
			}finally{
				statement.sqlConnection.close();
				statement = null ;	
			}
			return  null ;	
	}

	/// <summary>
	/// Same shape as getAllPlayersTourPoints, but the gender is passed in, so it can read either
	/// tour. It returns null when the tournament has no rows. Only SqliteException is caught; other
	/// exceptions still close the connection in finally and then reach the caller.
	/// </summary>
	public virtual TournamentResults getGenderSpecficAllPlayersTourPoints( int seasonId , int tournamentId , string gender ){
		
		SQLStatement statement = null  ;
		TournamentResults results = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "select * from tournamentPoints " +
				"where ( seasonId = :seasonId1 AND gender = :gender1 AND tournamentId= :tournamentId1 ) "	;
			
			statement.parameters[":seasonId1"] = seasonId ;
			statement.parameters[":tournamentId1"] = tournamentId ;
			statement.parameters[":gender1"] = gender ;
			
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			int i = 0 ;
			if( numRows > 0 ){
				results = new TournamentResults();
				results.playerId = playerAccount.playerId ;
				results.matchId = tournamentId ;
				results.seasonId = seasonId ;
				// Only the exact string "female" gives "womensTour"; any other value, including
				// null, gives "mensTour".
				results.tourId = gender == "female" ? "womensTour" : "mensTour"; 
				results.results = new UnityScript.Lang.Array();
				TournamentResult tr;
				i = 0;
				for(  ;i < numRows ; i++ ){
					tr = new TournamentResult(table.Rows[ i ]); 	
					results.results.Add( tr );
				}
			}
		}catch( SqliteException e ){
			Debug.LogError( e );			
		}finally{
			statement.sqlConnection.close();	
		}
		return results ;
	}
	
	
		
		
	/// <summary>
	/// For each tour row flagged for upload, it loads that tournament's full points table via
	/// getGenderSpecficAllPlayersTourPoints. That call opens its own connection while this one is
	/// still open. The gender comes from the row, so both genders' pending tournaments are
	/// returned, and an entry is null when a flagged tournament has no tournamentPoints rows.
	/// </summary>
	public virtual UnityScript.Lang.Array retrieveTourResultsForSyncing(){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM tour WHERE syncRequired = 1" ;
			
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  null;
			}else{
				UnityScript.Lang.Array results = new UnityScript.Lang.Array();
				for( int i = 0 ; i < numRows;i++ ){
					// Season and tournament ids go through Convert.ToInt32 because the row values
					// arrive as objects.
					results.Add(this.getGenderSpecficAllPlayersTourPoints(Convert.ToInt32(table.Rows[i]["seasonId"]) , Convert.ToInt32(table.Rows[i]["tournamentId"]) , table.Rows[i]["gender"] as string ) );
				}
				return results ;
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  null ;	
	}
	
	
	/// <summary>
	/// No gender filter, so pending live results of both genders are returned. The result is null
	/// rather than empty when nothing is pending.
	/// </summary>
	public virtual UnityScript.Lang.Array retrieveLiveResultsForSyncing(){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * FROM live WHERE syncRequired = 1" ;
			
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return  null;
			}else{
				UnityScript.Lang.Array results = new UnityScript.Lang.Array();
				for( int i = 0 ; i < numRows;i++ ){
					results.Add( new LiveEventResult(table.Rows[i] ) );
				}
				return results ;
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  null ;	
	}
	
	/// <summary>
	/// Returns the next round to play: one more than the highest stored round for this matchId and
	/// the account gender. Example: a highest stored round of 3 returns 4. It returns 0 when no row
	/// comes back or after a logged exception.
	/// </summary>
	public virtual int getMatchCurrentRound( string matchId ){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "select max(round) from tour where matchId= :matchId AND gender= :gender";
			
			statement.parameters[":matchId"] = matchId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			
			statement.execute();
			DataTable table = statement.getResult() ;
			
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows == 0 ){
				return 0;
			}else{
				// The aggregate column is read by position and parsed from its text form.
				int rnd = int.Parse(table.Rows[0][table.Columns[0]].ToString());
				return rnd + 1;
			}	
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return 0 ;	
	}
	
	
	/// <summary>
	/// An empty list returns before any connection is opened. Every row is stored under the
	/// account's gender, whatever the results themselves hold.
	/// </summary>
	public virtual void storeLiveEventResults( List<LiveEventResult> results ){
		SQLStatement statement = null ;
		if( results.Count == 0 ){
			return ;	
		}
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			int i ;
			StringBuilder stringBuilder = new StringBuilder();
			string id = null ;
			i = 0 ;
			for( ; i < results.Count ; i++ ){
				id = i.ToString();
				stringBuilder.Append("(");
				stringBuilder.Append(":gender").Append(id).Append(",");
				stringBuilder.Append(":matchId").Append(id).Append(",");
				stringBuilder.Append(":position").Append(id).Append(",");
				stringBuilder.Append(":totalPlayers").Append(id).Append(",");
				stringBuilder.Append(":total").Append(id).Append(",");
				stringBuilder.Append(":state").Append(id).Append(",");
				stringBuilder.Append(":trophy").Append(id).Append(",");
				stringBuilder.Append(":message").Append(id).Append(",");
				stringBuilder.Append(":playerScore").Append(id).Append(",");
				stringBuilder.Append(":playerSets").Append(id).Append(",");
				stringBuilder.Append(":playerGames").Append(id).Append(",");
				stringBuilder.Append(":playerPoints").Append(id).Append(",");
				stringBuilder.Append(":opponentScore").Append(id).Append(",");
				stringBuilder.Append(":opponentSets").Append(id).Append(",");
				stringBuilder.Append(":opponentGames").Append(id).Append(",");
				stringBuilder.Append(":opponentPoints").Append(id).Append(",");
				stringBuilder.Append(":syncRequired").Append(id).Append(",");
				// The seen value is not a parameter. COALESCE takes 1 when a stored row for this
				// matchId and gender already has seen = 1; otherwise it uses this result's own
				// seen flag, written into the SQL as a literal "1" or "0". Because the subquery
				// reads the old row before it is replaced, a result marked seen stays seen even if
				// the incoming object says it was not.
				stringBuilder.Append(
				"COALESCE((SELECT seen FROM live "+
				"WHERE matchId = :matchId"+id+" AND gender = :gender"+id+" AND seen = 1 )," +
				(results[i].seen ? "1" : "0")+
				" )")
				;
				stringBuilder.Append(")");
				if(i < results.Count - 1 )
					stringBuilder.Append(",");
			}
			i = 0 ;			
			while( i < results.Count ){
				LiveEventResult m = results[i];
				id = i.ToString();
				statement.parameters[":gender"+id] = playerAccount.playerGender ;
				statement.parameters[":matchId"+id] = m.matchId ;
				statement.parameters[":position"+id] = m.position ;
				statement.parameters[":totalPlayers"+id] = m.totalPlayers ;
				statement.parameters[":total"+id] = m.total ;
				statement.parameters[":state"+id] = m.state ;
				// Only the trophy's handURL is stored. A missing trophy becomes an empty string.
				statement.parameters[":trophy"+id] = m.trophy == null ? String.Empty : m.trophy.handURL;
				statement.parameters[":message"+id] = m.message ;
				statement.parameters[":playerScore"+id] = m.playerScore == null ? String.Empty : m.playerScore.scoreToString();
				// The (object) cast lets the conditional mix a string and a number. With no player
				// score, the numeric columns receive an empty string instead of a number.
				statement.parameters[":playerSets"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.sets;
				statement.parameters[":playerGames"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.games;
				statement.parameters[":playerPoints"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.points;
				statement.parameters[":opponentScore"+id] = m.opponentScore == null ? String.Empty :  m.opponentScore.scoreToString();
				statement.parameters[":opponentSets"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.sets;
				statement.parameters[":opponentGames"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.games;
				statement.parameters[":opponentPoints"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.points;
				statement.parameters[":syncRequired"+id] = m.syncRequired;
				i++;
			}
			
			string values = stringBuilder.ToString();
			if( !String.IsNullOrEmpty(values ) ){
				statement.text = "INSERT OR REPLACE INTO live " +
					"( gender, matchId, position, totalPlayers, total, state"+
					", trophy, message, playerScore, playerSets"+
					",playerGames, playerPoints, opponentScore, opponentSets, opponentGames, opponentPoints"+
					",syncRequired, seen )"+
					"VALUES " +
					values;
				stringBuilder = null ;
				statement.execute();
			}		
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
		}
	}
	
	/// <summary>
	/// Looks up one live result for the account's gender. It returns null when there is none or
	/// after a logged SqliteException.
	/// </summary>
	public virtual LiveEventResult retrieveLiveEventResult( string matchId ){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * " +
				"FROM live " +
				"WHERE gender = :gender AND matchId = :matchId";
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.parameters[":matchId"] = matchId ;
			
			statement.execute();
			
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			
			if( numRows > 0 ){
				LiveEventResult item  = new LiveEventResult(table.Rows[ 0 ]); 	
				return item;
			}
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return null ;	
	}
	
	/// <summary>
	/// Returns an empty list when the account's gender has no live rows. It returns null only after
	/// a logged SqliteException.
	/// </summary>
	public virtual List<LiveEventResult> retrieveLiveEventResults(){
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * " +
				"FROM live " +
				"WHERE gender = :gender ";

			statement.parameters[":gender"] = playerAccount.playerGender ;

			statement.execute();
			
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			
			// The list is pre-sized to the row count, so building it needs no regrowth.
			List<LiveEventResult> items = new List<LiveEventResult>( numRows );
			int i ;
			if( numRows > 0 ){
				i = 0;
				for(  ;i < numRows ; i++ ){
					LiveEventResult item  = new LiveEventResult(table.Rows[ i ]); 	
					items.Add( item );
				}
			}
			return items ;
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return null ;	
	}

	/// <summary>
	/// Counts live rows of the account's gender whose LiveEventResult reports hasWon. A failed
	/// query is logged, and whatever count was reached is returned, 0 if it failed before the loop.
	/// </summary>
	public virtual int retrieveWonLiveEventsCount(){
		SQLStatement statement = null  ;
		int wonCount = 0 ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "SELECT * " +
				"FROM live " +
				"WHERE gender = :gender ";

			statement.parameters[":gender"] = playerAccount.playerGender ;

			statement.execute();
			
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			
			if( numRows > 0 ){
				int i ;
				i = 0;
				for(  ;i < numRows ; i++ ){
					LiveEventResult item  = new LiveEventResult(table.Rows[ i ]); 	
					if( item.hasWon )
						wonCount++;
				}
			}
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return wonCount ;	
	}
	
	
	/// <summary>
	/// Deletes by the result's matchId only; its other fields are not used.
	/// </summary>
	public virtual bool deleteLiveResult( LiveEventResult result ){
		return deleteLiveResult( result.matchId );
	}
	
	/// <summary>
	/// Scoped to the account's gender. It returns true whenever the DELETE runs without an
	/// exception, even if no row matched.
	/// </summary>
	public virtual bool deleteLiveResult( string matchId ){
	
		SQLStatement statement = null  ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text ="DELETE from live where " +
				"matchId = :matchId AND gender = :gender"	;
			statement.parameters[":matchId"] = matchId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			return  true ;
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  false ;	
		
	}
	
	/// <summary>
	/// The synced argument is written straight into syncRequired, so callers pass the flag's new
	/// value: false once a result has been uploaded.
	/// </summary>
	public virtual void markLiveResultSynced( string matchId , bool synced ){
		SQLStatement statement = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
		
			statement.text = 
				"UPDATE live " +
				"SET syncRequired = :syncRequired " +
				"where gender = :gender AND matchId = :matchId  "	;
			statement.parameters[":matchId"] = matchId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.parameters[":syncRequired"] = synced ;
			statement.execute();
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;
		}
	}
	
	/// <summary>
	/// Sets seen to 1. From then on storeLiveEventResults keeps it at 1 even when the same match is
	/// stored again.
	/// </summary>
	public virtual void markLiveResultSeen( string matchId ){
		SQLStatement statement = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
		
			statement.text = 
				"UPDATE live " +
				"SET seen = :seen " +
				"where gender = :gender AND matchId = :matchId  "	;
			statement.parameters[":matchId"] = matchId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.parameters[":seen"] = true ;
			statement.execute();
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;
		}	
	}
	
	
	
	
	
	
	/// <summary>
	/// Writes one completion row keyed by the tournament's season and id and the account gender. A
	/// SqliteException is logged and not rethrown.
	/// </summary>
	public virtual void updateTournamentProgress( Tournament tournament ){
		SQLStatement statement = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
		
			statement.text = 
				"INSERT OR REPLACE tournament " +
				"( seasonId, tournamentId, gender, isComplete , syncRequired)  " +
				"VALUES" +
				"( :seasonId, :tournamentId, :gender, :isComplete , :syncRequired)";
			statement.parameters[":seasonId"] = tournament.seasonId ;
			statement.parameters[":tournamentId"] = tournament.tournamentId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.parameters[":isComplete"] = tournament.isComplete ;
			statement.parameters[":syncRequired"] = tournament.syncRequired ;
			statement.execute();
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;
		}
	}
	
	
	
	/// <summary>
	/// Writes each TournamentResults group into tournamentPoints with its own INSERT OR REPLACE,
	/// then passes every row whose playerId is internalPlayerId to storeTourResults. It returns the
	/// first result of the group with the highest (seasonId, matchId). An empty list returns null
	/// before any connection is opened.
	/// </summary>
	public virtual TournamentResult storeTournamentResults( List<TournamentResults> results ){
		SQLStatement statement = null ;
		
		if( results.Count == 0 )
			return null ;
		List<TournamentResult> tourResults = new List<TournamentResult>() ;
		int seasonId = 0 ;
		int matchId = 0 ;
		int pSeasonIndex = -1 ;
		int pMatchIndex = -1 ;
		
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			int i ;
			StringBuilder stringBuilder = null;
			string id = null ;
			TournamentResults tr;
			int j ;
			i = 0 ;
			for( ; i < results.Count ; i++ ){
				
				// The placeholder text is rebuilt for each group. Parameter suffixes restart at 0,
				// so each group's bindings overwrite the same keys in statement.parameters before
				// that group's execute.
				stringBuilder = new StringBuilder();
				tr = results[ i ];
				j = 0 ;
				for( ; j < tr.results.length ; j++ ){
					id = j.ToString();
					stringBuilder.Append("(");
					stringBuilder.Append(":seasonId").Append(id).Append(",");
					stringBuilder.Append(":tournamentId").Append(id).Append(",");
					stringBuilder.Append(":gender").Append(id).Append(",");
					stringBuilder.Append(":playerId").Append(id).Append(",");
					stringBuilder.Append(":round").Append(id).Append(",");
					stringBuilder.Append(":points").Append(id).Append(",");
					stringBuilder.Append(":seedId").Append(id).Append(",");
					stringBuilder.Append(":cumlativePoints").Append(id).Append(",");
					stringBuilder.Append(":rank").Append(id);	
					stringBuilder.Append(")");
					// continue skips the comma after the last row of the group.
					if(j == tr.results.length - 1 ){
						continue ;
					}
					stringBuilder.Append(",");
				}
				
				tr = results[ i ];
				j = 0 ;
				while( j < tr.results.length ){
					
					// The comparison uses the group's seasonId and matchId, not the row's, so only
					// the first row of a group can move the choice; pMatchIndex therefore ends up
					// 0. Example: groups (season 3, match 5) then (season 3, match 7) select the
					// second group. A later season always wins over a higher match id in an
					// earlier season.
					if( seasonId < tr.seasonId ){
						seasonId = tr.seasonId ;
						matchId = tr.matchId ;
						pSeasonIndex = i ;
						pMatchIndex = j ;
					}
					
					// Reached with equal seasons; a higher match id then takes over. A group that
					// only just raised seasonId has already set matchId, so it does not match
					// twice.
					if( seasonId == tr.seasonId ){	
							
						if( matchId < tr.matchId ){
							matchId = tr.matchId ;
							pSeasonIndex = i ;
							pMatchIndex = j ;
						}	
					}			
					
					id = j.ToString();
					statement.parameters[":seasonId"+id] = tr.seasonId ;
					statement.parameters[":tournamentId"+id] = tr.matchId ;
					// Gender is derived from the group's tourId: exactly "mensTour" maps to
					// "male", anything else to "female".
					statement.parameters[":gender"+id] = tr.tourId == "mensTour" ? "male" : "female";
					TournamentResult ptr = ( tr.results[ j ] as TournamentResult );
					statement.parameters[":playerId"+id] = ptr.playerId ;
					statement.parameters[":round"+id] = ptr.round ;
					statement.parameters[":points"+id] = ptr.points ;
					statement.parameters[":seedId"+id] = ptr.seedId ;
					statement.parameters[":cumlativePoints"+id] = ptr.cumlativePoints ;	
					statement.parameters[":rank"+id] = ptr.rank ;
					// storeTourResults reads season and tournament from each collected result
					// itself, so these rows must carry their own ids.
					if( ptr.playerId == internalPlayerId )
						tourResults.Add( ptr );
					j++;
				}	
				
				string values = stringBuilder.ToString();
				if( !String.IsNullOrEmpty(values ) ){
					statement.text = "INSERT OR REPLACE INTO tournamentPoints " +
						"( seasonId, tournamentId, gender, playerId, round, points, seedId, cumlativePoints, rank )"+
						"VALUES " +
						values;
					stringBuilder = null ;
					statement.execute();
				}		
				
			}
			
			// Runs after every group is written. storeTourResults opens its own connection and
			// clears the tour caches, even when no internal-player row was collected.
			storeTourResults( tourResults );
			
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
		}
		
		// Stays null when no group had a key above the starting (0, 0), or when every group had an
		// empty results array.
		if( pSeasonIndex >= 0 && pMatchIndex >= 0 ){
			return results[ pSeasonIndex ].results[ pMatchIndex ] as TournamentResult; 
		}		
		return null ;	
	}
	
	
	
	/// <summary>
	/// Loads every player's points for one tournament of the account's gender and wraps them as a
	/// TournamentResults for the current account. It returns null when there are no rows or after a
	/// logged SqliteException.
	/// </summary>
	public virtual TournamentResults getAllPlayersTourPoints( int seasonId , int tournamentId ){
		SQLStatement statement = null  ;
		TournamentResults results = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "select * from tournamentPoints " +
				"where ( seasonId = :seasonId1 AND gender = :gender1 AND tournamentId= :tournamentId1 ) "	;
			
			statement.parameters[":seasonId1"] = seasonId ;
			statement.parameters[":tournamentId1"] = tournamentId ;
			statement.parameters[":gender1"] = playerAccount.playerGender ;
			
			statement.execute();
			DataTable table = statement.getResult() ;
			
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			int i = 0 ;
			if( numRows > 0 ){
				results = new TournamentResults();
				results.playerId = playerAccount.playerId ;
				results.matchId = tournamentId ;
				results.seasonId = seasonId ;
				results.tourId = playerAccount.female ? "womensTour" : "mensTour"; 
				results.results = new UnityScript.Lang.Array();
				TournamentResult item;
				i = 0;
				for(  ;i < numRows ; i++ ){
					item = new TournamentResult(table.Rows[ i ]); 	
					results.results.Add( item );
				}
			}
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return results ;
	}
	
	
	
	/// <summary>
	/// Assumes list is sorted by cumlativePoints descending. It moves the player to the first slot
	/// of its equal-points run, so the player ranks ahead of ties. Example: points [50, 40, 40, 40]
	/// with the player at index 3; the first 40 is at index 1, so the player moves to 1 and a clone
	/// of the old index-1 entry goes to 3.
	/// </summary>
	private void orderPlayerInSamePointsGroup( List<TournamentResult> list , int playerKey ){
		
		// A negative key means the player was not found, and the method returns untouched. Callers
		// only pass a non-negative key for a list they created, so a null list is never read.
		if( playerKey < 0 || playerKey > list.Count )
			return ;		
			
		TournamentResult playerResult = list[playerKey];
			
		int indexKey = -1 ;
		// Scans from the top and stops at the first entry with the player's points, which is the
		// start of the tie run in a descending list.
		for( int i = 0 ; i < list.Count ; i++ )
			if( list[ i ].cumlativePoints == playerResult.cumlativePoints && indexKey == -1 ){
				indexKey = i ;
				break ;
			}
		
		// When the player already heads its run, nothing changes. Otherwise the displaced entry is
		// cloned before the player's slot is overwritten.
		if( indexKey != -1 && indexKey != playerKey){
			TournamentResult tempResult  = list[indexKey].clone() ; 
			list[indexKey] = playerResult ;
			list[playerKey] = tempResult ;
		}
	}
	
		
	
	
	/// <summary>
	/// Ranks every player of the account's latest tour tournament by cumulative points and returns
	/// playerId → rank. It returns null when no rows match or after a logged SqliteException.
	/// </summary>
	public virtual Dictionary<string,int> getAllTourPlayersSeeds(){
		SQLStatement statement = null  ;
		Dictionary<string,int> rankings = null ;
		int i = 0 ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			
			// The ss subquery picks the highest tournamentId per season for the account's gender.
			// jj then takes MAX(seasonId) over those without GROUP BY, which in SQLite gives one
			// row whose other columns come from the max-season row. Example: seasons 2
			// (tournaments 1–5) and 3 (tournaments 1–2) yield season 3, tournament 2, whose
			// tournamentPoints rows are returned by points descending.
			statement.text = "SELECT tp.* , jj.tournamentId as currentTournament, jj.maxSeason  as currentSeason " +
				"FROM tournamentPoints tp " +
				"INNER JOIN ( " +
				"SELECT MAX(t.seasonId) AS maxSeason, t.tournamentId, t.gender " +
				"FROM tour t  " +
				"INNER JOIN ( " +
					"SELECT seasonId, MAX(tournamentId) AS maxtId, gender " +
					"FROM tour WHERE gender = :gender " +
					"GROUP BY seasonId " +
				") ss ON t.seasonId = ss.seasonId AND t.tournamentId = ss.maxtId  AND t.gender =ss.gender "+
			") jj ON ( jj.maxSeason =tp.seasonId  AND jj.tournamentId = tp.tournamentId ) " +
			"  AND tp.gender = jj.gender "+
			"ORDER by tp.cumlativePoints desc;";
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			TournamentResult item = null ;
			List<TournamentResult> lastTourStats = null;
			int playerPos_last = -1 ;
			
			if( numRows == 0 ){
				return null ;
			}else if( numRows > 0 ){
	
				lastTourStats = new List<TournamentResult>();
				rankings = new Dictionary<string,int>();
				
				i = 0;
				for(  ;i < numRows ; i++ ){
					item = new TournamentResult(table.Rows[ i ]); 	
					lastTourStats.Add( item );
					if( item.playerId == internalPlayerId )
						playerPos_last = lastTourStats.Count - 1;
				}
				// Puts the player first among equal-points entries before ranks are handed out, so
				// a tie is resolved in the player's favour.
				orderPlayerInSamePointsGroup( lastTourStats , playerPos_last );
				if( lastTourStats != null ){
					i = 0 ;
					for( ; i < lastTourStats.Count; i++ ){
						// Ranks come from list position, so tied players still get distinct
						// consecutive ranks. Example: points 90, 80, 80 give ranks 1, 2, 3.
						lastTourStats[i].rank = i + 1 ;
						rankings[ lastTourStats[i].playerId ] = lastTourStats[i].rank;
					}
				}
			}
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return rankings ;
	}
	
	
	/// <summary>
	/// Returns the cached map when present. Otherwise it loads the latest tournament and its
	/// predecessor for every player, ranks both by cumulative points, and caches the result keyed
	/// by current rank. With no rows it returns null and caches nothing, so the next call queries
	/// again.
	/// </summary>
	public virtual Dictionary<int,object> getAllTourPlayersCurrentTourStats(){
		SQLStatement statement = null  ;
		ProgressStore _this = this;
		int i = 0 ;
		// A cached map is handed back as the same object, which clearTourCachedStats later empties
		// in place.
		if( cachedAllPlayersTourStats != null)	return cachedAllPlayersTourStats;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			
			// Extends the getAllTourPlayersSeeds join with a predecessor: for tournament 1 it is
			// tournament 28 of the previous season, otherwise the previous id in the same season.
			// Example: latest (season 4, tournament 1) also pulls (season 3, tournament 28);
			// latest (4, 9) pulls (4, 8). Rows from both come back in one list ordered by points.
			statement.text = "SELECT tp.* , jj.tournamentId as currentTournament, jj.maxSeason  as currentSeason, " +
				"jj.prevT as previousTournament,  jj.prevS as previousSeason " +
				"FROM tournamentPoints tp "+
				"INNER JOIN ( " 	+
						"SELECT MAX(t.seasonId) AS maxSeason, t.tournamentId, " +
						"CASE  t.tournamentId WHEN 1 THEN 28 ELSE  t.tournamentId-1 END AS prevT, " +
						"CASE  t.tournamentId WHEN 1 THEN MAX(t.seasonId)-1 ELSE MAX(t.seasonId) END AS prevS, " +
						"t.gender "+ 
						"FROM tour t  " +
				 "INNER JOIN ( " 	+
				 		"SELECT seasonId, MAX(tournamentId) AS maxtId, gender " +
						"FROM tour WHERE gender = :gender " +
						"GROUP BY seasonId "+
		 		") ss ON t.seasonId = ss.seasonId AND t.tournamentId = ss.maxtId  AND t.gender =ss.gender "+
		 ") jj ON (( jj.maxSeason =tp.seasonId  AND jj.tournamentId = tp.tournamentId ) " +
		 " OR  ( jj.prevS =tp.seasonId  AND jj.prevT = tp.tournamentId )) AND tp.gender = jj.gender " + 
		 "ORDER by tp.cumlativePoints desc;";
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			TournamentResult item = null ;
			List<TournamentResult> results = null;
			List<TournamentResult> previousResults = null;
			List<TournamentResult> list = null;
			int playerPos = -1 ;
			int playerPos_last = -1 ;
			int previousSeason = -1 ;
			int previousTournament = -1 ;
			Dictionary<string,int> playerLastRankings = null ;
			if( numRows == 0 ){
				return null ;
			}else if( numRows > 0 ){
				list = new List<TournamentResult>();
				
				i = 0;
				for(  ;i < numRows ; i++ ){
					item = new TournamentResult(table.Rows[ i ]); 	
					// jj is a single row, so every returned row carries the same previous ids;
					// reading them from the first row is enough.
					if(i == 0 ){
						previousSeason = int.Parse(table.Rows[ i ]["previousSeason"].ToString()); 
						previousTournament = int.Parse(table.Rows[ i ]["previousTournament"].ToString()); 
					}
					// Rows from the predecessor go to their own list. Everything else belongs to
					// the latest tournament.
					if( item.seasonId == previousSeason && item.tournamentId == previousTournament ){
						if( previousResults == null)
							previousResults = new List<TournamentResult>();
						previousResults.Add( item );
						if( item.playerId == internalPlayerId )
							playerPos_last = previousResults.Count - 1;
					}else{
						list.Add( item );
						if( item.playerId == internalPlayerId )
							playerPos = list.Count - 1;
					}
				
				}
				// Each list gets its own tie reordering. The previous list may be null, which the
				// negative-key guard in the called method covers.
				orderPlayerInSamePointsGroup( list , playerPos );
				orderPlayerInSamePointsGroup( previousResults , playerPos_last );
				
				cachedAllPlayersTourStats = new Dictionary<int,object>();
				playerLastRankings = new Dictionary<string,int>();
				// Current entries are ranked 1..n by position. Each rank keys a new list in the
				// cache, and playerLastRankings records that rank per playerId for the next loop.
				if( list != null ){
					i = 0 ;
					for( ; i < list.Count; i++ ){
						list[i].rank = i + 1 ;
						playerLastRankings[ list[i].playerId ] = i+ 1;
						results = new List<TournamentResult>();
						results.Add( list[i] );
						cachedAllPlayersTourStats[ i + 1 ] = results ;
					}
				
				}
				// Previous entries are ranked by their own position, then appended to the list of
				// the same player's current rank.
				if( previousResults != null ){
					i = 0 ;
					for( ; i < previousResults.Count; i++ ){
						// Players present only in the previous tournament have no current rank.
						// The lookup throws, and the empty catch drops them.
						try{
							previousResults[i].rank = i + 1 ;
							(cachedAllPlayersTourStats[playerLastRankings[previousResults[ i ].playerId]] as List<TournamentResult>).Add( previousResults[ i ] );
						}catch( Exception ){
							
						}
					}
				}
				playerLastRankings.Clear();
				playerLastRankings = null ;
			}
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return cachedAllPlayersTourStats ;
	}
	
	
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// Returns the player's own tour rows for the latest tournament and its predecessor, using the
	/// same predecessor rule as getAllTourPlayersCurrentTourStats. Ordered by season, then
	/// tournament, both descending, the latest row comes first. The result is cached; it is null
	/// when nothing matches and nothing was cached.
	/// </summary>
	public virtual List<TournamentResult> getPlayerCurrentTourStats(){
		
		SQLStatement statement = null  ;
		ProgressStore _this = this;
		
		
		// A cached list is returned as the same object, which clearTourCachedStats later empties
		// in place.
		if( cachedPlayerTourStats != null)return cachedPlayerTourStats;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			
			// Reads from tour, the player's own results, not tournamentPoints, so each tournament
			// gives at most one row per gender.
			statement.text = "SELECT tp.* , jj.prevS, jj.prevT " +
				"FROM tour tp "+
				"INNER JOIN ( " 	+
						"SELECT MAX(t.seasonId) AS maxSeason, t.tournamentId, " +
						"CASE  t.tournamentId WHEN 1 THEN 28 ELSE  t.tournamentId-1 END AS prevT, " +
						"CASE  t.tournamentId WHEN 1 THEN MAX(t.seasonId)-1 ELSE MAX(t.seasonId) END AS prevS, " +
						"t.gender "+ 
						"FROM tour t  " +
				 "INNER JOIN ( " 	+
				 		"SELECT seasonId, MAX(tournamentId) AS maxtId, gender " +
						"FROM tour WHERE gender = :gender " +
						"GROUP BY seasonId "+
		 		") ss ON t.seasonId = ss.seasonId AND t.tournamentId = ss.maxtId  AND t.gender =ss.gender "+
		 ") jj ON (( jj.maxSeason =tp.seasonId  AND jj.tournamentId = tp.tournamentId ) " +
		 " OR  ( jj.prevS =tp.seasonId  AND jj.prevT = tp.tournamentId )) AND tp.gender = jj.gender " + 
		 "ORDER by tp.seasonId desc, tp.tournamentId desc;";
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			DataTable table = statement.getResult() ;
			
			
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			// The cache is created only when rows exist.
			if( numRows > 0 ){
				cachedPlayerTourStats = new List<TournamentResult>();
				for( int i  = 0 ; i < numRows ; i++ )
					cachedPlayerTourStats.Add( new TournamentResult(table.Rows[ i ]) ); 	
			}
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}
		return cachedPlayerTourStats  ;
	}
	
	
	
		

	/// <summary>
	/// Splits the player's tour rows from the latest season and the one before into two lists. Key
	/// 0 holds the latest season and key 1 holds the previous season, or null when it has no rows.
	/// The method returns null when there are no rows at all.
	/// </summary>
	public virtual Dictionary<int,object> getPlayerLastTwoSeasonsStats(){
		
		SQLStatement statement = null  ;
		Dictionary<int,object> results = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			// t2 is one row holding the highest season for the gender. Rows of that season and the
			// season before are kept, newest season first and tournaments ascending within each.
			statement.text = "select * from tour t1 INNER JOIN" +
				" (select max(seasonId)  as maxSeason, gender from tour where gender=:gender ) t2 " +
				" ON ( t2.maxSeason=t1.seasonId OR t2.maxSeason-1=t1.seasonId  ) AND t1.gender=t2.gender " +
				"ORDER by t1.seasonId DESC, t1.tournamentId;";
			statement.parameters[":gender"] = playerAccount.playerGender ;
			
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			
			if( numRows > 0 ){
				results = new Dictionary<int,object>();
				TournamentResult item = null;
				int sId = -1 ;
				List<TournamentResult> currentResults = new List<TournamentResult>();
				List<TournamentResult> previousResults = null;
				for( int i  = 0 ; i < numRows; i++ ){
					item = new TournamentResult(table.Rows[ i ]) ;
					
					// The first row belongs to the newest season, so its seasonId marks where the
					// current list ends.
					if( sId == -1 )
						sId = item.seasonId ;
					if( sId == item.seasonId )
						currentResults.Add(item);
					else{
						if( previousResults == null) previousResults = new List<TournamentResult>();	
						previousResults.Add(item);					
					}
				}	
				// The current list is always present here, because at least one row exists.
				results[0] = currentResults ;
				results[1] = previousResults;
			}
		}catch( SqliteException e ){
			Debug.LogError( e );			
		}finally{
			statement.sqlConnection.close();	
		}
		return results ;
	}
	
	
	
	/// <summary>
	/// Loads the player's tour rows for the given season plus tournament 28 of the previous season,
	/// each keyed by tournamentId. Key 0 holds the given season's map and key 1 the previous-season
	/// map, or null. The method returns null when nothing matches.
	/// </summary>
	public virtual Dictionary<int,object> getPlayerStatsBySeason( int seasonId ){
		
		SQLStatement statement = null  ;
		Dictionary<int,object> results = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			// The previous season contributes only tournament 28. Example: seasonId 5 returns
			// season 5's rows plus (season 4, tournament 28).
			statement.text = "select * from tour  " +
				"where ( seasonId = :seasonId  OR ( seasonId = :previousSeasonId AND tournamentId = 28 ) )  " +
				"AND gender=:gender " +
				"ORDER by seasonId DESC, tournamentId;";
			statement.parameters[":seasonId"] = seasonId ;
			statement.parameters[":previousSeasonId"] = seasonId - 1 ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			DataTable table = statement.getResult() ;
			
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			
			if( numRows > 0 ){
				results = new Dictionary<int,object>();
				TournamentResult item = null;
				Dictionary<int , TournamentResult> currentResults = new Dictionary<int , TournamentResult >();
				Dictionary<int , TournamentResult> previousResults = null;
				for( int i  = 0 ; i < numRows; i++ ){
					item = new TournamentResult(table.Rows[ i ]) ;
					// A second row with the same tournamentId makes Dictionary.Add throw. It is
					// logged with Debug.Log, and the first row stays.
					try{
						if( item.seasonId == seasonId )
							currentResults.Add(item.tournamentId , item);
						else{
							if( previousResults == null) previousResults = new Dictionary<int , TournamentResult >();	
							previousResults.Add(item.tournamentId , item);					
						}
					}catch( Exception ex ){
						Debug.Log( ex );
					}
				}	
				results[0] = currentResults ;
				results[1] = previousResults;
			}
		}catch( SqliteException e ){
			Debug.LogError( e );			
		}finally{
			statement.sqlConnection.close();	
		}
		return results ;
	}

	
	
	/// <summary>
	/// Records a player's round and seed. An id equal to the account's playerId is stored as
	/// internalPlayerId. INSERT OR REPLACE rewrites the whole row, so points, cumlativePoints, rank
	/// and the other unlisted columns become NULL when a row is replaced.
	/// </summary>
	public virtual void updatePlayerTournamentRound( int seasonId , string tournamentId , string playerId , int round , int seedId ){
		SQLStatement statement = null  ;
		ProgressStore _this = this;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			// tournamentId arrives as a string and goes through int.Parse; a non-numeric value
			// throws FormatException, which is not caught here.
			statement.text = "INSERT OR REPLACE INTO tournamentPoints " +
				"( seasonId, tournamentId, gender, playerId, round, seedId ) VALUES " +
				"( :seasonId, :tournamentId, :gender, :playerId, :round, :seedId )";
			statement.parameters[":seasonId"] = seasonId ;
			statement.parameters[":tournamentId"] = int.Parse(tournamentId) ;
			statement.parameters[":gender"] = _this.playerAccount.playerGender ;
			statement.parameters[":playerId"] = _this.playerAccount.playerId == playerId ? internalPlayerId : playerId ;
			statement.parameters[":round"] = round ;
			statement.parameters[":seedId"] = seedId ;
			
			statement.execute();
		}catch( SqliteException e ){
			Debug.LogError( e );			
		}finally{
			statement.sqlConnection.close();	
		}
	}
	
	/// <summary>
	/// Passes null previous ranks, so every player's cumulative total is recalculated and the 64
	/// limit has no effect.
	/// </summary>
	public virtual TournamentResults updateCumalativeTournamentPoints( int seasonId , int tournamentId ,
		Dictionary<int,int> tourPoints , UnityScript.Lang.Array opponentsArray , TournamentResult playerCurrentTournamentPoints ){
		return updateCumalativeTournamentPoints( seasonId , tournamentId , tourPoints ,
			opponentsArray , playerCurrentTournamentPoints , null ,64);
	}

	/// <summary>
	/// Recomputes cumulative points for one tournament. For each player, new cumulative = previous
	/// tournament's cumulative + this tournament's points − the same tournament's points from last
	/// season. Example: 1200 + 180 − 90 = 1290. It fills in missing opponents, ranks the player,
	/// stores everything via storeTournamentResults and returns the stored group, or null after a
	/// logged exception.
	/// </summary>
	public virtual TournamentResults updateCumalativeTournamentPoints( int seasonId , int tournamentId ,
		Dictionary<int,int> tourPoints , UnityScript.Lang.Array opponentsArray , TournamentResult playerCurrentTournamentPoints ,
		Dictionary<string,int> playerPreviousRanks , int minRankRequired ){
		SQLStatement statement = null  ;
		ProgressStore _this = this;
		int prevSeasonId = 0 ;
		int prevTournamentId = 0;
		int statsRequired = 64 ;
		List<TournamentResult> records = null ;
		TournamentResults tournamentResults = null ;
		TournamentResult pCurrentTournamentPointsProgressStored = null ;
		TournamentResult opponentResult = null ;
		Dictionary<string,int> uniqueKey = null ;
		Dictionary<string,int> pNames = null ;
		string playerUniqueName = "";
		int i = 0;
		try{
			prevSeasonId = 0;
			prevTournamentId = 0;
			// Tournament 1's predecessor is tournament 28 of the previous season; otherwise it is
			// the previous id in the same season. An id below 1 leaves both at 0.
			if( tournamentId == 1 ){
				prevSeasonId = seasonId -1 ;
				prevTournamentId = 28 ;
			}else if( tournamentId >= 2 ){
				prevSeasonId = seasonId;
				prevTournamentId = tournamentId - 1;
			}	
			
			try{
				statement = new SQLStatement();
				statement.sqlConnection = connection;
				// One query loads the three tournaments the formula needs: the predecessor, this
				// tournament last season, and this tournament this season.
				statement.text = "select * from tournamentPoints " +
					"where ( seasonId = :seasonId1 AND gender = :gender1 AND tournamentId= :tournamentId1 ) "+
					"OR ( seasonId = :seasonId2 AND gender = :gender2 AND tournamentId= :tournamentId2 ) "+
					"OR ( seasonId = :seasonId3 AND gender = :gender3 AND tournamentId= :tournamentId3 )";
							
				statement.parameters[":seasonId1"] = prevSeasonId ;
				statement.parameters[":tournamentId1"] = prevTournamentId ;
				statement.parameters[":gender1"] = _this.playerAccount.playerGender ;
				
				statement.parameters[":seasonId2"] = seasonId - 1;
				statement.parameters[":tournamentId2"] = tournamentId ;
				statement.parameters[":gender2"] = _this.playerAccount.playerGender ;
				
				statement.parameters[":seasonId3"] = seasonId ;
				statement.parameters[":tournamentId3"] = tournamentId ;
				statement.parameters[":gender3"] = _this.playerAccount.playerGender ;
				
				statement.execute();
				DataTable table = statement.getResult() ;
				
				records = new List<TournamentResult>();
				int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
				uniqueKey = new Dictionary<string,int>();
				pNames = new Dictionary<string,int>();
				i = 0;
				if( numRows > 0 ){
					i = 0;
					for(  ;i < numRows ; i++ ){
						TournamentResult temp = new TournamentResult(table.Rows[ i ]); 
						// Rows are indexed by "season_tournament_player" (see getInternalPosKey),
						// so later lookups can pick any of the three tournaments per player.
						// pNames collects every player name seen in any of them.
						uniqueKey.Add( getInternalPosKey( temp.seasonId , temp.tournamentId , temp.playerId ) , i );
						pNames[ temp.playerId ] = i ;
						records.Add( temp );
						
					}
				}
				
				playerUniqueName = "";
				PlayerConfig opponent =  null ;
				Dictionary<string,PlayerConfig> opponentsCachdConfigs = null ; 
				uint cumPoints ;
				
				// Missing keys are detected through the KeyNotFoundException thrown by the
				// dictionary indexer. The same pattern is used in every try/catch lookup below.
				try{
					// When the internal player has no row for this tournament last season,
					// opponent configs are indexed by uniqueName so missing history can fall back
					// to config values. When such a row exists, configs stay null and missing
					// history counts as 0.
					bool x = records[uniqueKey[getInternalPosKey( seasonId-1 , tournamentId , internalPlayerId )]] != null ;
					opponentsCachdConfigs = null;
				}catch( Exception ){
					opponentsCachdConfigs = new Dictionary<string,PlayerConfig >();
					i = 0 ;
					for( ; i < opponentsArray.length ; i++ ){
						PlayerConfig ok = opponentsArray[i] as PlayerConfig ;
						opponentsCachdConfigs.Add( ok.uniqueName , ok );	
					}
				}
				opponent = null ;
				int currentPlayersStatsCount = 0 ;
				int tempPoints = 0;
				int cachedPrevPoints = 0;
				int cachedCumulatedSum = 0;
				// Players seen only in the predecessor or in last season have no current-season
				// row and are skipped. currentPlayersStatsCount counts those that have one.
				foreach( string pName in pNames.Keys ){
					playerUniqueName = pName ;
					try{
						opponentResult = records[uniqueKey[getInternalPosKey( seasonId , tournamentId , playerUniqueName )]] ;
						currentPlayersStatsCount ++;
					}catch( Exception ){
						continue ;	
					}
					cumPoints = 0 ;
					// Opponents score tourPoints[round], so every round they reached must be a key
					// of tourPoints, or the exception ends in the outer catch. The internal
					// player's points come from the caller's playerCurrentTournamentPoints
					// instead.
					tempPoints = opponentResult.playerId != internalPlayerId ? tourPoints[opponentResult.round] : playerCurrentTournamentPoints.points ;
					cachedCumulatedSum = 0 ;
					// The internal player never takes values from an opponent config.
					if( opponentsCachdConfigs != null && opponentResult.playerId != internalPlayerId ){
						opponent = opponentsCachdConfigs[ playerUniqueName ];
					}else
						opponent = null ;
						
					// With no predecessor row, the carried-in total falls back to the config's
					// cumulativePoints, or 0 without a config.
					try{
						cachedCumulatedSum = (records[uniqueKey[getInternalPosKey( prevSeasonId , prevTournamentId , playerUniqueName )]]).cumlativePoints ;
					}catch( Exception ){
						if( opponent != null ) cachedCumulatedSum  = opponent.cumulativePoints;
					}
					
					cachedPrevPoints = 0;
					// This is the amount that drops out of the rolling total: what the player
					// earned at this tournament last season.
					try{
						cachedPrevPoints =  (records[uniqueKey[getInternalPosKey( seasonId-1 , tournamentId ,playerUniqueName )]]).points;	
					}catch( Exception ){
						// previousSeasonTournamentPoints is indexed from 0, so tournament 1 reads
						// element 0.
						if( opponent != null ) cachedPrevPoints  = opponent.previousSeasonTournamentPoints[tournamentId -1 ];
					}

					// With previous ranks given, only players ranked at or above minRankRequired
					// get the full update; everyone else keeps the carried-in total unchanged. The
					// dictionary must hold every player name, or the lookup throws into the outer
					// catch.
					if( playerPreviousRanks == null || 
						( playerPreviousRanks != null && playerPreviousRanks[playerUniqueName] <= minRankRequired ) )
						cumPoints = (uint)(cachedCumulatedSum + tempPoints - cachedPrevPoints);
					else
						cumPoints = (uint)cachedCumulatedSum ;
					
					// The loaded record is updated in place, so the records list now holds this
					// tournament's final values.
					opponentResult.seasonId = seasonId ;
					opponentResult.tournamentId = tournamentId ;
					opponentResult.points = tempPoints;
					opponentResult.cumlativePoints = (int)cumPoints ;
					if( opponentResult.playerId == internalPlayerId ){
						pCurrentTournamentPointsProgressStored = records[uniqueKey[getInternalPosKey( seasonId , tournamentId , playerUniqueName )]] ;
					}	
				}
				
				// When fewer than 64 players have a current row, each opponent in opponentsArray
				// without one gets a new record starting at 0 points for this tournament.
				if( currentPlayersStatsCount < statsRequired ){
					TournamentResult newResult = null ;
					PlayerConfig xp = null ;
					for( i = 0 ; i < opponentsArray.length ; i++ ){
						xp = opponentsArray[i] as PlayerConfig ;
						playerUniqueName = xp.uniqueName ;
						try{
							newResult = records[uniqueKey[getInternalPosKey( seasonId , tournamentId , playerUniqueName )]]  ;
							continue ;
						}catch( Exception ){
							newResult = new TournamentResult();
							// Adding the name to pNames lets the ranking loop below visit the new
							// record.
							pNames[playerUniqueName] = i ;
						}
						
						cumPoints = 0 ;
						tempPoints = 0 ;
						cachedCumulatedSum = 0 ;
							
						if( opponentsCachdConfigs != null && playerUniqueName != internalPlayerId ){
							opponent = opponentsCachdConfigs[ playerUniqueName ];
						}else
							opponent = null ;
						
						try{
							cachedCumulatedSum = (records[uniqueKey[getInternalPosKey( prevSeasonId , prevTournamentId , playerUniqueName )]]).cumlativePoints ;
						}catch( Exception ){
							if( opponent != null ) cachedCumulatedSum  = opponent.cumulativePoints;
						}
						
						cachedPrevPoints = 0;
						try{
							cachedPrevPoints =  (records[uniqueKey[getInternalPosKey( seasonId-1 , tournamentId , playerUniqueName )]]).points;	
						}catch( Exception ){
							if( opponent != null ) cachedPrevPoints  = opponent.previousSeasonTournamentPoints[tournamentId -1];
						}
						
						if( playerPreviousRanks == null || 
							( playerPreviousRanks != null && playerPreviousRanks[playerUniqueName] <= minRankRequired ) )
							cumPoints = (uint)(cachedCumulatedSum + tempPoints - cachedPrevPoints);
						else
							cumPoints = (uint)cachedCumulatedSum ;
						
						newResult.playerId = playerUniqueName ;
						newResult.seasonId = seasonId ;
						newResult.tournamentId = tournamentId ;
						newResult.points = tempPoints;
						newResult.cumlativePoints = (int)cumPoints ;
						if( newResult.playerId == internalPlayerId )
							pCurrentTournamentPointsProgressStored = newResult ;
						// The new record is registered under its key before the next opponent, so
						// later lookups in this method find it.
						uniqueKey.Add( getInternalPosKey( seasonId , tournamentId , playerUniqueName ) , records.Count );
						records.Add( newResult );
					
					}
				}
			}catch( SqliteException e ){
				Debug.LogError( e );
			}finally{
				statement.sqlConnection.close();
			}
			
			tournamentResults = new TournamentResults();
			tournamentResults.playerId = _this.playerAccount.playerId ;
			tournamentResults.matchId = tournamentId ;
			tournamentResults.seasonId = seasonId ;
			tournamentResults.tourId = _this.playerAccount.female ? "womensTour" : "mensTour"; 
			tournamentResults.results = new UnityScript.Lang.Array();
			
			// Rank starts at 1 and grows by one for each player with a strictly higher total.
			// Example: player at 1290, opponents at 1300, 1300 and 1290 give rank 3. If no
			// internal-player record was loaded or created, this line throws and the outer catch
			// returns null.
			pCurrentTournamentPointsProgressStored.rank = 1 ;
			tournamentResults.results.Add(pCurrentTournamentPointsProgressStored);
			foreach( string pName in pNames.Keys ){
				playerUniqueName = pName ;
				try{
					opponentResult = records[uniqueKey[getInternalPosKey( seasonId , tournamentId , playerUniqueName )]] ;
				}catch( Exception ){
					continue ;	
				}
				// Ties do not push the player down. The internal player is added once, first, and
				// skipped here.
				if( opponentResult.cumlativePoints> pCurrentTournamentPointsProgressStored.cumlativePoints ) pCurrentTournamentPointsProgressStored.rank = pCurrentTournamentPointsProgressStored.rank + 1 ;
				if( opponentResult.playerId != internalPlayerId )tournamentResults.results.Add(opponentResult);
			}
		
			List<TournamentResults> results = new List<TournamentResults>();
			results.Add( tournamentResults );
		
			// Writes every record to tournamentPoints and the player's own row to tour, which also
			// clears the tour caches.
			storeTournamentResults( results );
			// The caller's object receives the computed rank as a side effect.
			playerCurrentTournamentPoints.rank = pCurrentTournamentPointsProgressStored.rank;
			
			
		}catch( Exception e ){
			// Any exception in the whole calculation is logged, and the method returns null
			// instead of a partial result.
			Debug.LogError( e );	
			tournamentResults = null ;
		}
		return  tournamentResults;
		
	}
	
	
	/// <summary>
	/// Counts the player's tour rows for this season and the account gender with round 6 in
	/// tournaments 3, 14 or 17.
	/// </summary>
	public virtual bool hasWonPrevious4GrandSlamMatches( int seasonId ){
		SQLStatement statement = null  ;
		ProgressStore _this = this;
		TournamentResult result = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = 
				"SELECT * FROM tour WHERE seasonId = :seasonId AND gender = :gender AND round = 6 "+
				"AND ( tournamentId = 3 OR tournamentId = 14 OR  tournamentId = 17 )";
			statement.parameters[":seasonId"] = seasonId  ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			// True only when exactly three rows match, one per listed tournament given the table's
			// key. It returns false on fewer rows or after a logged exception.
			return numRows == 3 ;		
		}catch( Exception e ){
			result = null ;
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement = null ;	
		}
		return  false ;	
	
		
	}
	
	
	
	/// <summary>
	/// Builds the dictionary key used by updateCumalativeTournamentPoints. Example: season 4,
	/// tournament 12, "user" gives "4_12_user".
	/// </summary>
	private string getInternalPosKey( int seasonId , int tournamentId , string playerId ){
		return String.Format("{0}_{1}_{2}" , seasonId , tournamentId , playerId );
	}
	
	
	/// <summary>
	/// Rows are matched by seedId, not playerId, so every row of that tournament and the account
	/// gender with the given seed is updated. cumlativePoints is passed as a uint.
	/// </summary>
	public virtual void updateTournamentPoints( int seasonId , int tournamentId , 
			 int tourPoints , uint cumlativePoints , int seedId ){
		SQLStatement statement = null ;
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "UPDATE tournamentPoints " +
				"SET points = :points, cumlativePoints = :cumlativePoints "+
				"where gender=:gender AND tournamentId=:tournamentId AND " +
				" seasonId=:seasonId AND seedId=:seedId";
			statement.parameters[":seasonId"] = seasonId ;
			statement.parameters[":tournamentId"] = tournamentId ;
			statement.parameters[":gender"] = playerAccount.playerGender ;
			statement.parameters[":points"] = tourPoints ;
			statement.parameters[":cumlativePoints"] = cumlativePoints ;
			statement.parameters[":seedId"] = seedId;	
			statement.execute();
		}catch( SqliteException e ){
			
			Debug.LogError( e );	
						
		}finally{
			statement.sqlConnection.close();	
		}	
	}
	
	/// <summary>
	/// Runs once from the constructor. It must set database before anything else, because the
	/// connection property opens whatever path is stored there.
	/// </summary>
	private void init( AccountStore accountStore ){
		this.accountStore = accountStore ;
		
		try{
			// The file name is appended directly to STCommon.connectionString, so that string must
			// already end where a file name can follow.
			database = STCommon.connectionString + "progress.db"; 
			
			SQLConnection sqlConnection = new SQLConnection();			
			sqlConnection.open( database );
			
			SQLStatement statement = new SQLStatement();
			statement.sqlConnection = sqlConnection;
			// Each script uses CREATE TABLE IF NOT EXISTS, so running init on an existing database
			// leaves existing tables and rows as they are. A failing script is logged, and the
			// later scripts in the sequence do not run.
			statement.text = createScriptTour;
			statement.execute();
			statement.text = createScriptPractice;
			statement.execute();
			statement.text = createScriptDaily;
			statement.execute();
			statement.text = createScriptTournamentPoints;
			statement.execute();
			statement.text = createScriptTourRecord;
			statement.execute();
			statement.text = createScriptExhibitionMatch;
			statement.execute();
			
			
			sqlConnection.close();
		}catch( Exception e ){
			Debug.LogError( e );
		}
	}
	

	/// <summary>
	/// Finds the player's tour rows whose tournament has fewer than 64 tournamentPoints rows for
	/// that season and gender, and fills each through updateMissingTournamentScores. One statement
	/// and its connection are shared by all those calls and closed once in finally.
	/// </summary>
	public virtual void fixCorruptedTourScores( Dictionary<string,PlayerConfig> opponents ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		try{
			// Subquery j counts tournamentPoints rows per gender, season and tournament, and is
			// joined to the matching tour row, so each row carries the entry count plus the
			// player's own points and total as userPoints and userTotal.
			statement.text = "select k.points AS userPoints, k.cumlativePoints AS userTotal, * from "+
				"( select gender, seasonId, tournamentId, count(*)  AS entryCount from " +
				"tournamentPoints group by gender,seasonId, tournamentId ) j INNER JOIN "+
				" ( select * from tour ) k ON k.tournamentId = j.tournamentId AND  k.seasonId = j.seasonId "+
				"AND k.gender = j.gender;";
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			int entryCount = 0 ; 
			for( int i  = 0 ; i < numRows ; i++ ){
				entryCount = int.Parse(table.Rows[i]["entryCount"].ToString());
				// Only tournaments below 64 entries are filled in; the others are left alone.
				if( entryCount < 64 ){
					updateMissingTournamentScores( int.Parse(table.Rows[i]["userPoints"].ToString())  , 
						int.Parse(table.Rows[i]["userTotal"].ToString() ), 
						opponents , 
						table.Rows[i]["gender"] as string , 
						int.Parse(table.Rows[i]["tournamentId"].ToString()), 
						int.Parse(table.Rows[i]["seasonId"].ToString()),
						statement );
				}
			}	
		}catch( Exception e ){
			Debug.LogError( e );	
		}finally{
			statement.sqlConnection.close();
		}
	}
	
	/// <summary>
	/// Reuses the caller's statement and connection and does not close it. It loads this tournament
	/// and its predecessor, builds a group with the player first, adds entries for opponents
	/// missing from this tournament, ranks the player, and writes the group through
	/// storeTournamentResults.
	/// </summary>
	public virtual void updateMissingTournamentScores( int userPoints , int userCumlative , 
			Dictionary<string,PlayerConfig> opponents , string gender , int tournamentId , 
			int seasonId , SQLStatement statement ){
		statement.text = "select * from tournamentPoints where"+
			" ( tournamentId = :tournamentId OR tournamentId = :prevtournamentId) AND ( seasonId = :seasonId OR seasonId = :prevseasonId ) AND gender = :gender;";
		// Same predecessor rule as elsewhere: tournament 1 follows tournament 28 of the previous
		// season. Example: (season 6, tournament 1) pairs with (5, 28).
		int prevTournamentId = tournamentId != 1 ? tournamentId - 1 : 28 ;
		int prevSeasonId = tournamentId != 1 ? seasonId : seasonId - 1 ;
		statement.parameters[":gender"] = gender ;
		statement.parameters[":tournamentId"] = tournamentId ;
		statement.parameters[":prevtournamentId"] = prevTournamentId ;
		statement.parameters[":seasonId"] = seasonId ;
		statement.parameters[":prevseasonId"] = prevSeasonId ;
		
		statement.execute();
		DataTable table = statement.getResult() ;
		int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
		Dictionary<string,TournamentResult> currentRecords = new Dictionary<string,TournamentResult>();
		Dictionary<string,TournamentResult> prevRecords = new Dictionary<string,TournamentResult>();
		TournamentResult item = null ;
		TournamentResults tournamentResults = new TournamentResults();
		tournamentResults.matchId = tournamentId ;
		tournamentResults.seasonId =  seasonId ;
		tournamentResults.tourId = gender == "female" ? "womensTour" : "mensTour"; 
		tournamentResults.results = new UnityScript.Lang.Array();
		tournamentResults.syncRequired = false ;
		TournamentResult pResult = new TournamentResult();
		pResult.playerId = internalPlayerId ;
		pResult.seasonId =seasonId ;
		pResult.tournamentId = tournamentId ;
		pResult.points = userPoints;
		pResult.cumlativePoints = userCumlative ;
		tournamentResults.results.Add( pResult );
		
		int i ;
		// The query can also return rows from other combinations of the two seasons and two
		// tournaments; those match neither branch and are ignored.
		for( i = 0 ; i < numRows ; i++ ){
			item = new TournamentResult(table.Rows[i]);
			if( item.seasonId == seasonId && item.tournamentId == tournamentId)
				currentRecords.Add(item.playerId , item );
			else if( item.seasonId == prevSeasonId && item.tournamentId == prevTournamentId)
				prevRecords.Add(item.playerId , item );
		}
				
		int rank = 1 ;
		string opponentName; 
		
		foreach( string playerId in opponents.Keys ){
			opponentName = playerId ;
			// Opponents already recorded for this tournament are only counted for the rank. They
			// are not added to the group, so their rows are not rewritten.
			try{
				item = currentRecords[opponentName];
			}catch( Exception ){
				try{
					// An opponent's predecessor row is added as-is. storeTournamentResults takes
					// season and tournament from the group, so it is stored under the current
					// tournament with its old round, points and cumulative total.
					tournamentResults.results.Add(prevRecords[opponentName]);
					item = prevRecords[opponentName];
				}catch( Exception ){
					// With no history at all, an opponent gets 0 points, the seed and cumulative
					// total from its config, and is stored under this tournament.
					item = new TournamentResult();
					item.seasonId = seasonId ;
					item.tournamentId = tournamentId ;
					item.playerId = opponentName;	
					item.points = 0 ;
					item.seedId = opponents[opponentName].seed;
					item.cumlativePoints = opponents[opponentName].cumulativePoints;
					item.result = 0 ;
					tournamentResults.results.Add( item );	
				}					
			}
			// Only strictly higher totals raise the rank, so ties leave the player ahead.
			if( item.cumlativePoints > pResult.cumlativePoints )
				rank ++;
		}
		pResult.rank = rank ;
		// The player's seedId is set to the computed rank.
		pResult.seedId = rank ;
		pResult.syncRequired = false ;
		List<TournamentResults> results = new List<TournamentResults>();
		results.Add( tournamentResults );
		
		// storeTournamentResults opens its own connection while the caller's is still open, and
		// passes the player's row on to storeTourResults.
		storeTournamentResults( results );
	}
	
	
	/// <summary>
	/// Stores exhibition results as one multi-row INSERT. position is not bound, so SQLite assigns
	/// the next rowid to each row in list order. An empty list returns before any connection is
	/// opened.
	/// </summary>
	public virtual void storeExhibitionResults( List<LiveEventResult> results ){
		SQLStatement statement = null ;
		if( results.Count == 0 ){
			return ;	
		}
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			int i ;
			StringBuilder stringBuilder = new StringBuilder();
			string id = null ;
			i = 0 ;
			for( ; i < results.Count ; i++ ){
				id = i.ToString();
				stringBuilder.Append("(");
				stringBuilder.Append(":matchId").Append(id).Append(",");
				stringBuilder.Append(":syncRequired").Append(id).Append(",");
				stringBuilder.Append(":playerScore").Append(id).Append(",");
				stringBuilder.Append(":playerSets").Append(id).Append(",");
				stringBuilder.Append(":playerGames").Append(id).Append(",");
				stringBuilder.Append(":playerPoints").Append(id).Append(",");
				stringBuilder.Append(":opponentScore").Append(id).Append(",");
				stringBuilder.Append(":opponentSets").Append(id).Append(",");
				stringBuilder.Append(":opponentGames").Append(id).Append(",");
				stringBuilder.Append(":opponentPoints").Append(id).Append(",");
				stringBuilder.Append(":isForfeited").Append(id);
				stringBuilder.Append(")");
				if(i < results.Count - 1 )
					stringBuilder.Append(",");
			}
			i = 0 ;			
			while( i < results.Count ){
				LiveEventResult m = results[i];
				id = i.ToString();
				// Missing scores produce empty strings in every score column, as in the live and
				// daily writers.
				statement.parameters[":matchId"+id] = m.matchId ;
				statement.parameters[":playerScore"+id] = m.playerScore == null ? String.Empty : m.playerScore.scoreToString();
				statement.parameters[":playerSets"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.sets;
				statement.parameters[":playerGames"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.games;
				statement.parameters[":playerPoints"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.points;
				statement.parameters[":opponentScore"+id] = m.opponentScore == null ? String.Empty :  m.opponentScore.scoreToString();
				statement.parameters[":opponentSets"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.sets;
				statement.parameters[":opponentGames"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.games;
				statement.parameters[":opponentPoints"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.points;
				statement.parameters[":syncRequired"+id] = m.syncRequired;
				statement.parameters[":isForfeited"+id] = m.isForfeited;
				i++;
			}
			
			string values = stringBuilder.ToString();
			if( !String.IsNullOrEmpty(values ) ){
				// Column order here must match the placeholder order built above, one group per
				// result.
				statement.text = "INSERT OR REPLACE INTO exhibition " +
					"( matchId, syncRequired, playerScore, playerSets, playerGames, playerPoints,"+
					" opponentScore, opponentSets, opponentGames, opponentPoints, isForfeited ) "+
					"VALUES " +
					values;
				stringBuilder = null ;
				statement.execute();
			}		
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement.sqlConnection = null ;
		}
	}
	
	/// <summary>
	/// Removes every exhibition row with this matchId, since matchId is not a key there. No catch,
	/// so a failure throws to the caller.
	/// </summary>
	public virtual void deleteSyncedExhibitionResult( string matchId ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "delete from exhibition where matchId = :matchId";
		statement.parameters[":matchId"] = matchId ;
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
		
	}
	
	/// <summary>
	/// Pending exhibition results come back in insertion order because they are sorted by position.
	/// The result is null when none are pending or after a logged exception.
	/// </summary>
	public virtual List<LiveEventResult> retrieveExhibtionResultsForSyncing(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		int i ;
		List<LiveEventResult> results = null ;
		try{
			statement.text = "select * from exhibition where syncRequired = :syncRequired order by position";
			statement.parameters[":syncRequired"] = true;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows > 0 ){
				results = new List<LiveEventResult>();
				for( i = 0 ; i < numRows; i++ ){
					results.Add( new LiveEventResult(table.Rows[ i ]) ) ;
				}
			}
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement.sqlConnection = null ;
		}
		return results ;
	}
	
	/// <summary>
	/// No gender filter, so pending daily results of both genders are returned. The result is null
	/// when none are pending.
	/// </summary>
	public virtual List<LiveEventResult> retrieveDailyResultsForSyncing(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		int i ;
		List<LiveEventResult> results = null ;
		try{
			statement.text = "select * from daily where syncRequired = :syncRequired";
			statement.parameters[":syncRequired"] = true;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows > 0 ){
				results = new List<LiveEventResult>();
				for( i = 0 ; i < numRows; i++ ){
					results.Add( new LiveEventResult(table.Rows[ i ]) ) ;
				}
			}
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement.sqlConnection = null ;
		}
		return results ;
	}
	
	/// <summary>
	/// Returns only the oldest pending exhibition result, by position, or null. Callers can upload
	/// one at a time and then delete it with deleteSyncedExhibitionResult.
	/// </summary>
	public virtual LiveEventResult retrieveNextExhibtionResultsForSyncing(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		try{
			statement.text = "select * from exhibition where syncRequired = :syncRequired order by position";
			statement.parameters[":syncRequired"] = true;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows > 0 ){
				return new LiveEventResult(table.Rows[ 0 ]);
			}
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement.sqlConnection = null ;
		}
		return null ;
	}
	
	
	/// <summary>
	/// Stores daily results as one multi-row INSERT OR REPLACE keyed by gender and matchId. An
	/// empty list returns before any connection is opened.
	/// </summary>
	public virtual void storeDailyResults( List<LiveEventResult> results ){
		SQLStatement statement = null ;
		if( results.Count == 0 ){
			return ;	
		}
		try{
			statement = new SQLStatement();
			statement.sqlConnection = connection;
			int i ;
			StringBuilder stringBuilder = new StringBuilder();
			string id = null ;
			i = 0 ;
			for( ; i < results.Count ; i++ ){
				id = i.ToString();
				stringBuilder.Append("(");
				stringBuilder.Append(":matchId").Append(id).Append(",");
				stringBuilder.Append(":gender").Append(id).Append(",");
				stringBuilder.Append(":syncRequired").Append(id).Append(",");
				stringBuilder.Append(":playerScore").Append(id).Append(",");
				stringBuilder.Append(":playerSets").Append(id).Append(",");
				stringBuilder.Append(":playerGames").Append(id).Append(",");
				stringBuilder.Append(":playerPoints").Append(id).Append(",");
				stringBuilder.Append(":opponentScore").Append(id).Append(",");
				stringBuilder.Append(":opponentSets").Append(id).Append(",");
				stringBuilder.Append(":opponentGames").Append(id).Append(",");
				stringBuilder.Append(":opponentPoints").Append(id).Append(",");
				stringBuilder.Append(":isForfeited").Append(id);
				stringBuilder.Append(")");
				if(i < results.Count - 1 )
					stringBuilder.Append(",");
			}
			i = 0 ;			
			while( i < results.Count ){
				LiveEventResult m = results[i];
				id = i.ToString();
				statement.parameters[":matchId"+id] = m.matchId ;
				// Gender comes from each result, not the account, so one call can write both
				// genders.
				statement.parameters[":gender"+id] = m.gender ;
				statement.parameters[":playerScore"+id] = m.playerScore == null ? String.Empty : m.playerScore.scoreToString();
				statement.parameters[":playerSets"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.sets;
				statement.parameters[":playerGames"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.games;
				statement.parameters[":playerPoints"+id] = (m.playerScore == null) ? (object)String.Empty : m.playerScore.points;
				statement.parameters[":opponentScore"+id] = m.opponentScore == null ? String.Empty :  m.opponentScore.scoreToString();
				statement.parameters[":opponentSets"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.sets;
				statement.parameters[":opponentGames"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.games;
				statement.parameters[":opponentPoints"+id] = (m.opponentScore == null) ? (object)String.Empty : m.opponentScore.points;
				statement.parameters[":syncRequired"+id] = m.syncRequired;
				statement.parameters[":isForfeited"+id] = m.isForfeited;
				i++;
			}
			
			string values = stringBuilder.ToString();
			if( !String.IsNullOrEmpty(values ) ){
				statement.text = "INSERT OR REPLACE INTO daily " +
					"( matchId, gender, syncRequired, playerScore, playerSets, playerGames, playerPoints,"+
					" opponentScore, opponentSets, opponentGames, opponentPoints, isForfeited ) "+
					"VALUES " +
					values;
				stringBuilder = null ;
				statement.execute();
			}		
		}catch( SqliteException e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement.sqlConnection = null ;
		}
	}
	
	/// <summary>
	/// Looks up one daily result for the account's gender. It returns null when there is none or
	/// after a logged exception.
	/// </summary>
	public virtual LiveEventResult retrieveDailyResult( string matchId ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		
		try{
			statement.text = "select * from daily where matchId = :matchId and gender = :gender";
			statement.parameters[":matchId"] = matchId;
			statement.parameters[":gender"] = playerAccount.playerGender;
			statement.execute();
			DataTable table = statement.getResult() ;
			int numRows = (table.Rows == null) ? 0 : table.Rows.Count ;
			if( numRows > 0 ){
				return new LiveEventResult(table.Rows[ 0 ]);
			}
		}catch( Exception e ){
			Debug.LogError( e );
		}finally{
			statement.sqlConnection.close();
			statement.sqlConnection = null ;
		}
		return null ;
	}
	
	/// <summary>
	/// Gender is passed in, so rows of the other gender can be removed after upload.
	/// </summary>
	public virtual void deleteSyncedDailyResult( string matchId , string gender ){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "delete from daily where matchId = :matchId and gender = :gender";
		statement.parameters[":matchId"] = matchId ;
		statement.parameters[":gender"] = gender ;
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	
	/// <summary>
	/// Empties every table this class writes except live, which only flushLiveProgress clears. The
	/// tour table is deleted twice, first inside flushTournamentProgress and again in
	/// flushTourProgress, and the second of those clears the tour caches.
	/// </summary>
	public virtual void flush(){
		flushTournamentProgress();
		flushTourProgress();
		flushPracticeProgress();
		flushTourRecord();
		flushExhibition();
		flushDaily();
	}
	
	/// <summary>
	/// Like flush, but exhibition rows are kept.
	/// </summary>
	public virtual void reset(){
		flushTournamentProgress();
		flushTourProgress();
		flushPracticeProgress();
		flushTourRecord();
		flushDaily();
	}
	
	
	public virtual void flushExhibition(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM exhibition";
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	public virtual void flushDaily(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM daily";
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	/// <summary>
	/// Deletes both tour tables. Unlike flushTourProgress it does not clear the cached tour stats.
	/// </summary>
	public virtual void flushTournamentProgress(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM tour";
		statement.execute();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM tournamentPoints";
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	/// <summary>
	/// Clears the tour caches after the delete, so no cached stats outlive the rows.
	/// </summary>
	public virtual void flushTourProgress(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM tour";
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
		// Runs only after the delete succeeds, since an exception from execute ends the method
		// first.
		clearTourCachedStats();
	}
	
	/// <summary>
	/// Any exception, including a missing table, is ignored.
	/// </summary>
	public virtual void flushTourRecord(){
		try{
			SQLStatement statement = new SQLStatement();
			statement.sqlConnection = connection;
			statement.text = "DELETE FROM tourRecord";
			statement.execute();
		}catch( Exception ){
			
		}
	}
	
	/// <summary>
	/// No catch, so a failing delete throws to the caller.
	/// </summary>
	public virtual void flushPracticeProgress(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM practice";
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	
	/// <summary>
	/// Not called by flush or reset; live rows survive both.
	/// </summary>
	public virtual void flushLiveProgress(){
		SQLStatement statement = new SQLStatement();
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM live";
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	/// <summary>
	/// Clears the cached lists in place before dropping the references. Any caller still holding a
	/// list returned by getPlayerCurrentTourStats or getAllTourPlayersCurrentTourStats sees it
	/// emptied too.
	/// </summary>
	public virtual void clearTourCachedStats(){
		if( cachedPlayerTourStats != null ){
			cachedPlayerTourStats.Clear();
			cachedPlayerTourStats = null ;
		}
		
		if( cachedAllPlayersTourStats != null ){
			int key;
			List<TournamentResult> list;
			// Each cached value is one per-rank list built by getAllTourPlayersCurrentTourStats.
			foreach( int _key in cachedAllPlayersTourStats.Keys ){
				key = _key;
				list = (cachedAllPlayersTourStats[key] as List<TournamentResult>);
				list.Clear();
				list = null;
			}
			cachedAllPlayersTourStats.Clear();
			cachedAllPlayersTourStats = null ;
		}
	}
	
	
	
	
	/// <summary>
	/// Deletes the account gender's tour and tournamentPoints rows older than the previous season.
	/// Example: currentSeasonId 5 deletes seasons 3 and below and keeps 4 and 5. One statement runs
	/// both deletes, with the parameters bound again before the second. The tour caches are not
	/// cleared here.
	/// </summary>
	public virtual void flushOldSeasonsStats( int currentSeasonId ){
		SQLStatement statement = new SQLStatement();
		ProgressStore _this =this;
		statement.sqlConnection = connection;
		statement.text = "DELETE FROM tour where seasonId <= :seasonId AND gender = :gender";
		// "<=" with current − 2 keeps exactly the current and previous seasons.
		statement.parameters[":seasonId"] = currentSeasonId - 2 ;
		statement.parameters[":gender"] = _this.playerAccount.playerGender;
		statement.execute();
		statement.text = "DELETE FROM tournamentPoints where seasonId <= :seasonId AND gender = :gender";
		statement.parameters[":seasonId"] = currentSeasonId - 2 ;
		statement.parameters[":gender"] = _this.playerAccount.playerGender;
		statement.execute();
		statement.sqlConnection.close();
		statement.sqlConnection = null ;
	}
	
	
	/// <summary>
	/// Each read opens a new connection to database. Assigning it to a statement's sqlConnection is
	/// what opens it, so every such assignment needs its own close.
	/// </summary>
	public virtual SQLConnection connection {
		get{
			SQLConnection sqlConnection = new SQLConnection();			
			sqlConnection.open( database );
			return sqlConnection;
		}	
	}

	/// <summary>
	/// Probes the tour table by selecting seasonId on the caller's statement. Only when that raises
	/// a SqliteException is the table dropped; a probe that succeeds changes nothing.
	/// </summary>
	public virtual void dropTourTables( SQLStatement statement ){
		try{
			statement.text = "select seasonId from tour;";
			statement.execute();
		}catch( SqliteException ){
			statement.text = "DROP TABLE IF EXISTS tour;";
			statement.execute();
		}	
	}


}
