/// <summary>
/// Declares storage for purchase records, numeric settings keyed by string id, and a saved user
/// segment.
/// </summary>
public interface PurchaseStore
{
	
	void purchase(string id);
	void remove(string id);
	bool isPurchased(string id);
	object isFirstPurchaseMade{get;}
	object purchaseMade{get;}
	void resetAllPurchases();
	
	double retrieveSetting(string id);
	void storeSetting(string id, double value);
	
	object userSegment{get;}
	void saveUserSegment(string segment);
}
