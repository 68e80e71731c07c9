/// <summary>
/// Result of consuming an energy drink; values start at 1.
/// </summary>
[System.Serializable]
public enum ConsumeEnergyDrinkStatus
{
	Success=1,
	NoEnergyDrinkAvialable,
	EnergyAlreadyFull,
}
