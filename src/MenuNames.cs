/// <summary>
/// String constants naming menus. Most carry the menu prefix, but clothing and blank do not, so a
/// caller that adds or strips that prefix cannot treat them like the rest.
/// </summary>
[System.Serializable]
public class MenuNames  {
	public const string practice = "menuPractice";
	public const string club = "menuClub";
	public const string live = "menuLive";
	public const string tour = "menuTour";
	public const string exhibition = "menuExhibition";
	public const string dailyChallenge = "menuDailyChallenge";
	public const string shoe = "menuShoe";
	public const string racquet = "menuRacquet";	
	public const string trophy = "menuTrophy";
	public const string friend = "menuFriend";
	public const string clothing = "clothing";
	public const string ranking = "menuRanking";
	
	
	/// <summary>
	/// The slam names differ only in a three-letter code and a four-digit suffix, with four entries
	/// for each suffix; another suffix needs new constants here.
	/// </summary>
	public const string slamAus2012 = "menuSlamAus2012";
	public const string slamFra2012 = "menuSlamFra2012";
	public const string slamEng2012 = "menuSlamEng2012";
	public const string slamUsa2012 = "menuSlamUsa2012";

	public const string slamAus2013 = "menuSlamAus2013";
	public const string slamFra2013 = "menuSlamFra2013";
	public const string slamEng2013 = "menuSlamEng2013";
	public const string slamUsa2013 = "menuSlamUsa2013";
	
	public const string blank = "blank";
	
	public const string proStore = "menuProStore";
	
	public const string garteNo = "menuGarteNo";
	public const string promo = "menuPromo";
}
