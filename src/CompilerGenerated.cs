/// <summary>
/// Callable types of the converted Boo code, passed to signals as listeners.
/// </summary>
public static class CompilerGenerated
{
	public delegate void Callable();

	public delegate void StringCallable(string value);

	public delegate void PurchaseStateCallable(PurchaseManager.PurchaseState status, string iapId);
}
