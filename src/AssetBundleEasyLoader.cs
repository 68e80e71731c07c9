/*
 * An editor-only trigger: ticking loadNow with url set subscribes onLoaded to the downloader's
 * version-0 signal, starts the load, and clears the flag so it fires once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AssetBundleEasyLoader : MonoBehaviour
{
  public String url;

  public bool loadNow = false;

  public void Update()
  {
    if (loadNow && Application.isEditor && !String.IsNullOrEmpty(url))
    {
      load(url);
      loadNow = false;
    }
  }

  public virtual void load(object assetUrl)
  {
    AssetBundleDownLoader.onBundleLoaded(url, 0).add(new CallableListener<AssetBundle>(onLoaded));
    AssetBundleDownLoader.load(url, 0);
  }

  private void onLoaded(AssetBundle bundle)
  {
  }

  public void Start()
  {
  }
}
