using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Knows whether the game server can be reached. isAvailable starts false, so the game takes its
/// offline path until a check or a successful reply says otherwise. Every check dispatches its
/// result on netAvailable, even when it has not changed.
/// </summary>
[Serializable]
public class NetAvailabiltyService
{
    private const string ServerPath = "http://www.gameserver.example";

    [NonSerialized] public static bool isAvailable = false;
    [NonSerialized] public static Signal1 netAvailable = new Signal1(typeof(bool));

    [NonSerialized] private static MonoBehaviour _gameObject;

    private static MonoBehaviour gameObject {
        get {
            if (_gameObject == null) {
                _gameObject = new GameObject("NetAvailabiltyService").AddComponent<CoroutineHost>();
                UnityEngine.Object.DontDestroyOnLoad(_gameObject);
            }
            return _gameObject;
        }
    }

    public virtual void checkIsNetworkReachable()
    {
        gameObject.StartCoroutine(askServer());
    }

    private IEnumerator askServer()
    {
        WWW request = new WWW(ServerPath + "/");
        yield return request;
        // Any HTTP answer, even an error status, shows that the server can be reached.
        isAvailable = request.responseHeaders.ContainsKey("STATUS");
        netAvailable.dispatch(isAvailable);
    }

    /// <summary>Called when a reply has arrived while the service still thought it was offline.</summary>
    public virtual void networkIsReachable()
    {
        isAvailable = true;
        netAvailable.dispatch(true);
    }
}
