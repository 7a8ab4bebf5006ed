/*
 * Loads assets from an AssetBundle that is already open: one named asset, or every asset in the
 * bundle when built with the all-loads constructor. A synchronous load finishes entirely inside
 * StartLoad. An asynchronous load keeps the Unity request and is polled through IsDone. For an
 * asynchronous multi-load, Tick copies the results once the request finishes. In multi-load mode,
 * LoadCompleted is raised once per asset with the operation's resource name. The base CompleteLoad
 * then hands over either LoadedAsset or LoadedAssets.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace BririBex.AssetManagement.Loaders
{
public class BundleContentLoadOperation : ContentMultiLoadOperation
{
    private readonly AssetBundle bundle;
    private readonly string assetName;
    private AssetBundleRequest request;
    private bool isDone;
    private object loadedAsset;
    private object[] loadedAssets;
    public override object [] LoadedAssets {
        get { return loadedAssets; }
    }

    public override bool IsDone {
        // For async loads, this is true once StartLoad has created the request and Unity reports
        // it finished. For sync loads, StartLoad sets isDone itself.
        get { return (Async && request != null && request.isDone) || isDone; }
    }

    public override object LoadedAsset {
        get {
            // Sync loads keep their result in a field. Async loads read it straight from the
            // request.
            if (!Async)
                return loadedAsset;

            return request.asset;
        }
    }

    public BundleContentLoadOperation (string resourceName, AssetBundle bundle, string assetName, bool async, System.Action<string> onLoadStart, System.Action<string, object> loadCompleted) : base (resourceName, async, onLoadStart, loadCompleted) {
        this.assetName = assetName;
        this.bundle = bundle;
    }

    public BundleContentLoadOperation (string bundleName, AssetBundle bundle, bool async, System.Action<string> loadStarted, System.Action<string, object[]> allLoadsCompleted) : base (bundleName, async, loadStarted, allLoadsCompleted) {
        this.bundle = bundle;
    }

    public override void Tick () {
        // The null check makes the copy run only once, and only in the call where the async
        // all-assets request has finished. Because Tick runs before IsDone is read, LoadedAssets
        // is filled by the time the load is completed.
        if (loadedAssets == null && Async && DoingMultiLoad && IsDone) {
            loadedAssets = new object [request.allAssets.Length];
            for (int i = 0, icount = request.allAssets.Length; i < icount; i++) {
                Object asset = request.allAssets [i];
                loadedAssets [i] = asset;
                // Each asset raises the single-load completion with the operation's name, not the
                // asset's name. For a bundle "ui" holding three assets, the handler runs three
                // times with "ui".
                OnLoadCompleted (ResourceName, asset);
            }
        }
    }

    public override void StartLoad () {
        base.StartLoad ();
        if (DoingMultiLoad) {
            if (Async) {
                // Unlike the sync path, nothing is copied here; Tick does that later.
                request = bundle.LoadAllAssetsAsync ();
            } else {
                var assets = bundle.LoadAllAssets ();
                loadedAssets = new object [assets.Length];
                for (int i = 0, icount = assets.Length; i < icount; i++) {
                    Object asset = assets [i];
                    loadedAssets [i] = asset;
                    OnLoadCompleted (ResourceName, asset);
                }
                isDone = true;
            }
        } else {
            if (Async) {
                // assetName is the part after the first colon, as split by BundlesContentLoader.
                request = bundle.LoadAssetAsync (assetName);
            } else {
                loadedAsset = bundle.LoadAsset (assetName);
                isDone = true;
            }
        }
    }
}
}
