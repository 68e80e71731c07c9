using System;

/// <summary>
/// The two images of one trophy: the plain one ("…/trophy7@{RES}.png") and the one held in the
/// character's hands ("…/trophy7_hands2@{RES}.png"). Either form is given and the other is derived
/// from it by adding or cutting the "_hands…" part before the "@" (or before the extension).
/// </summary>
[Serializable]
public class TrophyURL
{
	private const string handsMarker = "_hands";

	private string _handURL;
	private string _normalURL;

	/// <summary>
	/// The single-argument form takes the hand URL.
	/// </summary>
	public TrophyURL(string url)
	{
		handURL = url;
	}

	/// <summary>
	/// isHandURL false takes the plain URL.
	/// </summary>
	public TrophyURL(string url, bool isHandURL)
	{
		if (isHandURL)
		{
			handURL = url;
		}
		else
		{
			_normalURL = url;
			_handURL = toHandURL(url);
		}
	}

	public virtual string handURL
	{
		get { return _handURL; }
		set
		{
			_handURL = value;
			_normalURL = toNormalURL(value);
		}
	}

	public virtual string normalURL
	{
		get { return _normalURL; }
	}

	/// <summary>
	/// Fetches the hand image into the image cache unless it is already there.
	/// </summary>
	public virtual void downloadHandsIfNotExists()
	{
		if (!string.IsNullOrEmpty(_handURL)) ImageDownloader.downloadIfNotExists(_handURL);
	}

	private static int suffixStart(string url)
	{
		int at = url.LastIndexOf('@');
		if (at < 0) at = url.LastIndexOf('.');
		return at > url.LastIndexOf('/') ? at : url.Length;
	}

	private static string toHandURL(string url)
	{
		if (string.IsNullOrEmpty(url) || url.Contains(handsMarker)) return url;
		int at = suffixStart(url);
		return url.Substring(0, at) + handsMarker + url.Substring(at);
	}

	private static string toNormalURL(string url)
	{
		if (string.IsNullOrEmpty(url)) return url;
		int hands = url.LastIndexOf(handsMarker);
		if (hands < 0) return url;
		int at = suffixStart(url);
		return at > hands ? url.Substring(0, hands) + url.Substring(at) : url.Substring(0, hands);
	}
}
