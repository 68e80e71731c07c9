/*
 * Records a quantity of a tour consumable used in a season and tournament. It is built either from
 * separate values or from a string of six fields separated by dataSplitter.
 */
using System;
using Boo.Lang;

[Serializable]
public class TourRecord
{

	[Serializable]
	public enum TourConsumable
	{
		TOKENS = 1,
		WILDCARDS = 2
    }
    [NonSerialized]
    public static string dataSplitter = ";*;";

	public string seasonId;

	public string tournamentId;

	public int isFemale;

	public int consumed;

	public int quantity;

	public int syncRequired;

	public TourRecord(string seasonId, string tournamentId, int isFemale, TourConsumable consumed, int quantity, int syncRequired)
	{
		init(seasonId, tournamentId, isFemale, consumed, quantity, syncRequired);
	}

	/// <summary>
	/// Needs exactly six parts: "3;*;12;*;0;*;1;*;5;*;1" gives consumed 1 and quantity 5. Any other
	/// count yields empty ids and zeros, while a non-numeric part throws. The consumed number is
	/// stored as read, without the mapping in consumableType.
	/// </summary>
	public TourRecord(string data)
	{
		string[] splittedData = data.Split(new string[]{dataSplitter}, StringSplitOptions.None);
		if (splittedData.Length == 6) {
			seasonId = splittedData [0];
			tournamentId = splittedData [1];
			isFemale = System.Convert.ToInt32 (splittedData [2]);
			consumed = System.Convert.ToInt32 (splittedData [3]);
			quantity = System.Convert.ToInt32 (splittedData [4]);
			syncRequired = System.Convert.ToInt32 (splittedData [5]);
		} else
			init (string.Empty, string.Empty, 0, 0, 0, 0);
	}

	void init(string seasonId, string tournamentId, int isFemale, TourConsumable consumed, int quantity, int syncRequired)
	{
		this.seasonId = seasonId;
		this.tournamentId = tournamentId;
		this.isFemale = isFemale;
		this.consumed = consumableType(consumed);
		this.quantity = quantity;
		this.syncRequired = syncRequired;
    }
    /// <summary>
    /// Keeps TOKENS as 1 and WILDCARDS as 2, and turns any other value, such as the 0 used by the
    /// fallback, into 0.
    /// </summary>
    int consumableType(TourConsumable tourConsumable)
    {
        switch (tourConsumable)
        {
        case TourConsumable.TOKENS:
            return (int)TourConsumable.TOKENS;
        case TourConsumable.WILDCARDS:
            return (int)TourConsumable.WILDCARDS;
        default:
            return 0;
        }

    }
}
