using System;
using LitJson;
using SimpleJSON;
using System.Data;
using Boo.Lang;

[System.Serializable]
public class TourRank
{
	public int week;
	public int points;
	public int worldRank;
	public int regionRank;
	public string regionName;
	public int friendsRank;
	public int impendingDeductions;
	
	public TourRank()
	{
		week = -1;
		regionName = string.Empty;
	}
	
	public TourRank(DataRow row)
	{
		week = -1;
		regionName = string.Empty;
		rowToEntity(row);
	}
	
	static public TourRank parseJSON(JsonData json)
	{
		return parseJSON(json, null);
	}
	
	static public TourRank parseJSON(JsonData json, TourRank tourRank)
	{
		if (tourRank == null)
            tourRank = new TourRank();
		try{
            tourRank.week = int.Parse(json["week"].ToString());
        }catch (System.Exception){
            tourRank.week = -1;
        }
		try{
            tourRank.points = int.Parse(json["points"].ToString());
        }catch (System.Exception){
            tourRank.points = 0;
        }
		try{
            tourRank.worldRank = int.Parse(json["worldRank"].ToString());
        }catch (System.Exception){
            tourRank.worldRank = 0;
        }
		try{
            tourRank.regionRank = int.Parse(json["regionRank"].ToString());
        }catch (System.Exception){
            tourRank.regionRank = 0;
        }
		try{
            tourRank.regionName = json["regionName"].ToString();
        }catch (System.Exception){
        }
		try{
            tourRank.friendsRank = int.Parse(json["friendsRank"].ToString());
        }catch (System.Exception){
            tourRank.friendsRank = 0;
        }
		try{
            tourRank.impendingDeductions = int.Parse(json["impendingDeductions"].ToString());
        }catch (System.Exception){
            tourRank.impendingDeductions = 0;
        }
        return tourRank;
	}
	
#if STSERVER_FACEBOOK
#else
	static public TourRank parseJSON(JSONClass json)
	{
		return parseJSON(json, null);
	}
	
	static public TourRank parseJSON(JSONClass json, TourRank tourRank)
	{
		if (tourRank == null)
            tourRank = new TourRank();
		if (json == null)
			return tourRank;
		
		try{
            tourRank.week = int.Parse(json["week"]);
        }catch (System.Exception){
            tourRank.week = -1;
        }
		try{
            tourRank.points = int.Parse(json["points"]);
        }catch (System.Exception){
            tourRank.points = 0;
        }
		try{
            tourRank.worldRank = int.Parse(json["worldRank"]);
        }catch (System.Exception){
            tourRank.worldRank = 0;
        }
		try{
            tourRank.regionRank = int.Parse(json["regionRank"]);
        }catch (System.Exception){
            tourRank.regionRank = 0;
        }
		try{
            tourRank.regionName = json["regionName"];
        }catch (System.Exception){
        }
		try{
            tourRank.friendsRank = int.Parse(json["friendsRank"]);
        }catch (System.Exception){
            tourRank.friendsRank = 0;
        }
		try{
            tourRank.impendingDeductions = int.Parse(json["impendingDeductions"]);
        }catch (System.Exception){
            tourRank.impendingDeductions = 0;
        }
        return tourRank;
	}
#endif
	
	public virtual  TourRank rowToEntity(DataRow row)
	{
		week = int.Parse(row["week"].ToString());
		points = int.Parse(row["points"].ToString());
		worldRank = int.Parse(row["worldRank"].ToString());
		regionRank = int.Parse(row["regionRank"].ToString());
		regionName = (string)row["regionName"];
		friendsRank = int.Parse(row["friendsRank"].ToString());
		impendingDeductions = int.Parse(row["impendingDeductions"].ToString());
		return this;
	}
}
