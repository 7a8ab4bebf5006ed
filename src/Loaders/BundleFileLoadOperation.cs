/*
 * Opens an AssetBundle from a file path, either synchronously inside StartLoad or through Unity's
 * async file request. ResourceName holds the bundle name, while the file is read from bundlePath.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BririBex.AssetManagement.Loaders
{
public class BundleFileLoadOperation : ContentLoadOperation
{
    private readonly string bundlePath;
    private AssetBundle loadedBundle;
    private AssetBundleCreateRequest request;
    private bool isDone;

    public override bool IsDone {
        // The async case needs a request to exist before it can be done. The sync case sets isDone
        // when the file has been opened.
        get { return (Async && request != null && request.isDone) || isDone; }
    }

    public override object LoadedAsset {
        get {
            if (!Async)
                return loadedBundle;

            return request.assetBundle;
        }
    }

    public BundleFileLoadOperation (string bundlePath, string bundleName, bool async, Action<string> onLoadStart, Action<string, object> onLoadComplete) : base (bundleName, async, onLoadStart, onLoadComplete) {
        this.bundlePath = bundlePath;
    }

    /// <summary>
    /// Nothing to update per frame, because async completion is read from request.isDone.
    /// </summary>
    public override void Tick () {
    }

    public override void StartLoad () {
        base.StartLoad ();
        if (Async)
            request = AssetBundle.LoadFromFileAsync (bundlePath);
        else {
            loadedBundle = AssetBundle.LoadFromFile (bundlePath);
            isDone = true;
        }
    }
}
}
