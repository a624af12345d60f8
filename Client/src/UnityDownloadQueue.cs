/*
 * Queues plain art downloads and bundle asset requests and starts them one at a time. Init sets
 * the game state, creates both lists and starts a loop coroutine. Each pass of the loop takes the
 * oldest plain art request before any bundle request and hands it to the art service as a new
 * coroutine. GetArt and GetBundleArt only add to the lists that Init creates, so Init must run
 * before them.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Domain;
using UnityEngine;

internal class ArtDownload
{
    public string url;
    public OnDownloadHandler handler;
    public object data;
}
internal class BundleArtDownload
{
    public string url;
    public string bundleName;
    public string assetName;
    public OnDownloadHandler handler;
    public object data;
    public GameObject parent;
}

public class UnityDownloadQueue : MonoBehaviour
{
	public UnityDownloadQueue()
	{}

    private List<ArtDownload> arts;
    private List<BundleArtDownload> bundles;
    private GameState _gs;

    /// <summary>
    /// Dequeues at most one request per call, plain art first. Returns true whenever a request was
    /// removed, even a null one or one that was dropped.
    /// </summary>
    public bool HandlerRoutine()
    {
        if (arts != null && arts.Count > 0)
        {
            var art = arts[0];
            arts.RemoveAt(0);

            if (art != null)
                StartCoroutine(_gs.artService.GetArtActual(_gs, art.url, art.handler, art.data));

            return true;
        }

        if (bundles != null && bundles.Count > 0)
        {
            var b = bundles[0];
            bundles.RemoveAt(0);

            if (b != null)
            {
                // A bundle name the bundle manager does not find drops the request without calling
                // its handler.
                var bundle = _gs.bundleManager.GetBundleNodeFromArray(b.bundleName);
    			if (bundle != null)
                    StartCoroutine(_gs.artService.GetBundleAssetActual(_gs, b.url, new BundleAsset(bundle, b.assetName), b.handler, b.data));
            }

            return true;
        }

        return false;
    }

    public IEnumerator DoHandlerRoutine()
    {
        var wait = new WaitForSeconds(2f);
		while (true)
	    {
            var ret = HandlerRoutine();

            // While work remains, requests start 0.1 s apart, so five queued arts take about 0.4 s
            // to start. An empty queue is checked every 2 s.
            if (ret)
                yield return new WaitForSeconds(0.1f);
            else
                yield return wait;
        }
    }

    public void Init(GameState gs)
	{
 	    _gs = gs;
 
		arts = new List<ArtDownload>();
		bundles = new List<BundleArtDownload>();
        StartCoroutine(DoHandlerRoutine());
    }

    public void GetArt(string url, OnDownloadHandler callback, object data = null)
    {
        // A null or empty url is not queued, and its callback is never called.
        if (string.IsNullOrEmpty(url))
            return;

		var art = new ArtDownload();
        art.url = url;
        art.handler = callback;
        art.data = data;

        arts.Add(art);
    }

	public void GetBundleArt(string url, string bundleName, string assetName, OnDownloadHandler callback, object data)
	{
		var art = new BundleArtDownload();
        art.url = url;
        art.bundleName = bundleName;
        art.handler = callback;
        art.data = data;
        art.assetName = assetName;

		art.parent = gameObject;
        bundles.Add(art);

	}
}
