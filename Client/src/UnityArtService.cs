using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Domain;
using Services;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnityArtService : ArtService
{
  public const int NumHandlersBeforeYield = 67; //DownloadArt2: Number of handlers before we yield.

  private DateTime StartTime;

  public static GameObject AssetRoot;
  public static bool LoadLocallyInEditor = false;

  private IDictionary<string, IList<ArtDownload>> _downloading = new Dictionary<string, IList<ArtDownload>>();
  private IList<string> _failedDownloads = new List<string>();
  private string baseArtUrl = string.Empty;

  private IDictionary<string, AssetBundle> _bundleCache = new Dictionary<string, AssetBundle>();
  private IDictionary<string, IList<BundleArtDownload>> _bundleDownloading = new Dictionary<string, IList<BundleArtDownload>>(); //bundle name mapped to bag of download handlers
  private IList<string> _bundleFailedDownloads = new List<string>();

  private HashSet<string> _failedResourceLoads = new HashSet<string>();

  protected Dictionary<string, Sprite> _spriteCache = new Dictionary<string, Sprite>();
  private IDictionary<string, UnityEngine.Object> _bundleAssets = new Dictionary<string, UnityEngine.Object>();

  public override void PreloadArt(GameState gs)
  {
    //not used currently
  }

  public override void ClearMemoryCache(GameState gs)
  {
    GameObjectUtils.DestroyAllChildren(AssetRoot);
    foreach (var key in _bundleAssets.Keys)
    {
      GameObjectUtils.FullDestroy(_bundleAssets[key]);
      UnityEngine.Object.Destroy(_bundleAssets[key]);
    }
    _bundleAssets = new Dictionary<string, UnityEngine.Object>();

    foreach (var key in _bundleCache.Keys)
    {
      _bundleCache[key].Unload(true);
      UnityEngine.Object.Destroy(_bundleCache[key]);
    }
    _bundleCache = new Dictionary<string, AssetBundle>();
  }

  public override void IncrementalClearMemoryCache(GameState gs, int quantity = 1)
  {
    if (_bundleCache == null) return;

    var keysToClear = new List<string>();
    foreach (var key in _bundleCache.Keys)
    {
      if (keysToClear.Count < quantity)
        keysToClear.Add(key);
    }
    foreach (var key in keysToClear)
    {
      var val = _bundleCache[key];
      if (val != null) val.Unload(false);
      _bundleCache.Remove(key);
    }
  }

  public override void CheckCacheState(GameState gs)
  {
    if (gs == null || gs.data == null || gs.repoFact == null) return;

    var locRepoService = gs.fact.GetInstance<LocalRepositoryService>();
    string oldBundleStr = locRepoService.Load(gs, "AssetBundleVersion");
    int oldBundleVersion = 0;
    int.TryParse(oldBundleStr, out oldBundleVersion);
    if (oldBundleVersion < gs.data.AssetBundleVersion)
    {
      Caching.ClearCache();

      oldBundleVersion = gs.data.AssetBundleVersion;
      locRepoService.Save(gs, "AssetBundleVersion", oldBundleVersion.ToString());
    }
  }

  //will start a download if not currently stored
  //otherwise triggers the onDownload handler to happen
  //the handler should calling back to DownloadUtils to get the texture store in _textureCache
  public override void GetHttpFile(GameState gs, string url, OnDownloadHandler handler, object data = null)
  {
    if (string.IsNullOrEmpty(baseArtUrl))
      baseArtUrl = GetArtURLPrefix(gs);
    if (string.IsNullOrEmpty(url))
    {
      if (handler != null)
        handler(gs, url, null, data);
      return;
    }
    url = url.Replace("ARTBASE/", baseArtUrl);

    var ugs = gs as UnityGameState;
    if (ugs == null)
      return;

    //check error cache
    if (_failedDownloads.Contains(url))
    {
      if (handler != null)
        handler(gs, url, null, data);
      return;
    }

    //check to see if we're currently downloading this
    if (_downloading.ContainsKey(url))
    {
      var list = _downloading[url];
      if (list != null)
      {
        var ad = new ArtDownload();
        ad.url = url;
        ad.handler = handler;
        ad.data = data;
        list.Add(ad);
      }

      return;
    }

    if (url.IndexOf("http") < 0)
    {
      //if we're local
      var obj = Resources.Load(url);
      if (obj == null)
        _failedDownloads.Add(url);

      if (handler != null)
        handler(gs, url, obj, data);
      return;
    }

    //load us up
    var newList = new List<ArtDownload>();
    var newAd = new ArtDownload();
    newAd.url = url;
    newAd.handler = handler;
    newAd.data = data;
    newList.Add(newAd);
    _downloading[url] = newList;

    StartTime = DateTime.UtcNow;
    ugs.StartCoroutine(DownloadArt2(gs, url, data));
  }

  public static string GetCachedFilenameFromUrl(string url)
  {
    if (string.IsNullOrEmpty(url))
      return string.Empty;

    while (url.IndexOf("/") >= 0)
      url = url.Replace("/", "_");
    while (url.IndexOf("\\") >= 0)
      url = url.Replace("\\", "_");

    return Application.persistentDataPath + "/" + url;
  }

  public IEnumerator DownloadArt2(GameState gs, string url, object data)
  {
    string cachedFilename = string.Empty;
    Texture2D tex = null;

    bool usedLocalLoad = false;
    if (gs.HasLocalFileStorage())
    {
      cachedFilename = GetCachedFilenameFromUrl(url);
      if (!string.IsNullOrEmpty(cachedFilename))
      {
        bool returnNow = false;  //if we're importing on disk, return when we're done
        yield return 1;  //give chance for GUI to update

        try
        {
          byte[] textureBytes = File.ReadAllBytes(cachedFilename);
          if (textureBytes != null)
          {
            var tex2 = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            tex2.filterMode = FilterMode.Bilinear;
            tex2.LoadImage(textureBytes);
            tex = tex2;
            usedLocalLoad = true;
          }
        }
        catch (Exception ex) { gs.Log("Local load error: " + ex.Message + " -- " + url); }

        if (returnNow)
          yield break;
      }
    }

    if (tex == null)
    {
      WWW www = null;
      try
      {
        www = new WWW(url);
      }
      catch (Exception ex) { gs.Log(ex.Message); }
      yield return www;
      try
      {
        if (string.IsNullOrEmpty(www.error))
        {
          tex = www.texture;
          RenderUtils.SetupTexture(tex);
        }
        else
        {
          gs.Log("DLERROR: " + www.error + " -- " + url);
          _failedDownloads.Add(url);
        }
      }
      catch (Exception ex)
      {
        gs.Log("Download exception: " + ex.Message);
        _failedDownloads.Add(url);
      }
      try
      {
        if (www != null)
          www.Dispose();
        www = null;
      }
      catch (Exception ex) { gs.Log("Failed to dispose of www " + ex.Message); }
    }

    int numTimes = 0;
    if (_downloading.ContainsKey(url))
    {
      var list = _downloading[url];
      foreach (var ad in list)
      {
        if ((++numTimes % NumHandlersBeforeYield) == 0)
          yield return 1; //give chance for GUI to update
        //now call the onDownload in the generic Texture2D type
        //this is where the texture will actually get applied to an object or sprite
        if (ad.handler != null) ad.handler(gs, url, tex, ad.data);
      }
    }

    if (tex == null)
      _failedDownloads.Add(url);

    _downloading.Remove(url);

    if (gs.HasLocalFileStorage())
    {
      var loadedTexture = tex;
      if (loadedTexture != null && !usedLocalLoad && !string.IsNullOrEmpty(cachedFilename))
        try { File.WriteAllBytes(cachedFilename, loadedTexture.EncodeToPNG()); }
        catch (Exception ex) { gs.Log("Failed to write image to disk: " + ex.Message + " -- " + cachedFilename); }
    }

    tex = null;
    url = null;

    var EndTime = DateTime.UtcNow;
    var timeDiff = EndTime - StartTime;
    //spam, but potentially useful for debugging for slow connections
    if (timeDiff.TotalSeconds > 10)
      gs.Log("DLTIME: " + timeDiff.TotalSeconds);
  }

  private string GetAssetNameFromPath(AssetBundle ab, string assetName)
  {
    if (ab == null || string.IsNullOrEmpty(assetName))
      return assetName;

    assetName = assetName.ToLower();
    if (assetName.IndexOf("/") >= 0)
      assetName = assetName.Substring(assetName.LastIndexOf("/") + 1);
    var newAssetName = assetName;

    var veryNiceArray = ab.GetAllAssetNames();
    for (var i = 0; i < veryNiceArray.Length; i++)
    {
      var mystery = veryNiceArray[i];

      if (mystery.IndexOf(assetName) >= 0
          && mystery.LastIndexOf("/") == mystery.LastIndexOf(assetName) - 1)
      {
        newAssetName = mystery;
        break;
      }

    }

    return newAssetName;
  }

  public override void Load(GameState gs, string assetCategory, string url, OnDownloadHandler handler, object data = null, object parentIn = null)
  {
    //if the base artUrl hasn't been set yet
    if (string.IsNullOrEmpty(baseArtUrl))
    {
      baseArtUrl = GetArtURLPrefix(gs);
    }

    var parent = parentIn as GameObject;

    //edge cases
    if (string.IsNullOrEmpty(url) || gs == null || gs.fact == null)
    {
      if (handler != null)
        handler(gs, url, null, data);
      
      return;
    }





    var lowUrl = url.ToLower();

    //check if we're storage locally in a cache file first
    if (_spriteCache.ContainsKey(lowUrl))
    {
      if (handler != null)
        handler(gs, url, _spriteCache[lowUrl], data);
      return;
    }

    //check to see if we have a resource first
    if (!_failedResourceLoads.Contains(url))
    {
      var assetPath = gs.settings.GetAssetPath(assetCategory);
      var r = Resources.Load(assetPath + url);
      if (r == null)
        _failedResourceLoads.Add(url);
      else
      {
        var tex = r as Texture2D;
        if (tex != null)
        {
          var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
          _spriteCache[lowUrl] = sprite;

          if (handler != null)
            handler(gs, url, sprite, data);
        }
        else
        {
          var go = r as GameObject;
          if (go != null)
          {
            go = GameObject.Instantiate(go);
            r = go;
            go.name = go.name.Replace("(Clone)", string.Empty);

            if (parent != null)
              GameObjectUtils.AddToParent(go, parent);
          }

          if (handler != null)
            handler(gs, url, r, data);
        }
        return;
      }
    }




    //come here is we didn't fine a preloaded resource
    var ugs = gs as UnityGameState;
    if (string.IsNullOrEmpty(url))
    {
      if (handler != null)
        handler(ugs, url, null, data);
      return;
    }


    var artService = gs.fact.GetInstance<IArtService>();
    var bundleName = artService.GetBundleNameForAsset(gs, url, assetCategory);

    //check to see if the bundle + asset is already downloaded
    var asset = GetAssetFromBundleCache(bundleName, url);
    if (asset != null)
    {
      var assetGo = asset as GameObject;
      if (assetGo != null && parent != null)
        GameObjectUtils.AddToParent(assetGo, parent);

      if (handler != null)
        handler(gs, url, asset, data);
      return;
    }

    //check error cache
    if (_bundleFailedDownloads == null)
      _bundleFailedDownloads = new List<string>();
    if (_bundleFailedDownloads.Contains(bundleName))
    {
      if (handler != null)
        handler(ugs, url, null, data);
      return;
    }

    if (_bundleDownloading == null)
      _bundleDownloading = new Dictionary<string, IList<BundleArtDownload>>();

    //check to see if we're currently already downloading this bundle
    if (string.IsNullOrEmpty(baseArtUrl))
      baseArtUrl = GetArtURLPrefix(ugs);
    var bundleUrl = baseArtUrl + GetRuntimePrefix() + bundleName;

    BundleArtDownload badOut = null;
    if (_bundleDownloading.ContainsKey(bundleName))
    {
      var list = _bundleDownloading[bundleName];
      badOut = new BundleArtDownload();
      badOut.url = bundleUrl;
      badOut.bundleName = bundleName;
      badOut.assetName = url;
      badOut.handler = handler;
      badOut.data = data;
      badOut.parent = parent;
      list.Add(badOut);
      return;
    }

    //kick off the download coroutine
    var newList = new List<BundleArtDownload>();
    badOut = new BundleArtDownload();
    badOut.url = bundleUrl;
    badOut.bundleName = bundleName;
    badOut.assetName = url;
    badOut.handler = handler;
    badOut.data = data;
    badOut.parent = parent;
    newList.Add(badOut);
    _bundleDownloading[bundleName] = newList;

    StartTime = DateTime.UtcNow;
    ugs.StartCoroutine(DownloadAssetBundle2(gs, badOut));
  }

  public static string GetRuntimePrefix()
  {
    string platformName = "win/"; //default to windows
#if UNITY_ANDROID
        platformName = "Android/";
#elif UNITY_IPHONE
        platformName = "iPhone/";
#elif (UNITY_WEBGL || UNITY_WEBPLAYER)
		platformName = "WWW/";
#endif
    return Application.unityVersion + "/" + platformName;
  }

  public override string GetArtURLPrefix(GameState gs)
  {
    return base.GetArtURLPrefix(gs);
  }

  private IEnumerator DownloadAssetBundle2(GameState gs, BundleArtDownload bad)
  {
    yield return 1; //give chance for GUI to update

    var ugs = gs as UnityGameState;
    if (ugs == null || bad == null || ugs.data == null)
      yield break;

    if (string.IsNullOrEmpty(bad.url))
    {
      if (bad.handler != null)
        bad.handler(ugs, bad.assetName, null, bad.data);

      yield break;
    }

    WWW www = null;
    try { www = WWW.LoadFromCacheOrDownload(bad.url, gs.data.AssetBundleVersion); }
    catch (Exception ex) { Debug.Log(ex.Message + "\nAsset: " + bad.assetName + "\nURL: " + bad.url); }
    yield return www;
    AssetBundle bundle = null;
    try { bundle = www.assetBundle; }
    catch (Exception ex) { Debug.Log(ex.Message + "\nAsset: " + bad.assetName + "\nURL: " + bad.url); }

    if (_bundleDownloading == null)
      _bundleDownloading = new Dictionary<string, IList<BundleArtDownload>>();
    if (_bundleFailedDownloads == null)
      _bundleFailedDownloads = new List<string>();
    if (_bundleCache == null)
      _bundleCache = new Dictionary<string, AssetBundle>();

    IList<BundleArtDownload> list = new List<BundleArtDownload>();
    if (_bundleDownloading.ContainsKey(bad.bundleName))
    {
      list = _bundleDownloading[bad.bundleName];
      _bundleDownloading.Remove(bad.bundleName);
    }

    //instantly return failure due to download fail
    if (!string.IsNullOrEmpty(www.error))
    {
      gs.Log("Asset bundle download error: " + www.error + "\n" + bad.assetName + "\n" + bad.url);
      foreach (var item in list)
        if (item.handler != null)
          item.handler(gs, item.assetName, null, item.data);
      yield break;
    }

    try
    {
      if (www != null)
        www.Dispose();
      www = null;
    }
    catch (Exception ex) { gs.Log("Failed to dispose of www " + ex.Message); }

    //failure due to bad bundle
    if (bundle == null)
    {
      int numTimes = 0;
      _bundleFailedDownloads.Add(bad.bundleName);
      foreach (var item in list)
      {
        if ((++numTimes % NumHandlersBeforeYield) == 0)
          yield return 1; //give chance for GUI to update
        if (item.handler != null)
          item.handler(gs, item.assetName, null, item.data);
      }
      yield break;
    }

    //cache assets in bundle
    if (!_bundleCache.ContainsKey(bad.bundleName))
      _bundleCache[bad.bundleName] = bundle;

    //kick off all fired handlers w/ asset
    bool foundItem = false;
    foreach (var item in list)
    {
      int numTimes = 0;
      var newAsset = GetAssetFromBundleCache(item.bundleName, item.assetName, bundle);

      if (newAsset != null)
        foundItem = true;

      if ((++numTimes % NumHandlersBeforeYield) == 0)
        yield return 1; //give chance for GUI to update
      var assetGo = newAsset as GameObject;
      if (assetGo != null && item.parent != null)
        GameObjectUtils.AddToParent(assetGo, item.parent);
      if (item.handler != null)
        item.handler(gs, item.assetName, newAsset, item.data);

    }

    if (!foundItem && _bundleCache.ContainsKey(bad.bundleName))
    {
      _bundleCache.Remove(bad.bundleName);
      bundle.Unload(true);
      UnityEngine.Object.Destroy(bundle);
    }

  }

  private UnityEngine.Object GetAssetFromBundleCache(string bundleName, string assetName, AssetBundle bundleIn = null)
  {
    if (string.IsNullOrEmpty(bundleName) || string.IsNullOrEmpty(assetName))
    {
      return null;
    }

    UnityEngine.Object ret = null;
    var assetKey = (bundleName + "--" + assetName).ToLower();

    if (_bundleAssets == null)
      _bundleAssets = new Dictionary<string, UnityEngine.Object>();
    if (_bundleCache == null)
      _bundleCache = new Dictionary<string, AssetBundle>();

    if (_bundleCache.ContainsKey(bundleName) || bundleIn != null)
    {
      var bundle = bundleIn;
      if (bundle == null)
        bundle = _bundleCache[bundleName];

      var aName = GetAssetNameFromPath(bundle, assetName);
      try { ret = bundle.LoadAsset(aName); }
      catch(Exception ex)
      {
        Domain.LocalTrace.TraceException(ex, "Failed load: " + assetName);
      }
      if (ret != null)
        ret = UnityEngine.Object.Instantiate(ret);
    }
    return ret;
  }

  public override void LoadSprite(GameState gs, string assetCategory, string url, OnDownloadHandler handler, object data = null)
  {
    if (_spriteCache == null)
      _spriteCache = new Dictionary<string, Sprite>();

    if (string.IsNullOrEmpty(url) && handler != null)
    {
      handler(gs, url, null, data);
      return;
    }

    if (_spriteCache.ContainsKey(url.ToLower()) && handler != null)
    {
      handler(gs, url, _spriteCache[url.ToLower()], data);
      return;
    }

    Load(gs, assetCategory, url, handler, data);
  }

  public override void ClearSprites(GameState gs)
  {
    _spriteCache = new Dictionary<string, Sprite>();
    Resources.UnloadUnusedAssets();
    GC.Collect();
  }

}
