/*
 * Routes round lookups to the five-round or six-round tables by totalRounds: exactly 6 picks the
 * six-round table and any other value picks the five-round one. Round numbers are enum positions
 * that differ between the two tables, so the same totalRounds must be used when turning a round
 * into a name and back.
 */
using System;
using Boo.Lang;
/// <summary>
/// Tour progress.
/// </summary>
[System.Serializable]
public class TourProgress
{
	#region Inner Classes
	
	/// <summary>
	/// Gives the int for each stage in the chosen scheme, so QF(5) returns 2 and QF(6) returns 3.
	/// </summary>
	[System.Serializable]
	public class Round
	{
		static public int R1(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.R1;
			return (int)TourProgress6Rounds.Round.R1;
		}
		static public int R2(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.R2;
			return (int)TourProgress6Rounds.Round.R2;
		}
		static public int R3(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.R2;
			return (int)TourProgress6Rounds.Round.R3;
		}
		static public int QF(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.QF;
			return (int)TourProgress6Rounds.Round.QF;
		}
		static public int SF(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.SF;
			return (int)TourProgress6Rounds.Round.SF;
		}
		static public int F(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.F;
			return (int)TourProgress6Rounds.Round.F;
		}
		static public int Finish(int totalRounds) {
			if (totalRounds != 6) 
				return (int)TourProgress5Rounds.Round.Finish;
			return (int)TourProgress6Rounds.Round.Finish;
		}
	}
	
	#endregion
	
	/// <summary>
	/// The int is cast straight to the enum and used as an array index, so a value outside the
	/// table, such as 7 with 6 rounds, throws.
	/// </summary>
	static public string roundName(int round, int totalRounds)
	{
		if (totalRounds != 6) 
			return TourProgress5Rounds.roundName((TourProgress5Rounds.Round)round);
		return TourProgress6Rounds.roundName((TourProgress6Rounds.Round)round);
	}

	/// <summary>
	/// An unknown name maps to R1, which is 0 in either scheme.
	/// </summary>
	static public int roundEnum(string roundName, int totalRounds)
	{
		if (totalRounds != 6) 
			return (int)TourProgress5Rounds.roundEnum(roundName);
		return (int)TourProgress6Rounds.roundEnum(roundName);
	}
	
	static public string roundTitle(int round, int totalRounds)
	{
		if (totalRounds != 6) 
			return TourProgress5Rounds.roundTitle(round);
		return TourProgress6Rounds.roundTitle(round);
	}
	
	static public string roundIntro(int round, int totalRounds)
	{
		if (totalRounds != 6) 
			return TourProgress5Rounds.roundIntro((TourProgress5Rounds.Round)round);
		return TourProgress6Rounds.roundIntro((TourProgress6Rounds.Round)round);
	}
}
