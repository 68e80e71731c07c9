/// <summary>
/// Converts between shoe ids, store purchase ids and localised name, price title and description
/// strings from StringsStore. The four shoe ids map one to one onto purchase ids, with stickBasic
/// paired with string.Empty.
/// </summary>
[System.Serializable]
public class Shoes {
	
	public Shoes() {

	}
	
	public static string purchaseIdFromShoeId( string shoeId ) {
		switch( shoeId ) {		
			case "stickBasic": {return string.Empty;}
			case "stickReact": {return "shoeStickReact";}
			case "stickSpeed": {return "shoeStickSpeed";}
			case "stickResponders": {return "shoeStickResponders";}
		}
		return string.Empty;
	}

	/// <summary>
	/// Null or an unlisted purchase id returns standard. That is not one of the four shoe ids, so
	/// the display lookups below return string.Empty for it.
	/// </summary>
	public static string shoeIdFromPurchaseId( string shoeId ) {
		switch( shoeId ) {			
			case "": 			  return "stickBasic";
			case "shoeStickReact": 	   	  return "stickReact";
			case "shoeStickSpeed": 	   	  return "stickSpeed";
			case "shoeStickResponders": 	  return "stickResponders";
		}
		return "standard";
	}
	
	public static string getDisplayNameFromShoeId( string @ref ) {
		switch( @ref ) {
			case "stickBasic": {return StringsStore.Get("shoeStickBasic");}
			case "stickReact": {return StringsStore.Get("shoeStickReact");}
			case "stickSpeed": {return StringsStore.Get("shoeStickSpeed");}
			case "stickResponders": {return StringsStore.Get("shoeStickResponders");}
		}		
		return string.Empty;
	}
	
	/// <summary>
	/// The price title is a localised string looked up by key, one for each shoe, stickBasic
	/// included.
	/// </summary>
	public static string getDisplayPriceTitleFromShoeId( string @ref ) {
		switch( @ref ) {
			case "stickBasic": {return StringsStore.Get("shoeStickBasicPrice");}
			case "stickReact": {return StringsStore.Get("shoeStickReactPrice");}
			case "stickSpeed": {return StringsStore.Get("shoeStickSpeedPrice");}
			case "stickResponders": {return StringsStore.Get("shoeStickRespondersPrice");}
		}	
		return string.Empty;
	}
	
	/// <summary>
	/// stickBasic has no description and returns string.Empty, the same as an unknown id.
	/// </summary>
	public static string getDisplayDescriptionFromShoeId( string @ref ) {
		switch( @ref ) {
			case "stickBasic": 		{return string.Empty;}
			case "stickReact": 		{return StringsStore.Get("displayDescriptionReact");}
			case "stickSpeed": 		{return StringsStore.Get("displayDescriptionSpeed");}
			case "stickResponders": 	{return StringsStore.Get("displayDescriptionResponders");}
		}
		return string.Empty;
	}
}
