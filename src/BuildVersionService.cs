/*
 * Stores the build version "2.0.1" locally, marks a sync as required, and sends it to the server
 * through one JsonRequest at a time. Any outcome resets the sync flag to 0, dispatches
 * onBuildVersionSynced (the server status on success, false on either failure) and drops the
 * request. Dropping the request lets a later update start.
 */
using System;

[Serializable]
public class BuildVersionService
{
  private JsonRequest updateBuildVersionServiceRequest;

  private SettingsStore settingsStore;

  internal readonly Signal1 _onBuildVersionSynced;

  public BuildVersionService(SettingsStore settingsStore)
  {
    _onBuildVersionSynced = new Signal1(typeof(bool));
    this.settingsStore = settingsStore;
  }

  public virtual Signal1 onBuildVersionSynced
  {
    get
    {
      return _onBuildVersionSynced;
    }
  }

  public virtual  void updateBuildVersion()
  {
    // A request is already pending, so a second call does nothing until a handler clears the
    // field.
    if (updateBuildVersionServiceRequest != null)
      return;

    updateBuildVersionServiceRequest = new JsonRequest();
    updateBuildVersionServiceRequest.success.add(new CallableListener<bool>(updateBuildVersionComplete));
    updateBuildVersionServiceRequest.failure.add(new CallableListener<String>(updateBuildVersionFailed));
    updateBuildVersionServiceRequest.stFailure.add(new CallableListener<SimpleJSON.JSONClass>(updateBuildVersionSTFailed));

    settingsStore.storeString("userBuildVersion", "2.0.1");
    // The flag is raised before sending, so isSyncRequired reads true while the request is
    // outstanding.
    settingsStore.store("userBuildVersionSyncRequired", 1);

    Server.updateBuildVersion("2.0.1", updateBuildVersionServiceRequest);
  }

  private void updateBuildVersionComplete(bool status)
  {
    settingsStore.store("userBuildVersionSyncRequired", 0);

    onBuildVersionSynced.dispatch(status);
    removeAllListeners();
  }

  private void updateBuildVersionFailed(String error)
  {
    // Failures also reset the flag, so no retry is signalled through isSyncRequired.
    settingsStore.store("userBuildVersionSyncRequired", 0);
                    
    onBuildVersionSynced.dispatch(false);
    removeAllListeners();
  }

  private void updateBuildVersionSTFailed(SimpleJSON.JSONClass error)
  {
    settingsStore.store("userBuildVersionSyncRequired", 0);

    onBuildVersionSynced.dispatch(false);
    removeAllListeners();
  }

  private void removeAllListeners()
  {
    if (updateBuildVersionServiceRequest != null)
      updateBuildVersionServiceRequest.removeServiceListeners();

    // Nulling the field reopens updateBuildVersion for the next call.
    updateBuildVersionServiceRequest = null;
  }

  public virtual bool isSyncRequired
  {
    get
    {
      // Only a stored value of exactly 1 counts as required.
      return settingsStore.retrieve("userBuildVersionSyncRequired") == 1;
    }
  }
}
