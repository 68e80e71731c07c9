/*
 * Holds the points awarded for each finishing stage of a tour, filled from JSON by parseJSON or
 * from a DataRow by rowToEntity. The winner value also decides Tour.totalRounds.
 */
using System;
using SimpleJSON;
using System.Data;
using Boo.Lang;

[System.Serializable]
public class TourPoints
{
	public int winner;
	public int runnerUp;
	public int semiFinal;
	public int quarterFinal;
	public int round3;
	public int round2;
	public int round;
	
	public TourPoints()
	{
	}
	
	public TourPoints(DataRow row)
	{
		rowToEntity(row);
	}
	
	static public TourPoints parseJSON(JSONClass json)
	{
		return parseJSON(json, null);
	}

	/// <summary>
	/// Any key that is missing or not an integer becomes 0 instead of failing the whole parse. An
	/// existing instance passed in is overwritten field by field.
	/// </summary>
	static public TourPoints parseJSON(JSONClass json, TourPoints tourPoints)
	{
		if (tourPoints == null){
            tourPoints = new TourPoints();
        }
		try{		
            tourPoints.winner = int.Parse(json["winner"]);
        }catch (System.Exception){
            tourPoints.winner = 0;
        }
		try{		
            tourPoints.runnerUp = int.Parse(json["runnerUp"]);
        }catch (System.Exception){
            tourPoints.runnerUp = 0;
        }
		try{		
            tourPoints.semiFinal = int.Parse(json["semiFinal"]);
        }catch (System.Exception){
            tourPoints.semiFinal = 0;
        }
		try{		
            tourPoints.quarterFinal = int.Parse(json["quarterFinal"]);
        }catch (System.Exception){
            tourPoints.quarterFinal = 0;
        }
		try{		
            tourPoints.round3 = int.Parse(json["round3"]);
        }catch (System.Exception){
            tourPoints.round3 = 0;
        }
		try{		
            tourPoints.round2 = int.Parse(json["round2"]);
        }catch (System.Exception){
            tourPoints.round2 = 0;
        }
		try{		
            tourPoints.round = int.Parse(json["round"]);
        }catch (System.Exception){
            tourPoints.round = 0;
        }
        
        return tourPoints;
	}
	
	/// <summary>
	/// Unlike parseJSON this has no fallbacks. Each column goes through its text into int.Parse, so
	/// a missing column or non-integer value throws, and fields already assigned keep their new
	/// values.
	/// </summary>
	public virtual  TourPoints rowToEntity(DataRow row)
	{
		winner = int.Parse(row["winner"].ToString());
		runnerUp = int.Parse(row["runnerUp"].ToString());
		semiFinal = int.Parse(row["semiFinal"].ToString());
		quarterFinal = int.Parse(row["quarterFinal"].ToString());
		round3 = int.Parse(row["round3"].ToString());
		round2 = int.Parse(row["round2"].ToString());
		round = int.Parse(row["round"].ToString());
		return this;
	}
}
