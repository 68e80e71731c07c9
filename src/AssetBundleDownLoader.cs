/*
 * Loads Unity asset bundles by URL and version, caches each loaded bundle, and reports results
 * through one signal per key. Every map uses the key url + version, so "a.unity3d" with version 0
 * becomes "a.unity3d0". load either dispatches a cached bundle at once or starts
 * assetBundleRequest on a hidden persistent host, and a key already in requests starts nothing
 * new. When the request finishes it caches and dispatches the bundle, then calls unload, which
 * releases it unless listeners are still attached. requests, signals and cache are static, so
 * every caller shares them.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AssetBundleDownLoader
{
  /// <summary>
  /// Created lazily by gameObject(); it runs every download coroutine.
  /// </summary>
  [NonSerialized] private static MonoBehaviour _gameObject = null;

  /// <summary>
  /// Holds downloads still in flight; load starts nothing while a key is present here.
  /// </summary>
  [NonSerialized] private static Dictionary<String, IEnumerator> requests = new Dictionary<String, IEnumerator>();
  [NonSerialized] private static Dictionary<String, Signal1> signals = new Dictionary<String, Signal1>();
  [NonSerialized] private static Dictionary<String, AssetBundle> cache = new Dictionary<String, AssetBundle>();

  public static MonoBehaviour gameObject()
  {
    if (_gameObject == null)
    {
      _gameObject = new GameObject("AssetBundleDownloader").AddComponent<CoroutineHost>();
      // Keeps the host alive across scene loads so running downloads are not stopped.
      MonoBehaviour.DontDestroyOnLoad(_gameObject);
    }
    return _gameObject;
  }

  public static Signal1 onBundleLoaded(String url)
  {
    return onBundleLoaded(url, 0);
  }

  public static Signal1 onBundleLoaded(String url, int version)
  {
    String key = url + version;
    if (!signals.ContainsKey(key))
      signals.Add(key, new Signal1(typeof(AssetBundle)));
    return signals[key];
  }

  public static bool exists(String url)
  {
    // Only checks the Unity cache for version 0.
    return Caching.IsVersionCached(url, 0);
  }

  public static void downloadIfNotExists(String url)
  {
    if (!exists(url))
      load(url);
  }

  public static void load(String url)
  {
    load(url, 0);
  }

  public static void load(String url, int version)
  {
    String key = url + version;
    if (cache.ContainsKey(key))
    {
      // The cached bundle goes synchronously to the listeners attached right now.
      onBundleLoaded(url, version).dispatch(cache[key]);
    }
    else
    {
      // A download for this key is already running; listeners added to its signal get the result
      // when it ends.
      if (requests.ContainsKey(key))
        return;

      IEnumerator request = assetBundleRequest(url, version);
      requests.Add(key,request);
      gameObject().StartCoroutine(request);
    }
  }

  public static void unload(String url)
  {
    unload(url, 0);
  }

  public static void unload(String url, int version)
  {
    String key = url + version;
    // Releases only when nobody listens. Unload(false) frees the bundle data but keeps the assets
    // already loaded from it.
    if (!signals.ContainsKey(key) || signals[key].numListeners == 0)
    {
      signals.Remove(key);
      if (cache.ContainsKey(key))
      {
        cache[key].Unload(false);
        cache.Remove(key);
      }
    }
  }

  private static IEnumerator assetBundleRequest(String url, int version)
  {
    // Yields one frame per pass until Unity's cache system is ready.
    while (!Caching.ready)
      yield return 0;

    WWW www = WWW.LoadFromCacheOrDownload(url, version);

    yield return www;

    String key = url + version;
    if (www.error != null)
    {
      Debug.LogError("error :" + www.error);
      // On failure listeners receive null, so they must handle a missing bundle.
      onBundleLoaded(url, version).dispatch(null);
    }
    else
    {
      cache.Add(key, www.assetBundle);
      onBundleLoaded(url, version).dispatch(www.assetBundle);
      // Releases the bundle right after dispatch unless listeners are still registered on its
      // signal.
      unload(url, version);
    }

    www.Dispose();
    // Clearing the entry lets a later load of the same key start a new request.
    requests.Remove(key);
  }
}
