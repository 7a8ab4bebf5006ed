/*
 * Decides how each load is served. A name containing a colon is read as "bundle:asset" and loaded
 * from a bundle the bundle manager already holds. Any other name goes to a ResourcesContentLoader
 * that shares the same queue. A multi-load takes the whole location as a bundle name and loads
 * every asset in it. Scene loads become SceneManagerSceneLoadOperation.
 */
using JetBrains.Annotations;
using System;

namespace BririBex.AssetManagement.Loaders
{
public class BundlesContentLoader : ResourceLoaderBase<BundleContentLoadOperation, SceneManagerSceneLoadOperation>
{
    private readonly ResourcesContentLoader resourceLoader;
    private readonly IAssetBundleManager bundleManager;

    public BundlesContentLoader (IAssetBundleManager bundleManager, ContentLoadQueueProcessor<ContentLoadOperation> loadQueue) : base (loadQueue) {
        this.bundleManager = bundleManager;
        // Both loaders share loadQueue, so resource loads and bundle loads run in one order.
        resourceLoader = new ResourcesContentLoader (loadQueue);
    }

    protected override void CreateAndQueueLoadOperation (string resourceName, bool async, System.Action<string> onLoadStart, System.Action<string, object> onLoadComplete, bool addToFront) {
        // For example, "ui:Button" is a bundle load, while "Button" is handed to the Resources
        // loader together with its callbacks and front-of-queue flag.
        if (!resourceName.Contains (":")) {
            resourceLoader.LoadItem (resourceName, async, onLoadStart, onLoadComplete, addToFront);
        } else {
            base.CreateAndQueueLoadOperation (resourceName, async, onLoadStart, onLoadComplete, addToFront);
        }
    }

    protected override BundleContentLoadOperation CreateLoadOperation (string resourceName, bool async, System.Action<string> onLoadStart, System.Action<string, object> onLoadComplete) {
        // The split happens at the first colon. "ui:icons:Star" gives bundle "ui" and asset
        // "icons:Star". A name routed through CreateAndQueueLoadOperation always contains a colon
        // here.
        int index = resourceName.IndexOf (":", StringComparison.Ordinal);
        if (index < 0)
            throw new InvalidOperationException ("Trying to create a bundle load operation for a resource " + resourceName + " which isn't in a bundle.");
        string bundleName = resourceName.Substring (0, index);
        string bundledAssetName = resourceName.Substring (index + 1);
        // The bundle must already be loaded when the operation is created, not when it starts.
        // Queuing an asset before its bundle has finished loading throws here.
        if (!bundleManager.IsLoaded (bundleName))
            throw new NotLoadedException ("Trying to load an asset from bundle " + bundleName + " which hasn't been loaded.");
        var bundle = bundleManager [bundleName];
        return new BundleContentLoadOperation (resourceName, bundle, bundledAssetName, async, onLoadStart, onLoadComplete);
    }

    protected override BundleContentLoadOperation CreateMultiLoadOperation (string resourceLocation, bool async, System.Action<string> onLoadStart, System.Action<string, object[]> onAllLoadsComplete) {
        // No colon is expected here: the whole location is the bundle name, for example "ui".
        if (!bundleManager.IsLoaded (resourceLocation))
            throw new NotLoadedException ("Trying to load all assets from bundle " + resourceLocation + " which hasn't been loaded.");
        var bundle = bundleManager [resourceLocation];
        return new BundleContentLoadOperation (resourceLocation, bundle, async, onLoadStart, onAllLoadsComplete);
    }

    protected override SceneManagerSceneLoadOperation CreateSceneLoadOperation (string sceneName, bool async, Action<string> onLoadStart, Action<string, object> onLoadComplete) {
        return new SceneManagerSceneLoadOperation (sceneName, async, onLoadStart, onLoadComplete);
    }
}
}
