/*
 * Runs HTTP GET downloads, or reads cached files, as coroutines on a shared persistent GameObject,
 * and reports through three signals. complete receives the bytes when data is saved to or read
 * from a file, and the response text otherwise. notChanged fires when a response body is empty,
 * and failed fires on a request error or exception. The url and file fields hold only the most
 * recent call's values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class Downloader {

	[System.NonSerialized] static MonoBehaviour _gameObject;
	/// <summary>
	/// Created on first use and kept across scene loads. Creating it also makes sure the PNG cache
	/// directory exists.
	/// </summary>
	private static MonoBehaviour gameObject {
		get {
			if (_gameObject == null) {
				_gameObject = new GameObject("Downloader").AddComponent<CoroutineHost>();
				UnityEngine.Object.DontDestroyOnLoad(_gameObject);
				if (!Directory.Exists(AppConfig.pngCachePath)) Directory.CreateDirectory(AppConfig.pngCachePath);
			}
			return _gameObject;
		}
	}

	private string url;
	private string file;

	public Signal1 complete;
	public Signal0 notChanged;
	public Signal0 failed;

    public Downloader() {
        complete = new Signal1(typeof(UnityScript.Lang.Array));
        notChanged = new Signal0();
        failed = new Signal0();
    }

	public virtual void download(string url) {
		download(url, null, DateTime.MinValue, false);
	}

	public virtual void download(string url, string file, DateTime time, bool saveAsFile) {
		this.url = url;
		this.file = file;

		var headers = new Hashtable();
		headers.Add("Content-Language", AppConfig.availableLanguages[App.Instance().appLanguageIndex]);
		// DateTime.MinValue means no time is given, so only a real time adds If-Modified-Since.
		if (time.CompareTo(DateTime.MinValue) != 0)
			headers.Add("If-Modified-Since", httpDate.format(time));

		try {
			// An exception while starting the coroutine is reported as a failure and logged with
			// the url.
			gameObject.StartCoroutine(sendGetRequest(url, headers, saveAsFile));
		} catch (Exception e) {
			downloadFailed();
			GAManager.logError(url, null, e.ToString());
		}
	}

	public virtual void loadFromCacheOrDownload(string file, string url) {
		this.file = file;
		this.url = url;

		try {
			gameObject.StartCoroutine(sendGetRequestOrLoadFromCache(file, url));
		} catch (Exception) {
			downloadFailed();
		}
	}

	//yielder
public	virtual System.Collections.IEnumerator sendGetRequestOrLoadFromCache(string file, string url) {
		WWW www = null;
		bool fromCache = false;
		if (System.IO.File.Exists(file)) {
			www = new WWW("file://" + file);
			fromCache = true;
		}
		else {
			Hashtable headers = new Hashtable();
			headers.Add("Content-Language", AppConfig.availableLanguages[App.Instance().appLanguageIndex]);
			www = new WWW(url, null, headers);
			fromCache = false;
		}
		yield return www;
		if (www.isDone) {
			if (string.IsNullOrEmpty(www.error)) {
				if (!fromCache)
					finishDownload(www, true);
				else
					complete.dispatch(www.bytes);
			}
			else
				downloadFailed(www);
			removeListeners();
		}
	}

	//yielder
	private System.Collections.IEnumerator sendGetRequest(string url, Hashtable headers, bool saveAsFile) {
		WWW getRequest = new WWW(url, null, headers);

		yield return getRequest;

		if (string.IsNullOrEmpty(getRequest.error))
			finishDownload(getRequest, saveAsFile);
		else
			downloadFailed(getRequest);

		getRequest = null;
		removeListeners();
	}

	private void finishDownload(WWW wwwData, bool saveAsFile) {
		while (!wwwData.isDone);

		removeListeners ();

		// An empty body counts as not modified: notChanged fires, and neither complete nor failed
		// does.
		if (!httpStatus(wwwData)) {
			return;
		}

		if (!string.IsNullOrEmpty(wwwData.error))
			failed.dispatch();
		else {
			try {
				if (saveAsFile) {
					try {
						// Deletion errors are only logged, so the write below still runs.
						File.Delete (file);
					}
					catch (Exception e) {
						Debug.Log(e);
					}

					File.WriteAllBytes (file, wwwData.bytes);

					complete.dispatch(wwwData.bytes);

				} else
					complete.dispatch(wwwData.text);
			} catch (Exception e) {
				Debug.LogError(e);
				failed.dispatch();
			}
		}
	}

	private void fileNotChanged() {
		notChanged.dispatch();
	}

	private void downloadFailed() {
		downloadFailed(null);
	}

	private void downloadFailed(WWW @event) {
		failed.dispatch();
		if (@event != null)
			GAManager.logError(@event.url, @event.text, @event.error);
	}

	/// <summary>
	/// Returns false only for an empty body with no error, after dispatching notChanged.
	/// </summary>
	private bool httpStatus(WWW @event) {

        if (@event.error != null) return true;
        
        if (string.IsNullOrEmpty(@event.text)) {
            fileNotChanged();
            return false;
        }
			
        return true;
    }

	private void removeListeners() {
	}

	/// <summary>
	/// Clears and drops all three signals.
	/// </summary>
	public virtual void dispose() {

		if (complete != null) {
			complete.removeAll ();
			complete = null;
		}

		if (notChanged != null) {
			notChanged.removeAll ();
			notChanged = null;
		}

		if (failed != null) {
			failed.removeAll ();
			failed = null;
		}
	}
}
