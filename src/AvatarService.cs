/*
 * Wraps three server calls: fetch avatar and kit bag, save them, and update the player's name.
 * Each call creates its own success, failure and second-failure signals and hands them to Server.
 * Whichever handler fires then removes the listeners and nulls the fields. Fetch results reach
 * callers through onAvatarFetched as the avatar, or null on error. A successful save or name
 * update clears the matching sync-required flag on the account store. A failure only logs or drops
 * listeners, so the flag stays as it was.
 */
using System;
using SimpleJSON;
using LitJson;
using UnityEngine;

[Serializable]
public class AvatarService
{
  /// <summary>
  /// Set up by fetchAvatar and nulled by removeGetAvatarListeners after either outcome.
  /// </summary>
  private Signal1 getSuccessHandler;
  private Signal1 getFailure;
  private Signal1 getStfailure;

  /// <summary>
  /// Exposed through onAvatarFetched; callers stay subscribed across fetches.
  /// </summary>
  internal readonly Signal1 _fetchAvatarSignal;

  public AvatarService()
  {
    _fetchAvatarSignal = new Signal1(typeof(STAvatar));
  }

  public virtual Signal1 onAvatarFetched 
  {
    get
    {
      return _fetchAvatarSignal;
    }

  }

  public virtual void Start()
  {
  }

  public virtual void fetchAvatar()
  {
    // New signals are built on every fetch, so each Server call gets its own set.
    getSuccessHandler = new Signal1(typeof(STAvatar));
    getFailure = new Signal1(typeof(String));
    getStfailure = new Signal1(typeof(String));

    getSuccessHandler.add(new CallableListener<STAvatar>(getAvatarSuccess));
    getFailure.add(new CallableListener<String>(getAvatarError));
    // Both failure kinds go to the same handler, which dispatches null.
    getStfailure.add(new CallableListener<String>(getAvatarError));

    Server.fetchAvatarAndKitBag(getSuccessHandler, getFailure, getStfailure);
  }

  public virtual void getAvatarSuccess(STAvatar stAvatar)
  {
    App.Instance();
    onAvatarFetched.dispatch(stAvatar);
    removeGetAvatarListeners();
  }

  public virtual void getAvatarError(String error)
  {
    Debug.LogError(error);
    // Subscribers get null on error, as with a failed bundle load.
    onAvatarFetched.dispatch(null);
    removeGetAvatarListeners();
  }

  private void removeGetAvatarListeners()
  {
    if (getSuccessHandler != null)
    {
      // A fresh wrapper removes the one added earlier, because CallableListener equality compares
      // the wrapped delegates.
      getSuccessHandler.remove(new CallableListener<STAvatar>(getAvatarSuccess));
      getSuccessHandler = null;
    }

    if (getFailure != null)
    {
      getFailure.remove(new CallableListener<String>(getAvatarError));
      getFailure = null;
    }

    if (getStfailure != null)
    {
      getStfailure.remove(new CallableListener<String>(getAvatarError));
      getStfailure = null;
    }
  }
  
  public virtual void postAvatar(STAvatar playerAvatar)
  {
    postSuccessHandler = new Signal1(typeof(bool));
    postFailure = new Signal1(typeof(String));
    // This signal is typed JsonData, but its listener takes object, so the cast in
    // CallableListener.Call still succeeds.
    postStfailure = new Signal1(typeof(JsonData));

    postSuccessHandler.add(new CallableListener<bool>(postAvatarSuccess));
    postFailure.add(new CallableListener<String>(postAvatarFailed));
    postStfailure.add(new CallableListener<object>(postAvatarError));

    Server.saveAvatarAndKitBag(playerAvatar, postSuccessHandler, postFailure, postStfailure);
  }

  public virtual void postAvatarSuccess(bool posted)
  {
    removePostAvatarListeners();
    var app = App.Instance();
    // Only success clears the avatar sync flag; both failure paths leave it unchanged.
    app.storeManager.accountStore.markAvatarSyncingRequired(false);
  }

  public virtual void postAvatarFailed(String error)
  {
    Debug.LogError(error);
    removePostAvatarListeners();
  }

  public virtual void postAvatarError(object obj)
  {
    removePostAvatarListeners();
  }

  private void removePostAvatarListeners()
  {
    if (postSuccessHandler != null)
    {
      postSuccessHandler.remove(new CallableListener<bool>(postAvatarSuccess));
      postSuccessHandler = null;
    }

    if (postFailure != null)
    {
      postFailure.remove(new CallableListener<String>(postAvatarFailed));
      postFailure = null;
    }

    if (postStfailure != null)
    {
      postStfailure.remove(new CallableListener<object>(postAvatarError));
      postStfailure = null;
    }
  }
  
  /// <summary>
  /// Same lifecycle as the fetch signals: created per postAvatar call and nulled when any outcome
  /// arrives.
  /// </summary>
  private Signal1 postSuccessHandler;
  private Signal1 postFailure;
  private Signal1 postStfailure;

  /// <summary>
  /// Signals for the name update, created in postFirstAndLastName and cleared by
  /// removePostDisplayNameListeners.
  /// </summary>
  private Signal1 postNameSuccessHandler;
  private Signal1 postNameFailure;
  private Signal1 postNameStfailure;

  public virtual void postFirstAndLastName(String firstName, String lastName)
  {
    postNameSuccessHandler = new Signal1(typeof(bool));
    postNameFailure = new Signal1(typeof(String));
    postNameStfailure = new Signal1(typeof(JsonData));

    postNameSuccessHandler.add(new CallableListener<bool>(postDisplayNameSuccess));
    postNameFailure.add(new CallableListener<String>(postDisplayNameFailed));
    postNameStfailure.add(new CallableListener<JsonData>(postDisplayNameError));

    Server.updatePlayerName(firstName, lastName, postNameSuccessHandler, postNameFailure, postNameStfailure);
  }
  
  public virtual void postDisplayNameSuccess(bool posted)
  {
    removePostDisplayNameListeners();
    var app = App.Instance();
    // Only success clears the display-name sync flag; both failure handlers leave it as it was.
    app.storeManager.accountStore.markDisplayNameSyncingRequired(false);
  }

  public virtual void postDisplayNameFailed(String error)
  {
    Debug.LogError(error);
    removePostDisplayNameListeners();
  }

  public virtual void postDisplayNameError(JsonData error)
  {
    removePostDisplayNameListeners();
  }

  private void removePostDisplayNameListeners()
  {
    if (postNameSuccessHandler != null)
    {
      postNameSuccessHandler.remove(new CallableListener<bool>(postDisplayNameSuccess));
      postNameSuccessHandler = null;
    }

    if (postNameFailure != null)
    {
      postNameFailure.remove(new CallableListener<String>(postDisplayNameFailed));
      postNameFailure = null;
    }

    if (postNameStfailure != null)
    {
      postNameStfailure.remove(new CallableListener<JsonData>(postDisplayNameError));
      postNameStfailure = null;
    }
  }
}
