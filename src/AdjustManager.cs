using UnityEngine;

/// <summary>
/// Wraps the Adjust attribution calls. No attribution SDK is linked, so events go to the log.
/// </summary>
public static class AdjustManager
{
	public static void PurchaseEvent(string token, double price, string currency, string receipt, string transactionId)
	{
		Debug.Log("Adjust: purchase " + token + " " + price + " " + currency + " " + transactionId);
	}
}
