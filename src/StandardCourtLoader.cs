/*
 * Loads the court scene additively once and hands its StandardCourtRenderer to onLoaded listeners,
 * caching it in static fields. load dispatches the cached court at once, or starts a coroutine on
 * a persistent host object unless a load is already running. Callers that arrive during a load
 * wait for the same dispatch.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class StandardCourtLoader
{
	[System.NonSerialized]
	private static bool inProgress;

	[System.NonSerialized]
	private static StandardCourtRenderer _courtCache;
	[System.NonSerialized]
	private static MonoBehaviour _gameObject;

	public static void load() {
		// A destroyed court tests false here, so load fetches the scene again.
		if (_courtCache) {
			onLoaded.dispatch(_courtCache);
		} else if(!inProgress) {
			gameObject().StartCoroutine(loadAsync("StandardCourtRenderer", typeof(StandardCourtRenderer)));
		}
	}

	public static void unload() {
		if (onLoaded.numListeners == 0) {
			if (_courtCache) {
				GameObject.Destroy(_courtCache.gameObject);
				_courtCache = null;
			}
		}
	}

	[System.NonSerialized]
	public static readonly Signal1 onLoaded = new Signal1(typeof(StandardCourtRenderer));

	private static MonoBehaviour gameObject() {
		if(!_gameObject) {
			_gameObject = new GameObject("StandardCourtLoader").AddComponent<CoroutineHost>();
			GameObject.DontDestroyOnLoad(_gameObject);
		}
		return _gameObject;
	}

	private static IEnumerator loadAsync(string levelName, System.Type type) {
		inProgress = true;
		yield return 0;
		AsyncOperation async = Application.LoadLevelAdditiveAsync(levelName);
		while(async.isDone == false) {
			yield return 0;
		}
		inProgress = false;
		_courtCache = GameObject.Find(levelName).GetComponent( type ) as StandardCourtRenderer;
		GameObject.DontDestroyOnLoad(_courtCache);
		onLoaded.dispatch(_courtCache);
		// Runs right after dispatch, so if no listener remains on onLoaded, the freshly loaded
		// court is destroyed and the cache cleared.
		unload();
	}
}
