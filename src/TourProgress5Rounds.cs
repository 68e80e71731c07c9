using System;
using Boo.Lang;
/// <summary>
/// Tour progress.
/// </summary>
[System.Serializable]
public class TourProgress5Rounds
{
	#region Inner Classes
	#if STSERVER_FACEBOOK
	#else
	[System.Serializable]
	public enum Round
	{
		R1,
		R2,
		QF,
		SF,
		F,
		Finish
	}
	#endif
	#endregion
	
    [System.NonSerialized]
	static string[] roundNames = 
	{
		"round1" 
		, "round2" 
		, "quarter-final" 
		, "semi-final"
		, "runnerUp"
		, "winner"
	};
	
	static public string roundName(Round round)
	{
		return roundNames[(int)round];
	}
	
	static public Round roundEnum(string roundName)
	{
		switch (roundName)
		{
		case "round1":
			return Round.R1;
		case "round2":
			return Round.R2;
		case "quarter-final":
			return Round.QF;
		case "semi-final":
			return Round.SF;
		case "runnerUp":
			return Round.F;
		case "winner":
			return Round.Finish;
		default:
			return Round.R1;
		}
	}
	
	static public string roundTitle(int round)
	{
		string title = string.Empty;
		
		switch (round)
		{
		case (int)Round.R1 : 		title = StringsStore.Get("round1"); break;
		case (int)Round.R2 : 		title = StringsStore.Get("round2"); break;
		case (int)Round.QF : 		title = StringsStore.Get("round4"); break;
		case (int)Round.SF : 		title = StringsStore.Get("round5"); break;
		case (int)Round.F : 		title = StringsStore.Get("round6"); break;
		case (int)Round.Finish :	title = StringsStore.Get("winner"); break;
		default : 					StringsStore.Get("none"); break;
		}
		
		return title;
	}
	
	static public string roundIntro(Round round)
	{
		string intro = string.Empty;
		
		switch (round)
		{
		case Round.R1 :	 intro = StringsStore.Get("introTourRound1"); break;
		case Round.R2 :	 intro = StringsStore.Get("introTourRound2"); break;
		case Round.QF : intro = StringsStore.Get("introTourRound4"); break;
		case Round.SF : intro = StringsStore.Get("introTourRound5"); break;
		case Round.F :	 intro = StringsStore.Get("introTourRound6"); break;
		default :				 StringsStore.Get("none"); break;
		}
		
		return intro;
	}
	
	static public Round intToRound(int round)
	{
		switch (round)
		{
		case (int)Round.R1 :		return Round.R1;
		case (int)Round.R2 :		return Round.R2;
		case (int)Round.QF :		return Round.QF;
		case (int)Round.SF :		return Round.SF;
		case (int)Round.F :			return Round.F;
		case (int)Round.Finish :	return Round.Finish;
		default : 					return Round.R1;
		}
	}
}
