/// <summary>
/// A serializable set of four side menu choices: energy, racquets, shoes and customize.
/// </summary>
[System.Serializable]
public enum SideMenuOptions{
	
	Energy,
	Racquets,
	Shoes,
	Customize
	
}
