/*
 * Asks the server to reset the tour and reports the outcome through one boolean signal. It keeps a
 * resetTourSyncRequired flag in the settings store while the call is open. resetTour allows one
 * request at a time, and each of the three outcome handlers clears the flag, dispatches, then
 * releases the request.
 */
using UnityEngine;
using System;
using SimpleJSON;

[System.Serializable]
public class ResetTourService
{
	private JsonRequest resetTourServiceRequest;
	private SettingsStore settingsStore;
	internal readonly Signal1 _resetServiceSynced = new Signal1(typeof(bool));
	
	public ResetTourService(SettingsStore settingsStore)
	{
		this.settingsStore = settingsStore;

	}
	
	public virtual Signal1 onResetServiceSynced
	{
		get { return _resetServiceSynced; }
	}
	
	public virtual void resetTour()
	{
		if (resetTourServiceRequest != null) return;

		resetTourServiceRequest = new JsonRequest();
		resetTourServiceRequest.success.add(new Action<bool>(resetTourComplete));
		resetTourServiceRequest.failure.add(new Action<string>(resetTourFailed));
		resetTourServiceRequest.stFailure.add(new Action<JSONClass>(resetTourSTFailed));
		// The flag is stored before sending and cleared by every outcome, so it stays 1 only while
		// a reply is pending or if none ever arrives.
		settingsStore.store("resetTourSyncRequired", 1);
		Server.resetTour(resetTourServiceRequest);
	}

	private void resetTourComplete(bool status)
	{
		settingsStore.store("resetTourSyncRequired", 0);
		// Dispatch comes before release, so a listener that calls resetTour during dispatch is
		// ignored by the in-flight guard.
		onResetServiceSynced.dispatch(status);
		removeAllListeners();
	}

	private void resetTourFailed (string error) {
		settingsStore.store("resetTourSyncRequired", 0);
		onResetServiceSynced.dispatch(false);
		removeAllListeners();
	}
	
	private void resetTourSTFailed (JSONClass error) {
		settingsStore.store("resetTourSyncRequired", 0);
		onResetServiceSynced.dispatch(false);
		removeAllListeners();
	}

	private void removeAllListeners() 
	{
		if (resetTourServiceRequest != null) resetTourServiceRequest.removeServiceListeners();
		resetTourServiceRequest = null;
	}
	
	public virtual bool isSyncRequired {
		get { return settingsStore.retrieve("resetTourSyncRequired") == 1; }
	}

}
