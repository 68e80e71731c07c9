/// <summary>
/// Callable types of the converted Boo code, passed to signals as listeners.
/// </summary>
public static class CompilerGenerated
{
	public delegate void fy();

	public delegate void gf(string value);

	public delegate void hm(PurchaseManager.PurchaseState status, string iapId);
}
