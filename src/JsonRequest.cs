/*
 * Sends HTTP requests to the game server and reports results through signals. load passes a full
 * URL to SSDownloadManager, either appending a GET payload as a query string or posting it as JSON
 * with a salted SHA-1 X-Signature header. finishLoad and httpStatus then turn the reply into a
 * complete or failed dispatch, guarded by done. getRequest and postRequest instead run coroutines
 * on a shared hidden MonoBehaviour and prefix ServerPath. They parse the reply with SimpleJSON and
 * dispatch it on one of the jsonRequest signals, passing success, stFailure or failure along as
 * the signal to forward to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using Boo.Lang;
using LitJson;
using SimpleJSON;

[System.Serializable]
public class JsonRequest
{
    /// <summary>
    /// Prefixed to the relative paths given to getRequest and postRequest; load uses its URL as
    /// given.
    /// </summary>
    private const string ServerPath = "http://www.gameserver.example";

    /// <summary>
    /// Headers of the latest load reply; getResponseHeader reads them, and they stay null until a
    /// reply with a STATUS header arrives.
    /// </summary>
    private Dictionary<string, string> responseHeaders;

    public Signal1 complete = new Signal1(typeof(object));
    public Signal1 failed = new Signal1(typeof(string));
    /// <summary>
    /// Set false when a request starts; loadFailed and finishLoad's parse branch dispatch only
    /// while it is false, so each fires once per load.
    /// </summary>
    public bool done = true;
    private readonly string errorKey = "error";

    /// <summary>
    /// Each carries the reply plus the caller-facing signal that listeners should forward it to;
    /// removeListeners clears them after every coroutine reply.
    /// </summary>
    public Signal2 jsonRequestComplete = new Signal2(typeof(object), typeof(Signal1));
    public Signal2 jsonRequestFailed = new Signal2(typeof(string), typeof(Signal1));
    public Signal2 jsonRequestSTFailed = new Signal2(typeof(object), typeof(Signal1));

    public Signal1 success;
    public Signal1 failure;
    public Signal1 stFailure;

    [System.NonSerialized]
    static private MonoBehaviour _gameObject;

    /// <summary>
    /// The parameterless constructor creates its own signals; the other shares signals supplied by
    /// the caller.
    /// </summary>
    public JsonRequest() { success = new Signal1(typeof(object)); failure = new Signal1(typeof(string)); stFailure = new Signal1(typeof(JsonData)); }
    public JsonRequest(Signal1 success, Signal1 failure, Signal1 stFailure) { this.success = success; this.failure = failure; this.stFailure = stFailure; }
    public virtual void removeServiceListeners()
    {
        success.removeAll();
        failure.removeAll();
        stFailure.removeAll();
    }

    public virtual void load(string url, string method, Hashtable payload) {
        done = false;
        responseHeaders = null;
        var requestHeaders = new Hashtable();
        requestHeaders["User-Agent"] = "StickTennis " + AppConfig.platform + " " + "2.0.1";
        requestHeaders["Accept"] = "application/json";

        if(url.Substring(0,10) == "http://dev")
            requestHeaders["Authorization"] = "Basic " + "BASIC_AUTH_PLACEHOLDER";

        string postData = null;
        if (payload != null) {
            // Keys are appended as key=value joined by &, e.g. {a:1, b:2} gives url?a=1&b=2;
            // Hashtable key order is not fixed.
            if (method == "GET") {
                // append the parameters on the URL
                url += "?";

                int idx = 0;
                foreach (string key in payload.Keys) {
                    if (idx > 0)
                        url += "&";
                    url += key + "=" + payload[key];
                    idx++;
                }
            } else {
                // The body is serialized once so that the hashed text and the sent bytes are the
                // same string.
                postData = JsonMapper.ToJson(payload);

                requestHeaders["Content-Type"] = "application/json";
                byte[] postData_bytes = (new UTF8Encoding()).GetBytes("SIGNATURE_SALT_PLACEHOLDER"+postData);
                string signature = String.Empty;
                SHA1 platform = new SHA1Managed();
                byte[] hash_signed = platform.ComputeHash(postData_bytes);
                // Each byte becomes two hex digits, e.g. 0x0a gives "a" padded to "0a"; a 20-byte
                // SHA-1 digest yields 40 characters.
                for (int i = 0; i < hash_signed.Length; i++) {
                   signature += Convert.ToString(hash_signed[i], 16).PadLeft(2, "0"[0]);
                }

                requestHeaders["X-Signature"] = (signature.PadLeft(32, "0"[0]));
            }
        }

        // Exceptions thrown while starting the download are reported through loadFailed with a
        // null reply and then logged.
        try {
	        if(postData != null)
				SSDownloadManager.Instance().Download(url, finishLoad, requestHeaders, (new UTF8Encoding()).GetBytes(postData));
	        else
				SSDownloadManager.Instance().Download(url, finishLoad, requestHeaders, null); //GET,HEAD,DELETE,OPTIONS
        } catch (Exception e) {
			loadFailed(null);
			GAManager.logError(e.ToString());
        }
    }

    private void finishLoad(WWW @event) {
        // Spins until the download reports completion before reading it.
        while(!@event.isDone){}

        // httpStatus has already dispatched failed for an error or non-2xx status.
        if (!httpStatus(@event)) return;

        if (!string.IsNullOrEmpty(@event.error)) {
            failed.dispatch(@event.error);
        } else if (!done) {
            done = true;
            if (!string.IsNullOrEmpty(@event.data)) {
                try {
                    // The reply is parsed with LitJson; a parse exception dispatches failed with
                    // null, and an empty body completes with null.
                    object rept = JsonMapper.ToObject(@event.data);
                    complete.dispatch(rept);
                } catch (Exception) {
                    failed.dispatch(null);
                }
            } else {
                complete.dispatch(null);
            }
        }
    }

    /// <summary>
    /// Returns true when the reply can be used. For example, a STATUS of "HTTP/1.1 404 Not Found"
    /// splits to give 404 and fails. A single-word status leaves 0 and also fails. Any exception
    /// while reading or splitting STATUS counts as success.
    /// </summary>
    private bool httpStatus(WWW @event) {
        if(@event.error != null)
        {
            loadFailed(@event);
            return false;
        }else{
            string[] responseStatus;
            try { responseStatus = @event.responseHeaders["STATUS"].Split(" "[0]); } catch (Exception) { return true; }
            int status = 0;

            if (responseStatus.Length > 1)
                int.TryParse(responseStatus[1], out status);

            // Headers are kept before the range check, so getResponseHeader also works after a
            // failed status.
            if (@event.responseHeaders != null && @event.responseHeaders.Count > 0)
                responseHeaders = @event.responseHeaders;
            if (status < 200 || status >= 300) {
                loadFailed(@event);
                return false;
            }
            return true;
        }
    }

    private void loadFailed(WWW @event) {
        if (!done) {
            done = true;
            failed.dispatch(null);
        }
    }

    /// <summary>
    /// Linear scan with an exact, case-sensitive match; returns null when no headers are stored or
    /// none match.
    /// </summary>
    public virtual string getResponseHeader(string name) {
        if (responseHeaders != null) {
            foreach (string header_name in responseHeaders.Keys) {
                if (header_name == name)
                    return responseHeaders[header_name];
            }
        }
        return null;
    }

    /// <summary>
    /// Lazily creates one CoroutineHost on a GameObject that survives scene loads, shared by every
    /// instance.
    /// </summary>
    static private MonoBehaviour gameObject {
        get {
            if (_gameObject == null) {
                _gameObject = new GameObject("JsonRequestor").AddComponent<CoroutineHost>();
                GameObject.DontDestroyOnLoad(_gameObject);
            }
            return _gameObject;
        }
	}

	public virtual void getRequest(string url) {
		done = false;
		gameObject.StartCoroutine(sendGetRequest(url));
	}

	private IEnumerator sendGetRequest(string url){
		Hashtable headers = new Hashtable();
        headers.Add("Accept", "application/json");
        // Content-Language is the configured language at the app's current language index.
        headers.Add("Content-Language", AppConfig.availableLanguages[App.Instance().appLanguageIndex]);
        WWW getRequest = new WWW(ServerPath + url, null, headers);

        yield return getRequest;
       	// Set once the request finishes, whether or not it succeeded.
       	this.done = true;

		if(string.IsNullOrEmpty(getRequest.error)){
			try{
	            JSONNode response = JSON.Parse(getRequest.text);
		        // A reply with an error entry is a server-reported failure and goes out with
		        // stFailure; otherwise the reply goes out with success.
		        JSONNode errorMsg = response[errorKey];
		        if (errorMsg != null) {
		            jsonRequestSTFailed.dispatch(response, stFailure);
		        } else if (!(jsonRequestComplete == null)) { // prevents Signalbase error message when loading data from requester
		        	jsonRequestComplete.dispatch(response, success);
		        }

			}catch(Exception err){
				// Parse or listener exceptions are logged and dispatched on jsonRequestFailed with
				// the exception text.
				GAManager.logCriticalError(url, getRequest.text, err.ToString());
				jsonRequestFailed.dispatch(err.ToString(), failure);
			}
	        // A good reply marks the network reachable again if it had been flagged unavailable.
	        if(NetAvailabiltyService.isAvailable == false)
				App.Instance().netAvailabiltyService.networkIsReachable();
		}else{
	        if (!(failed == null)) {
	            try{
	            	// A transport error triggers a reachability check before dispatching;
	            	// exceptions from this block are only logged.
	            	App.Instance().netAvailabiltyService.checkIsNetworkReachable();
	            	jsonRequestFailed.dispatch(getRequest.error, failure);
	            	GAManager.logError(getRequest.error);
				}catch(Exception err){
					GAManager.logCriticalError(url, getRequest.text, err.ToString());
				}
	        }
		}
		//Kill no longer needed listeners

		removeListeners();
	}

	public virtual void postRequest(string url, Hashtable jsonData) {
		done = false;
		gameObject.StartCoroutine(sendPostRequest(url, jsonData));
	}

	private IEnumerator sendPostRequest(string url, Hashtable jsonData){
		// Adds a unique string to the caller's Hashtable, so each body and signature differ, and
		// the caller's table is changed.
		jsonData["randomisation"] = EncryptionHelper.CreateUniqueString();

		string data = JsonMapper.ToJson(jsonData);
		byte[] postData = System.Text.Encoding.UTF8.GetBytes(data);
		Hashtable headers = new Hashtable();
		headers.Add("Content-Type", "text/json");
        headers.Add("Accept", "application/json");
        // The signature covers the exact serialized text that is sent as the body.
        headers.Add("X-Signature", SignatureGenerator.getSignature(data,"SIGNATURE_KEY_PLACEHOLDER"));
        headers.Add("Content-Language", AppConfig.availableLanguages[App.Instance().appLanguageIndex]);
		WWW postRequest = new WWW(ServerPath + url, postData, headers);
		yield return postRequest;
		this.done = true;

		if(string.IsNullOrEmpty(postRequest.error)){
			try{
	            JSONNode response = JSON.Parse(postRequest.text);
		        JSONNode errorMsg = response[errorKey];
		        if (errorMsg != null) {
		            jsonRequestSTFailed.dispatch(response, stFailure);
		        } else if (!(jsonRequestComplete == null)) { // prevents Signalbase error message when loading data from requester
		            jsonRequestComplete.dispatch(response, success);
		        }
			}catch(Exception err){
				// The log key includes the body, so the failing payload can be seen.
				GAManager.logCriticalError(url + "=>" + data, postRequest.text, err.ToString());
				jsonRequestFailed.dispatch(err.ToString(), failure);
			}
			if(NetAvailabiltyService.isAvailable == false)
				App.Instance().netAvailabiltyService.networkIsReachable();

		}else{
	        if (!(failed == null)) {
	            try{
	            	App.Instance().netAvailabiltyService.checkIsNetworkReachable();
	            	jsonRequestFailed.dispatch(postRequest.error, failure);
	            	GAManager.logError(postRequest.error);
				}catch(Exception err){
					GAManager.logCriticalError(url + "=>" + data, postRequest.text, err.ToString());
				}
	        }
		}
		//Kill no longer needed listeners
		removeListeners();
	}

	/// <summary>
	/// Clears only the jsonRequest signals; success, failure and stFailure keep their listeners
	/// until removeServiceListeners runs.
	/// </summary>
	private void removeListeners(){
        	jsonRequestComplete.removeAll();
			jsonRequestFailed.removeAll();
			jsonRequestSTFailed.removeAll();
	}
}
