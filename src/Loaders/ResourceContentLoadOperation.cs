/*
 * Loads content from Unity's Resources folders by path. A single asset loads either synchronously
 * or through a Unity request polled by IsDone. A multi-load of a folder path always runs
 * synchronously in StartLoad with Resources.LoadAll, whatever Async says. It raises LoadCompleted
 * for each asset and then marks the operation done.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace BririBex.AssetManagement.Loaders
{
/// <summary>
/// The default <c>ResourceLoadOperation</c> implementation used to load resources out of the
/// Unity Resource System.
/// </summary>
public class ResourceContentLoadOperation : ContentMultiLoadOperation
{
    public override object [] LoadedAssets {
        get { return loadedAssets; }
    }

    public override bool IsDone {
        // A multi-load never creates a request, so even with Async set it counts as done through
        // the isDone flag set in StartLoad.
        get { return (Async && request != null && request.isDone) || isDone; }
    }

    public override object LoadedAsset {
        get {
            if (!Async)
                return loadedAsset;

            return request.asset;
        }
    }
    private ResourceRequest request;
    private bool isDone;
    private object loadedAsset;
    private object [] loadedAssets;

    public ResourceContentLoadOperation (string resourceName, bool async, System.Action<string> loadStarted, System.Action<string, object> loadCompleted) : base (resourceName, async, loadStarted, loadCompleted) {
    }

    public ResourceContentLoadOperation (string resourceLocation, bool async, System.Action<string> loadStarted, System.Action<string, object[]> allLoadsCompleted) : base (resourceLocation, async, loadStarted, allLoadsCompleted) {
    }



    /// <summary>
    /// Nothing to update: async single loads finish through request.isDone, and multi-loads are
    /// finished before the first tick.
    /// </summary>
    public override void Tick () {

    }

    public override void StartLoad () {
        base.StartLoad ();
        if (DoingMultiLoad) {
            // For example, "Textures" loads every asset under a Resources/Textures folder. Each
            // asset is reported under the folder path, not under its own name.
            Object [] assets = UnityEngine.Resources.LoadAll (ResourceName);
            loadedAssets = new object [assets.Length];
            for (int i = 0, icount = assets.Length; i < icount; i++) {
                Object asset = assets [i];
                loadedAssets [i] = asset;
                OnLoadCompleted (ResourceName, asset);
            }
            isDone = true;
        } else {
            if (Async) {
                request = UnityEngine.Resources.LoadAsync (ResourceName);
            } else {
                // If nothing exists at the path, Unity returns null, and that null becomes the
                // loaded result.
                loadedAsset = UnityEngine.Resources.Load (ResourceName);
                isDone = true;
            }
        }
    }
}
}
