/// <summary>
/// Converts between racquet ids, store purchase ids and localised text. purchaseIdFromRacquetId and
/// racquetIdFromPurchaseId undo each other over the eight listed racquets, with standard paired
/// with string.Empty. The display name and the description come from StringsStore keys chosen by
/// id.
/// </summary>
[System.Serializable]
public class Racquets {
	
	public Racquets() {

	}
	
	/// <summary>
	/// Unknown ids also return string.Empty, the same as standard, so an empty result does not
	/// distinguish standard from an unknown id.
	/// </summary>
	public static string purchaseIdFromRacquetId( string racquetId ) {
		switch( racquetId ) {		
			case "standard": 	return string.Empty;
			case "cheetah": 	return "racquetCheetah";
			case "sI135": 		return "racquetStandard";
			case "proPower": 	return "racquetPower";
			case "proAccura": 	return "racquetAccuracy";
			case "ultimaGS5":	return "racquetUltima";
			case "ultimaX900":	return "racquetUltimaX";
			case "ultimaX900R":	return "racquetWB";
		}
		return string.Empty;
	}

	/// <summary>
	/// The parameter holds a purchase id. For example, racquetPower gives proPower, which
	/// purchaseIdFromRacquetId maps back to racquetPower; null or any unlisted purchase id falls
	/// back to standard.
	/// </summary>
	public static string racquetIdFromPurchaseId( string racquetId ) {
		switch( racquetId ) {			
			case "":			  return "standard";
			case "racquetCheetah": 	  	  return "cheetah";
			case "racquetStandard": 	  return "sI135";
			case "racquetPower": 		 return "proPower";
			case "racquetAccuracy": 	   return "proAccura";
			case "racquetUltima":	      return "ultimaGS5";
			case "racquetUltimaX":	       return "ultimaX900";
			case "racquetWB":	       		return "ultimaX900R";
		}
		return "standard";
	}
	
	/// <summary>
	/// The keys do not follow the order of the ids: cheetah reads racquet2Name and sI135 reads
	/// racquet1Name.
	/// </summary>
	public static string getDisplayNameFromRacquetId( string @ref ) {
		switch( @ref ) {
			case "standard": 		return StringsStore.Get("standardRacquetName");
			case "cheetah": 		return StringsStore.Get("racquet2Name");
			case "sI135": 			return StringsStore.Get("racquet1Name");
			case "proPower": 		return StringsStore.Get("racquet3Name");
			case "proAccura": 		return StringsStore.Get("racquet4Name");
			case "ultimaGS5":		return StringsStore.Get("racquet5Name");
			case "ultimaX900":		return StringsStore.Get("racquet6Name");
			case "ultimaX900R":		return StringsStore.Get("racquet7Name");
		}		
		return string.Empty;
	}
	
	/// <summary>
	/// standard has no description; ultimaX900R uses its own key instead of racquet7Description.
	/// </summary>
	public static string getDescriptionFromRacquetId( string @ref ) {
		switch( @ref ) {			
			case "standard": 		return string.Empty;
			case "cheetah": 		return StringsStore.Get("racquet2Description");
			case "sI135": 			return StringsStore.Get("racquet1Description");
			case "proPower": 		return StringsStore.Get("racquet3Description");
			case "proAccura": 		return StringsStore.Get("racquet4Description");
			case "ultimaGS5":		return StringsStore.Get("racquet5Description");
			case "ultimaX900":		return StringsStore.Get("racquet6Description");
			case "ultimaX900R":		return StringsStore.Get("displayDescriptionDominatorWB900");
		}
		return string.Empty;
	}
	
	
	/// <summary>
	/// Only ultimaX900R counts; ultimaX900 does not.
	/// </summary>
	public static bool isDominatorWB(string @ref) {
		return @ref == "ultimaX900R";	
	}
}
