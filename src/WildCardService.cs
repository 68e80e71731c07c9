/*
 * Uploads the purchase store's WildCardsForTournament setting to the server and reports the
 * outcome on onWildCardSynced. SyncWildCard adds one handler to each of three signals and passes
 * them to Server.savePlayerWildCards. Whichever handler fires removes all three, using fresh
 * wrappers that compare equal to the added ones. The WildCardSyncRequired setting is cleared only
 * when the server reports true, and isSyncRequired reads it back.
 */
using System;
using Boo.Lang.Runtime;
using LitJson;
using UnityEngine;

[Serializable]
public class WildCardService
{
	private PurchaseStoreEncryptedDb purchaseStore;
	
	private SettingsStore settingsStore;
	
	private Signal1 wildCardSyncSuccess;
	
	private Signal1 wildCardSyncFailure;
	
	private Signal1 wildCardSyncStFailure;
	
	internal readonly Signal1 _wildCardSynced = new Signal1(typeof(bool));
	
	public WildCardService(SettingsStore settingsStore, PurchaseStoreEncryptedDb purchaseStore)
	{
		this.purchaseStore = purchaseStore;
		this.settingsStore = settingsStore;
		this.wildCardSyncSuccess = new Signal1(typeof(bool));
		this.wildCardSyncFailure = new Signal1(typeof(string));
		this.wildCardSyncStFailure = new Signal1(typeof(JsonData));
	}
	
	public virtual Signal1 onWildCardSynced
	{
		get
		{
			return _wildCardSynced;
		}
	}
	
	public virtual void SyncWildCard()
	{
		this.addListeners();
		Server.savePlayerWildCards(this.purchaseStore.retrieveSetting("WildCardsForTournament"), this.wildCardSyncSuccess, this.wildCardSyncFailure, this.wildCardSyncStFailure);
	}
	
	private void addListeners()
	{
		this.wildCardSyncSuccess.add(new SignalCallable<bool>(this.updateWildCardSuccess));
		this.wildCardSyncFailure.add(new SignalCallable<string>(this.updateWildCardFailure));
		this.wildCardSyncStFailure.add(new SignalCallable<string>(this.updateWildCardStFailure));
	}
	
	private void removeListeners()
	{
		this.wildCardSyncSuccess.remove(new SignalCallable<bool>(this.updateWildCardSuccess));
		this.wildCardSyncFailure.remove(new SignalCallable<string>(this.updateWildCardFailure));
		this.wildCardSyncStFailure.remove(new SignalCallable<string>(this.updateWildCardStFailure));
	}
	
	private void updateWildCardSuccess(bool status)
	{
		this.removeListeners();
		// A false status leaves WildCardSyncRequired untouched but still dispatches false.
		if (status)
		{
			this.settingsStore.store("WildCardSyncRequired", 0f);
		}
		this.onWildCardSynced.dispatch(status);
	}
	
	private void updateWildCardFailure(string error)
	{
		Debug.Log(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "UpdateTokenError: ", error), typeof(string)));
		this.removeListeners();
		// Failure and stFailure both log with their own prefix and dispatch false.
		this.onWildCardSynced.dispatch(false);
	}
	
	private void updateWildCardStFailure(string jsonData)
	{
		Debug.Log(Boo.Lang.Runtime.RuntimeServices.Coerce(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", "UpdateTokenStFailure: ", jsonData.ToString()), typeof(string)));
		this.removeListeners();
		this.onWildCardSynced.dispatch(false);
	}
	
	public virtual bool isSyncRequired
	{
		get
		{
			// Only a stored value of exactly 1 counts; 0 or any other value means no sync is
			// needed.
			return this.settingsStore.retrieve("WildCardSyncRequired") == 1;
		}
	}
}
