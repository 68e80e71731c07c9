/// <summary>
/// Declares the game-mode ids as string constants and classifies an id by comparing it against
/// them. Drills come in three kinds, timing, placement and service, at six tiers for each gender,
/// and boss matches come at four tiers for each gender. Each predicate is a chain of == tests over
/// a fixed subset, so a new id only takes part where it is added by hand, in every predicate and in
/// the getFlurryLevelFor switch. An id that none of them lists gets false from every predicate, 0
/// from getFlurryLevelFor and null from getPracticeLevelNumber.
/// </summary>
[System.Serializable]
public class GameModes {
	
	/// <summary>
	/// These ids and the tutorial, tour, daily and exhibition ids below appear in no predicate and
	/// no switch case here, so each of them classifies as false and maps to level 0.
	/// </summary>
	public const string test = "test";
	public const string practice = "practice";
	
	
	public const string tutorialMale = "tutorial1";
	public const string tutorialFemale = "tutorial2";
	
	
	
	public const string tour = "tour";
	public const string daily = "daily";

	public const string exhibition = "exhibition";
	
	
	
	
	/// <summary>
	/// Every drill id carries F or M, so the male and female versions never collide, and
	/// gender-neutral predicates such as isTiming must list both sets.
	/// </summary>
	public const string timingNoviceFemale = "practiceF1";
	public const string timingIntermediateFemale = "newpracticeF5";
	public const string timingAdvanceFemale = "newpracticeF9";
	public const string timingNovice2Female = "practiceF13";
	public const string timingIntermediate2Female = "newpracticeF17";
	public const string timingAdvanced2Female = "newpracticeF20";
	
	public const string placementNoviceFemale = "practiceF2";
	public const string placementIntermediateFemale = "newpracticeF6";
	public const string placementAdvanceFemale = "newpracticeF10";
	public const string placementNovice2Female = "practiceF14";
	public const string placementIntermediate2Female = "newpracticeF18";
	public const string placementAdvanced2Female = "newpracticeF21";
	
	public const string serviceNoviceFemale = "practiceF3";
	public const string serviceIntermediateFemale = "newpracticeF7";
	public const string serviceAdvanceFemale = "newpracticeF11";
	public const string serviceNovice2Female = "practiceF15";
	public const string serviceIntermediate2Female = "newpracticeF19";
	public const string serviceAdvanced2Female = "newpracticeF22";
	
	
	
	public const string timingNoviceMale = "practiceM1";
	public const string timingIntermediateMale = "newpracticeM5";
	public const string timingAdvanceMale = "newpracticeM9";
	public const string timingNovice2Male = "practiceM13";
	public const string timingIntermediate2Male = "newpracticeM17";
	public const string timingAdvanced2Male = "newpracticeM20";
	
	public const string placementNoviceMale = "practiceM2";
	public const string placementIntermediateMale = "newpracticeM6";
	public const string placementAdvanceMale = "newpracticeM10";
	public const string placementNovice2Male = "practiceM14";
	public const string placementIntermediate2Male = "newpracticeM18";
	public const string placementAdvanced2Male = "newpracticeM21";
	
	public const string serviceNoviceMale = "practiceM3";
	public const string serviceIntermediateMale = "newpracticeM7";
	public const string serviceAdvanceMale = "newpracticeM11";
	public const string serviceNovice2Male = "practiceM15";
	public const string serviceIntermediate2Male = "newpracticeM19";
	public const string serviceAdvanced2Male = "newpracticeM22";	

	/// <summary>
	/// Boss ids use odd numbers for female and even numbers for male, but the code never parses
	/// them; each one is listed by name.
	/// </summary>
	public const string bossNoviceFemale = "club1";
	public const string bossIntermediateFemale = "club3";
	public const string bossAdvanceFemale = "club5";
	public const string bossFinalFemale = "club7";
	
	public const string bossNoviceMale = "club2";
	public const string bossIntermediateMale = "club4";
	public const string bossAdvanceMale = "club6";
	public const string bossFinalMale = "club8";
	
	/// <summary>
	/// True for 22 ids: the 18 female drills and the 4 female bosses. tutorialFemale and every
	/// other non-drill id give false, so a false result does not by itself mean a male mode.
	/// </summary>
	public static bool isFemale(string id) {
		return id == timingNoviceFemale ||
			id == timingNovice2Female ||
			id == timingIntermediateFemale ||
			id == timingIntermediate2Female ||
			id == timingAdvanceFemale ||
			id == timingAdvanced2Female ||
			id == placementNoviceFemale ||
			id == placementNovice2Female ||
			id == placementIntermediateFemale ||
				id == placementIntermediate2Female ||
			id == placementAdvanceFemale ||
			id == placementAdvanced2Female ||
			id == serviceNoviceFemale ||
			id == serviceNovice2Female ||
			id == serviceIntermediateFemale ||
				id == serviceIntermediate2Female ||
			id == serviceAdvanceFemale ||
			id == serviceAdvanced2Female ||
			id == bossNoviceFemale ||
			id == bossIntermediateFemale ||
			id == bossAdvanceFemale ||
			id == bossFinalFemale;
	}
	
	/// <summary>
	/// Twelve ids, six per gender; boss ids never count as timing.
	/// </summary>
	public static bool isTiming( string id ) {
		return id == timingNoviceFemale ||
			id == timingIntermediateFemale ||
			id == timingAdvanceFemale ||
			id == timingNovice2Female ||
			id == timingIntermediate2Female ||
			id == timingAdvanced2Female ||
			id == timingNoviceMale ||
			id == timingIntermediateMale ||
			id == timingAdvanceMale ||
			id == timingNovice2Male ||
			id == timingIntermediate2Male ||
			id == timingAdvanced2Male;
	}
	
	/// <summary>
	/// Same shape as isTiming, over the twelve placement ids.
	/// </summary>
	public static bool isPlacement(string id) {
		return  id == placementNoviceFemale ||
			id == placementIntermediateFemale ||
			id == placementAdvanceFemale ||
			id == placementNovice2Female ||
			id == placementIntermediate2Female ||
			id == placementAdvanced2Female ||
			id == placementNoviceMale ||
			id == placementIntermediateMale ||
			id == placementAdvanceMale ||
			id == placementNovice2Male ||
			id == placementIntermediate2Male ||
			id == placementAdvanced2Male;
	}
	
	/// <summary>
	/// Twelve service ids; listing the male set first changes nothing, since any match returns
	/// true.
	/// </summary>
	public static bool isService(string id) {
		return  id == serviceNoviceMale ||
			id == serviceIntermediateMale ||
			id == serviceAdvanceMale ||
			id == serviceNovice2Male ||
			id == serviceIntermediate2Male ||
			id == serviceAdvanced2Male ||
			id == serviceNoviceFemale ||
			id == serviceIntermediateFemale ||
			id == serviceAdvanceFemale ||
			id == serviceNovice2Female ||
			id == serviceIntermediate2Female ||
			id == serviceAdvanced2Female;
	}
	
	/// <summary>
	/// The first-ladder tier predicates test eight ids each, three drills per gender plus that
	/// tier's boss. isAdvanced2, isIntermediate2 and isNovice2 test six ids each, because no boss
	/// id belongs to a *2 tier.
	/// </summary>
	public static bool isAdvance(string id) {
		return id == serviceAdvanceMale ||
			id == placementAdvanceMale ||
			id == timingAdvanceMale ||
			id == bossAdvanceMale ||
			id == serviceAdvanceFemale ||
			id == placementAdvanceFemale ||
			id == timingAdvanceFemale ||
			id == bossAdvanceFemale;
	}
	
	public static bool isAdvanced2(string id) {
		return id == serviceAdvanced2Male ||
			id == placementAdvanced2Male ||
			id == timingAdvanced2Male ||
			id == serviceAdvanced2Female ||
			id == placementAdvanced2Female ||
			id == timingAdvanced2Female;
	}
	
	public static bool isIntermediate(string id) {
		return id == serviceIntermediateMale ||
			id == placementIntermediateMale ||
			id == timingIntermediateMale ||
			id == bossIntermediateMale ||
			id == serviceIntermediateFemale ||
			id == placementIntermediateFemale ||
			id == timingIntermediateFemale ||
			id == bossIntermediateFemale;
	}
	
	public static bool isIntermediate2(string id) {
		return id == serviceIntermediate2Male ||
			id == placementIntermediate2Male ||
			id == timingIntermediate2Male ||
			id == serviceIntermediate2Female ||
			id == placementIntermediate2Female ||
			id == timingIntermediate2Female;
	}
	
	public static bool isNovice(string id) {
		return id == serviceNoviceMale ||
			id == placementNoviceMale ||
			id == timingNoviceMale ||
			id == bossNoviceMale ||
			id == serviceNoviceFemale ||
			id == placementNoviceFemale ||
			id == timingNoviceFemale ||
			id == bossNoviceFemale;
	}
	
	public static bool isNovice2(string id) {
		return id == serviceNovice2Male ||
			id == placementNovice2Male ||
			id == timingNovice2Male ||
			id == serviceNovice2Female ||
			id == placementNovice2Female ||
			id == timingNovice2Female;
	}
	
	/// <summary>
	/// True for the 18 second-ladder drill ids; never for a boss, since none of the three
	/// predicates it combines lists one.
	/// </summary>
	public static bool isLevel2(string id) {
		return isNovice2(id) || isIntermediate2(id) || isAdvanced2(id); 
	}
	
	/// <summary>
	/// All eight boss ids: four tiers for each gender.
	/// </summary>
	public static bool isBoss(string id) {
		return id == bossNoviceFemale ||
			id == bossIntermediateFemale ||
			id == bossAdvanceFemale ||
			id == bossFinalFemale ||
			id == bossNoviceMale ||
			id == bossIntermediateMale ||
			id == bossAdvanceMale ||
			id == bossFinalMale;
	}
	
	/// <summary>
	/// Final bosses appear in isBoss and isFemale but in no tier predicate, and isAdvancedBoss
	/// leaves them out; test them with isFinalBoss.
	/// </summary>
	public static bool isAdvancedBoss(string id) {
		return id == bossAdvanceMale || id == bossAdvanceFemale;
	}
	
	public static bool isFinalBoss(string id) {
		return id == bossFinalFemale || id == bossFinalMale;
	}
	
	
	/// <summary>
	/// Gives a gender-independent number from 1 to 22, so a male id and its female twin always
	/// return the same value. The numbers run in blocks of seven per tier, in the order novice,
	/// intermediate, advanced: timing, placement and service, then their *2 versions, then the
	/// boss. Example: serviceIntermediate2Male starts from the intermediate block at 8, adds 2 for
	/// service to reach 10, then adds 3 for the *2 version, giving 13. The final bosses take 22.
	/// Any other id returns 0.
	/// </summary>
	public static int getFlurryLevelFor(string gameMode) {
		switch (gameMode) {			
			case (timingNoviceFemale): 			return 1;			
			case (timingIntermediateFemale): 	return 8;
			case (timingAdvanceFemale): 		return 15;
			case (timingNovice2Female):			return 4;			
			case (timingIntermediate2Female):	return 11;
			case (timingAdvanced2Female):		return 18;
			
			case (placementNoviceFemale): 		return 2;			
			case (placementIntermediateFemale): return 9;
			case (placementAdvanceFemale): 		return 16;
			case (placementNovice2Female):		return 5;			
			case (placementIntermediate2Female):return 12;
			case (placementAdvanced2Female):	return 19;
			
			case (serviceNoviceFemale): 		return 3;			
			case (serviceIntermediateFemale): 	return 10;
			case (serviceAdvanceFemale): 		return 17;
			case (serviceNovice2Female):		return 6;			
			case (serviceIntermediate2Female):	return 13;
			case (serviceAdvanced2Female):		return 20;

			case (timingNoviceMale): 			return 1;			
			case (timingIntermediateMale): 		return 8;
			case (timingAdvanceMale): 			return 15;
			case (timingNovice2Male):			return 4;			
			case (timingIntermediate2Male):		return 11;
			case (timingAdvanced2Male):			return 18;
			
			case (placementNoviceMale): 		return 2;			
			case (placementIntermediateMale): 	return 9;
			case (placementAdvanceMale): 		return 16;
			case (placementNovice2Male):		return 5;			
			case (placementIntermediate2Male): 	return 12;
			case (placementAdvanced2Male):		return 19;
			
			case (serviceNoviceMale): 			return 3;			
			case (serviceIntermediateMale): 	return 10;
			case (serviceAdvanceMale): 			return 17;
			case (serviceNovice2Male):			return 6;			
			case (serviceIntermediate2Male): 	return 13;
			case (serviceAdvanced2Male):		return 20;

			case (bossNoviceFemale):			return 7;
			case (bossIntermediateFemale):		return 14;
			case (bossAdvanceFemale):			return 21;
			case (bossFinalFemale):				return 22;
			
			case (bossNoviceMale):				return 7;
			case (bossIntermediateMale):		return 14;
			case (bossAdvanceMale):				return 21;			
			case (bossFinalMale):				return 22;			
		}
		
		return 0;
	}
	

	
	/// <summary>
	/// Returns the getFlurryLevelFor number as a string, but only for the novice block, 1 to 7.
	/// Every intermediate, advanced or non-drill id returns null, so callers must check for null
	/// before using the text.
	/// </summary>
	public static string getPracticeLevelNumber(string id) {
		if( id == timingNoviceMale || id == timingNoviceFemale ) {
			return "1";
		}
		if( id == placementNoviceMale || id == placementNoviceFemale ) {
			return "2";
		}
		if( id == serviceNoviceMale || id == serviceNoviceFemale ) {
			return "3";
		}
		
		if( id == timingNovice2Male || id == timingNovice2Female ) {
			return "4";
		}
		if( id == placementNovice2Male || id == placementNovice2Female ) {
			return "5";
		}
		if( id == serviceNovice2Male || id == serviceNovice2Female ) {
			return "6";
		}
		if( id == bossNoviceMale || id == bossNoviceFemale ) {
			return "7";
		}
		
		return null;
	}
}
