/*
 * Loads textures by an id taken from the URL's file name. Decoded textures are kept in a static
 * in-memory cache, and PNG files are kept on disk. loadImage and downloadIfNotExists first try
 * memory and then the disk copy through imageExists; on a miss, downloadImage starts at most one
 * Downloader per id. When a Downloader completes, finishDownload decodes the bytes, caches the
 * texture and announces it through onImageLoaded, while a failure only drops the Downloader. All
 * state is static and shared, and clearCache destroys the cached textures and detaches pending
 * downloads so their later results reach no handler.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ImageDownloader
{
    /// <summary>
    /// Keyed by image id; the first texture stored for an id is the one kept.
    /// </summary>
    [NonSerialized]
    private static Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

    /// <summary>
    /// In-flight downloads by image id; an entry exists from addDownloader until the download
    /// finishes or fails, or until clearCache runs.
    /// </summary>
    [NonSerialized]
    private static Dictionary<string, Downloader> downloaders = new Dictionary<string, Downloader>();

    /// <summary>
    /// Dispatched with the image id and its texture, both for memory or disk hits and for finished
    /// downloads.
    /// </summary>
    [NonSerialized]
    public static readonly Signal2 onImageLoaded = new Signal2(typeof(System.String), typeof(Texture2D));

    /// <summary>
    /// A texture found in memory or on disk is announced at once; otherwise the event fires later,
    /// and only if the download succeeds.
    /// </summary>
    public static void loadImage(string imageURL)
    {
        string text = imageId(imageURL);
        Texture2D texture2D = imageExists(text);

        if (texture2D != null)
            onImageLoaded.dispatch(text, texture2D);
        else
            downloadImage(imageURL, text);
    }

    /// <summary>
    /// Warms the cache without announcing anything. A texture read from disk by imageExists is a
    /// new object that the cache does not hold, so it is destroyed here; the cached texture itself
    /// is kept.
    /// </summary>
    public static void downloadIfNotExists(string imageURL)
    {
        string id = imageId(imageURL);
        Texture2D texture = imageExists(id);
        if (texture == null)
            downloadImage(imageURL);
        else if (!cache.ContainsKey(id) || cache[id] != texture)
            UnityEngine.Object.Destroy(texture);
    }

    public static void downloadImage(string imageURL)
    {
        downloadImage(imageURL, imageId(imageURL));
    }

    private static void downloadImage(string imageURL, string imageId)
    {
        // Skips ids that are already downloading, so repeated requests share one download and one
        // onImageLoaded dispatch.
        if (downloaders.ContainsKey(imageId))
            return;

        Downloader dd = addDownloader(imageId);
        dd.loadFromCacheOrDownload(cachePath(imageId), cookURL(imageURL));
    }

    private static void finishDownload(string imageId, byte[] bytes)
    {
        // Ignores completions for ids that are no longer tracked, for example after clearCache.
        if (!downloaders.ContainsKey(imageId))
            return;

        Downloader downloader = downloaders[imageId];
        downloader.complete.removeAll();
        downloader.failed.removeAll();

        downloaders.Remove(imageId);
        // The 4x4 size is only a starting size; LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        texture.LoadImage(bytes);

        cacheImage(imageId, texture, bytes);

        onImageLoaded.dispatch(imageId, texture);
    }

    private static void cacheImage(string imageId, Texture2D texture, byte[] bytes)
    {
        if (!cache.ContainsKey(imageId))
            cache.Add(imageId, texture);
    }

    private static void downloadFailed(string imageId)
    {
        // Detaches the listeners before the entry is dropped, so a later request for the same id
        // starts a new download.
        removeDownloader(imageId);
        downloaders.Remove(imageId);
    }

    public static void clearCache()
    {
        string key = null;
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(cache.Keys);
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            key = (string)obj;
            // Each cached texture is destroyed before the map is cleared, so textures already
            // handed out through onImageLoaded are destroyed too.
            UnityEngine.Object.Destroy(cache[key]);
            UnityRuntimeServices.Update(enumerator, key);
        }
        cache.Clear();
        System.Collections.IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(downloaders.Keys);
        while (enumerator2.MoveNext())
        {
            object obj = enumerator2.Current;
            if (!(obj is string))
                obj = RuntimeServices.Coerce(obj, typeof(string));
            key = (string)obj;
            // Only detaches listeners and calls nothing else on the downloader, so its result
            // later reaches no handler.
            removeDownloader(key);
            UnityRuntimeServices.Update(enumerator2, key);
        }
        downloaders.Clear();
    }

    private static Downloader addDownloader(string imageId)
    {
        Downloader dd = new Downloader();
        // The lambdas capture imageId, so each downloader reports back under its own id; the
        // completion payload is cast to byte[].
        dd.complete.add(bytes => {
            finishDownload(imageId, (byte[]) bytes);
        });
        dd.failed.add(() => downloadFailed(imageId));
        downloaders.Add(imageId, dd);

        return dd;
    }

    private static void removeDownloader(string imageId)
    {
        if (!downloaders.ContainsKey(imageId))
            return;

        Downloader downloader = downloaders[imageId];
        downloader.complete.removeAll();
        downloader.failed.removeAll();
    }

    public static Texture2D imageExists(string imageId)
    {
        // Memory is checked first; a null entry falls through to the disk copy.
        if (cache.ContainsKey(imageId) && cache[imageId] != null)
            return cache[imageId];

        Texture2D result;
        // Any failure reading or decoding the cached file, including a missing file, yields null.
        try
        {
            byte[] bytes = System.IO.File.ReadAllBytes(cachePath(imageId));
            Texture2D texture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            result = texture;
        }
        catch (Exception)
        {
            result = null;
        }

        return result;
    }

    public static string imageId(string imageURL)
    {
        int fileNameStartIndex = imageURL.LastIndexOf("/") + 1;
        string fileName = imageURL.Substring(fileNameStartIndex);
        return fileName.Split(new char[] { '@' })[0];
    }

    private static string imageName(string imageId)
    {
        return string.Format("{0}@{1}.png", imageId, tk2dSystem.CurrentPlatform).ToString();
    }

    private static string cachePath(string imageId)
    {
        return string.Format("{0}{1}", AppConfig.pngCachePath, imageName(imageId)).ToString();
    }
    
    private static string cookURL(string imageURL)
    {
        // Fills the {OS} placeholder with a fixed "iOS" and {RES} with the current tk2d platform.
        return imageURL.Replace("{OS}", "iOS").Replace("{RES}", tk2dSystem.CurrentPlatform);
    }
}
