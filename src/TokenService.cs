/*
 * Sends the player's tournament tokens to the server and reports the outcome as one bool on
 * onTokenSynced. SyncToken hooks handlers to three private signals, then passes those signals to
 * Server.savePlayerTokens along with the stored TokensForTournament value. Whichever handler runs
 * unhooks all three. Only a true success clears the TokenSyncRequired setting that isSyncRequired
 * reads; every failure path dispatches false and leaves that setting as it was.
 */
using System;
using UnityEngine;

[Serializable]
public class TokenService
{
	private PurchaseStoreEncryptedDb purchaseStore;
	
	private SettingsStore settingsStore;
	
	private Signal1 tokenSyncSuccess;
	
	private Signal1 tokenSyncFailure;
	
	private Signal1 tokenSyncStFailure;
	
	internal readonly Signal1 _tokenSynced = new Signal1(typeof(bool));
	
	public TokenService(SettingsStore settingsStore, PurchaseStoreEncryptedDb purchaseStore)
	{
		this.purchaseStore = purchaseStore;
		this.settingsStore = settingsStore;
		this.tokenSyncSuccess = new Signal1(typeof(bool));
		this.tokenSyncFailure = new Signal1(typeof(string));
		this.tokenSyncStFailure = new Signal1(typeof(string));
	}
	
	public virtual Signal1 onTokenSynced
	{
		get
		{
			return _tokenSynced;
		}
	}
	
	public virtual void SyncToken()
	{
		this.addListeners();
		// The handlers are hooked before the request is sent, so an answer dispatched during the
		// call itself still reaches them.
		Server.savePlayerTokens(this.purchaseStore.retrieveSetting("TokensForTournament"), this.tokenSyncSuccess, this.tokenSyncFailure, this.tokenSyncStFailure);
	}
	
	private void addListeners()
	{
		this.tokenSyncSuccess.add(new SignalCallable<bool>(this.updateTokenSuccess));
		this.tokenSyncFailure.add(new SignalCallable<string>(this.updateTokenFailure));
		this.tokenSyncStFailure.add(new SignalCallable<string>(this.updateTokenStFailure));
	}
	
	private void removeListeners()
	{
		this.tokenSyncSuccess.remove(new SignalCallable<bool>(this.updateTokenSuccess));
		this.tokenSyncFailure.remove(new SignalCallable<string>(this.updateTokenFailure));
		this.tokenSyncStFailure.remove(new SignalCallable<string>(this.updateTokenStFailure));
	}
	
	private void updateTokenSuccess(bool status)
	{
		this.removeListeners();
		if (status)
		{
			// The sync flag is cleared only when the server reports true; a false status keeps the
			// tokens pending.
			this.settingsStore.store("TokenSyncRequired", 0f);
		}
		this.onTokenSynced.dispatch(status);
	}
	
	private void updateTokenFailure(string error)
	{
		Debug.Log("UpdateTokenError: " + error);
		this.removeListeners();
		// A transport failure reports false, just as a false success status does, and the sync
		// flag stays set for a later retry.
		this.onTokenSynced.dispatch(false);
	}
	
	/// <summary>
	/// The server's error text arrives as a string (Server.parseSaveTokensStFailure).
	/// </summary>
	private void updateTokenStFailure(string error)
	{
		Debug.Log("UpdateTokenStFailure: " + error);
		this.removeListeners();
		this.onTokenSynced.dispatch(false);
	}
	
	public virtual bool isSyncRequired
	{
		get
		{
			// The flag is stored as a float, and only exactly 1 counts as required, so the 0
			// stored after a successful sync reads as false.
			return this.settingsStore.retrieve("TokenSyncRequired") == 1;
		}
	}
}
