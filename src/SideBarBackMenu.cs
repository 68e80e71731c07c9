/// <summary>
/// A serializable set of four menu targets, with None when no target applies.
/// </summary>
[System.Serializable]
public enum SideBarBackMenu{
	MainMenu,
	EnergyPanel,
	CustomizeMenu,
	None
}
