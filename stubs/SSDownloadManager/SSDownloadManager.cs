// Stand-in for the SSDownloadManager download plug-in: runs each request through the engine's WWW on a
// hidden host object's coroutine and hands the finished WWW to the caller's callback.
using System.Collections;
using UnityEngine;

public class SSDownloadManager
{
    public delegate void DownloadCallback(WWW www);

    private class Host : MonoBehaviour { }

    private static SSDownloadManager instance;
    private MonoBehaviour host;

    public static SSDownloadManager Instance()
    {
        if (instance == null) instance = new SSDownloadManager();
        return instance;
    }

    public void Download(string url, DownloadCallback callback, Hashtable headers)
    {
        Download(url, callback, headers, null);
    }

    /// <summary>A null postData sends a GET, anything else a POST.</summary>
    public void Download(string url, DownloadCallback callback, Hashtable headers, byte[] postData)
    {
        if (host == null)
        {
            host = new GameObject("SSDownloadManager").AddComponent<Host>();
            Object.DontDestroyOnLoad(host);
        }
        host.StartCoroutine(request(new WWW(url, postData, headers), callback));
    }

    private static IEnumerator request(WWW www, DownloadCallback callback)
    {
        yield return www;
        callback(www);
    }
}
