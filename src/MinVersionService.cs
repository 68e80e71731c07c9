/*
 * Downloads a JSON list of minimum-version entries and copies the entry for one store into
 * MinVersionStore, reporting through two signals. getMinVersionDetails starts at most one
 * Downloader at a time and attaches three handlers. The complete, notChanged and failed handlers
 * each detach those handlers and clear the request field so a new download can start. Complete and
 * notChanged dispatch minVersionsDownloadComplete; failed dispatches minVersionsDownloadFailed.
 * dispose detaches handlers and releases the signals and store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using SimpleJSON;

[Serializable]
public class MinVersionService
{
    [NonSerialized]
    private const string minVersionsUrl = "http://static.game-content.example/db/tennis/v2.0/minVersions.json";

    private MinVersionStore store;
    public Signal0 minVersionsDownloadComplete;
    public Signal0 minVersionsDownloadFailed;
    /// <summary>
    /// Non-null while a download is in flight; it guards against overlapping requests and is
    /// cleared by each outcome handler.
    /// </summary>
    private Downloader minVersionsRequest;

    public MinVersionService(MinVersionStore store)
    {
        this.minVersionsDownloadComplete = new Signal0();
        this.minVersionsDownloadFailed = new Signal0();
        this.store = store;
        this.minVersionsRequest = null;
    }

    /// <summary>
    /// Calls made while a request is pending return at once, so no second set of listeners is
    /// attached.
    /// </summary>
    public virtual void getMinVersionDetails()
    {
        if (minVersionsRequest != null)
        {
            return;
        }

        minVersionsRequest = new Downloader();
        minVersionsRequest.complete.add(minVersionsLoaded);
        minVersionsRequest.notChanged.add(minVersionsNotChanged);
        minVersionsRequest.failed.add(minVersionsLoadFailed);
        minVersionsRequest.download(minVersionsUrl);
    }

    private void minVersionsLoaded(string minVersionsDetails)
    {
        // Listeners are removed while the field still references the downloader; removeListeners
        // returns early on null, so the field is cleared only afterwards.
        removeListeners();

        JSONArray minVersions   = null;
        // A parse failure is logged and leaves minVersions null; the complete signal is still
        // dispatched below, and the store keeps its earlier values.
        try
        {
            minVersions = (JSONArray)JSON.Parse(minVersionsDetails);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            GAManager.logError(e.ToString());
        }
        JSONClass minVersion    = null;
        JSONClass row           = null;

        if (minVersions != null)
        {
            try
            {
                // Scans rows until the first row whose "store" field equals the fixed name; later
                // rows are ignored. A cast failure is logged and leaves minVersion null if no
                // match was found before it.
                IEnumerator rows = UnityRuntimeServices.GetEnumerator(minVersions);
                while (rows.MoveNext())
                {
                    row = (JSONClass)rows.Current;
                    string storeName = row["store"];
                    if (storeName == "google")
                    {
                        minVersion = (JSONClass)row["minVersion"];
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                GAManager.logError(e.ToString());
            }
        }
        if (minVersions != null && minVersion != null)
        {
            // The store is cleared only once a matching entry exists, then each key and value pair
            // is copied in as strings.
            store.clear();
            IEnumerator pairs = UnityRuntimeServices.GetEnumerator(minVersion);
            while (pairs.MoveNext())
            {
                var pair = (KeyValuePair<string, JSONNode>)pairs.Current;
                store.store(pair.Key, (string)pair.Value);
            }
        }
        minVersionsRequest = null;
        minVersionsDownloadComplete.dispatch();
    }

    private void minVersionsNotChanged()
    {
        removeListeners();
        minVersionsRequest = null;
        minVersionsDownloadComplete.dispatch();
    }

    private void minVersionsLoadFailed()
    {
        removeListeners();
        minVersionsRequest = null;
        minVersionsDownloadFailed.dispatch();
    }

    private void removeListeners()
    {
        if (RuntimeServices.EqualityOperator(minVersionsRequest, null))
        {
            return;
        }

        minVersionsRequest.complete.remove(minVersionsLoaded);
        minVersionsRequest.failed.remove(minVersionsLoadFailed);
        minVersionsRequest.notChanged.remove(minVersionsNotChanged);
    }

    /// <summary>
    /// Detaches download listeners, empties and drops both signals, and releases the store;
    /// handlers registered on the signals by others are removed too.
    /// </summary>
    public virtual void dispose()
    {
        removeListeners();
        if (!RuntimeServices.EqualityOperator(this.minVersionsDownloadComplete, null))
        {
            this.minVersionsDownloadComplete.removeAll();
            this.minVersionsDownloadComplete = null;
        }
        if (!RuntimeServices.EqualityOperator(this.minVersionsDownloadFailed, null))
        {
            this.minVersionsDownloadFailed.removeAll();
            this.minVersionsDownloadFailed = null;
        }
        this.store = null;
    }
}
