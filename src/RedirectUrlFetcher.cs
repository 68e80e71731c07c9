using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Finds where a promo link redirects to. complete is dispatched once with the redirect target,
/// with the link itself when it does not redirect, or with defaultUrl (which may be null) when the
/// request fails.
/// </summary>
[Serializable]
public class RedirectUrlFetcher
{
	[NonSerialized] private static MonoBehaviour _host;

	public Signal1 complete = new Signal1(typeof(string));

	/// <summary>
	/// A hidden, persistent object runs the request coroutines.
	/// </summary>
	private static MonoBehaviour host
	{
		get
		{
			if (_host == null)
			{
				_host = new GameObject("RedirectUrlFetcher").AddComponent<CoroutineHost>();
				UnityEngine.Object.DontDestroyOnLoad(_host);
			}
			return _host;
		}
	}

	public RedirectUrlFetcher()
	{
	}

	public virtual void fetch(string url, string defaultUrl)
	{
		host.StartCoroutine(request(url, defaultUrl));
	}

	private IEnumerator request(string url, string defaultUrl)
	{
		WWW www = new WWW(url);
		yield return www;
		string location = null;
		if (string.IsNullOrEmpty(www.error))
		{
			foreach (var header in www.responseHeaders)
				if (header.Key.ToLower() == "location") location = header.Value;
		}
		complete.dispatch(!string.IsNullOrEmpty(www.error) ? defaultUrl : (string.IsNullOrEmpty(location) ? url : location));
	}
}
