using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BririBex.AssetManagement
{
/// <summary>
/// The default implementation of <c>IResourceManager</c>.
/// </summary>

public class ResourceManager : IResourceManager, IDisposable
{
    /// <summary>
    /// Exposes the live dictionary rather than a copy, so changes made through it affect this
    /// manager.
    /// </summary>
    internal Dictionary<string, object> LoadedAssets {
        get { return loadedAssets; }
    }
    /// <summary>
    /// The asset with the specified <paramref name="resourceName"/> key
    /// </summary>
    /// <param name="resourceName">Name of the resource to return details for. See <see cref="AssetResolver"/></param>
    /// <returns>The asset with the specified <paramref name="resourceName"/></returns>
    /// <exception cref="NotLoadedException">Thrown when trying to access an asset that hasn't been loaded using <see cref="Load"/> first. </exception>
    /// <seealso cref="IndexOutOfRangeException"/>
    [NotNull]
    public object this [string resourceName] {
        get {
            if (!loadedAssets.TryGetValue (resourceName, out var resource))
                throw new NotLoadedException ("Asset with name " + resourceName + " has not been loaded.");
            return resource;
        }
    }
    /// <summary>
    ///Returns the number of assets that have been loaded
    /// </summary>
    public int Count {
        get { return LoadedAssets.Count; }
    }

    /// <summary>
    /// Sets up a new resource manager to load from various places.
    /// </summary>
    /// <param name="contentLoader">The content loader that will do the actual loading from filesystems/bundles/Resources folders etc.</param>
    /// <param name="bundleManager">Optional, but necessary if you need to unload an asset when it's AssetBundle is unloaded (the manager can clear all Resource Manager records of assets loaded from unloaded bundles).</param>
    public ResourceManager (IResourceLoader contentLoader, IAssetBundleManager bundleManager = null) {
        this.contentLoader = contentLoader;
        this.bundleManager = bundleManager;
        loadedAssets = new Dictionary<string, object> ();
        loadedKeys = new Dictionary<object, string> ();
        events = new Dictionary<string, Action<string, object>> ();
        loadSceneEvents = new Dictionary<string, Action<string, object>> ();
        loadAllEvents = new Dictionary<string, Action<string, object[]>> ();

        // Assets named "bundle:asset" are dropped from the records when their bundle is unloaded
        // with its assets. Dispose removes this handler.
        if (bundleManager != null)
            bundleManager.Unloaded += OnBundleUnloaded;
    }

    /// <summary>
    /// Unloads the asset with the specified <paramref name="resourceName"/>, if it's loaded.
    /// </summary>
    /// <param name="resourceName">The name of the asset to unload</param>
    /// <param name="suppressUnloadUnused">Optional bool, pass true if you don't want to have Unity cleanup unused assets after unloading</param>
    /// <exception cref="NotLoadedException">Thrown when trying to unload an asset that hasn't been loaded yet into the resource manager. </exception>
    /// <seealso cref="IndexOutOfRangeException"/>
    public void Unload (string resourceName, bool suppressUnloadUnused = false) {
        CheckDisposed ();
        if (!loadedAssets.TryGetValue (resourceName, out var loadedObject))
            throw new NotLoadedException ("Asset with name " + resourceName + " has not been loaded.");

        // Only the records are removed and the object itself is not destroyed. Unity frees it
        // later, and only if nothing else references it.
        UnloadAsset (resourceName, loadedObject);
        // Pass true when unloading several assets, then trigger one cleanup pass at the end
        // instead of one per call.
        if (!suppressUnloadUnused)
            UnityEngine.Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// Unloads the specified asset loaded through this resource manager, if it's loaded.
    /// </summary>
    /// <param name="asset">The asset to unload</param>
    /// <param name="suppressUnloadUnused">Optional bool, pass true if you don't want to have Unity cleanup unused assets after unloading</param>
    /// <exception cref="NotLoadedException">Thrown when trying to unload an asset that hasn't been loaded yet into the resource manager. </exception>
    /// <seealso cref="IndexOutOfRangeException"/>
    public void Unload (object asset, bool suppressUnloadUnused = false) {
        CheckDisposed ();
        // Uses the reverse map from object to name, so only instances recorded by this manager are
        // accepted.
        if (!loadedKeys.TryGetValue (asset, out var resourceName))
            throw new NotLoadedException ("Asset " + asset + " has not been loaded.");

        UnloadAsset (resourceName, asset);
        if (!suppressUnloadUnused)
            UnityEngine.Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// Unloads all assets loaded through this resource manager. 
    /// </summary>
    public void UnloadAllAssets () {
        CheckDisposed ();
        // ToArray takes a snapshot because UnloadAsset removes keys while the loop is running.
        foreach (var item in loadedAssets.Keys.ToArray ())
            UnloadAsset (item, loadedAssets [item]);

        // One cleanup pass runs after all records are dropped.
        UnityEngine.Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// Loads the object with the specified <paramref name="resourceName"/>, and returns it through the provided <paramref name="onLoadComplete"/> callback.
    /// </summary>
    /// <param name="resourceName">Name of the object, see <see cref="AssetResolver"/></param>
    /// <param name="async">True to load asynchronously. False to load immediately (can cause in-game hitches)</param>
    /// <param name="onLoadComplete">Event called when the resource has completed loading.</param>
    /// <remarks>
    /// To load an asset directly from an <c>AssetBundle</c>, you must name it in the format [bundleName]:[assetName].
    ///For example, to load an asset called "MyAsset" from a bundle called "assets/textures.dat/", you would want to call
    ///<code>LoadFromBundle("assets/textures.dat:MyAsset")</code>
    /// </remarks>
    public void Load (string resourceName, bool async = true, Action<string, object> onLoadComplete = null) {
        CheckDisposed ();
        // A cached asset is returned synchronously and no loader work is queued.
        if (loadedAssets.TryGetValue (resourceName, out var loadedObject)) {
            onLoadComplete?.Invoke (resourceName, loadedObject);
            return;
        }

        // One pending callback is kept per name. A second Load for the same name before completion
        // replaces the first callback.
        if (onLoadComplete != null)
            events [resourceName] = onLoadComplete;

        // The callback is stored first because a synchronous load on an idle queue can complete
        // inside this call.
        contentLoader.LoadItem (resourceName, async, OnAssetLoadStart, OnAssetLoadComplete, addToFront: false);
    }

    /// <summary>
    /// Loads all assets that are stored at the specified <paramref name="resourceLocation"/>,
    /// returning them all through the callback.
    /// </summary>
    /// <param name="resourceLocation">The location of the asset, see <see cref="AssetResolver"/></param>
    /// <param name="async">True to load asynchronously. False to load immediately (can cause in-game hitches)</param>
    /// <param name="onLoadComplete">Event called when the resource has completed loading.</param>
    /// <remarks>
    /// By using LoadAllFrom, you're able to retrieve all assets loaded from an assets folder, or a specific
    /// <c>AssetBundle</c> file.
    ///
    ///For LoadAllFrom from asset bundles, just format your string as the name of the <c>AssetBundle</c> file only,
    ///else this will interpret it as a path to a folder within a <c>Resources</c> collection of assets,
    ///according to the <paramref name="async"/> flag.
    /// </remarks>
    public void LoadAll (string resourceLocation, bool async = true, Action<string, object[]> onLoadComplete = null) {
        // Nothing is cached for LoadAll, so every call goes back to the loader.
        CheckDisposed ();
        if (onLoadComplete != null)
            loadAllEvents [resourceLocation] = onLoadComplete;

        contentLoader.LoadAllItems (resourceLocation, async, OnAssetLoadStart, OnAssetLoadAllComplete, addToFront: false);
    }

    /// <summary>
    /// Loads the scene with the specified <paramref name="sceneName"/>, returning it through <paramref name="onLoadComplete"/> event when it's been loaded.
    /// </summary>
    /// <param name="sceneName">If loading from asset bundle, specify the bundle name followed by a colon then the scene name.</param>
    /// <param name="async">True to load asynchronously. False to load immediately (can cause in-game hitches)</param>
    /// <param name="onLoadComplete">Event called when the scene has completed loading.</param>
    public void LoadScene (string sceneName, bool async = true, Action<string, object> onLoadComplete = null) {
        CheckDisposed ();
        if (onLoadComplete != null)
            loadSceneEvents [sceneName] = onLoadComplete;

        // Scene loads are placed ahead of already queued asset loads.
        contentLoader.LoadScene (sceneName, async, OnAssetLoadStart, OnSceneLoadComplete, addToFront: true);
    }

    /// <summary>
    /// Returns true if an asset with the specified <paramref name="resourceName"/>
    /// has been loaded through the Resource Manager.
    /// </summary>
    /// <param name="resourceName">The name of the resource. See <see cref="AssetResolver"/>.</param>
    /// <returns>True if the resource has been loaded through this resource manager.</returns>
    public bool IsLoaded (string resourceName) {
        CheckDisposed ();
        return loadedAssets.ContainsKey (resourceName);
    }

    /// <summary>
    /// Cancels an asset to be loaded in non-async if it's not currently being loaded.
    /// You can use this when you want to cancel or delay an asset while it's waiting in the queue,
    /// and load it immediately before Load or LoadAll has fired.
    /// </summary>
    /// <param name="resourceName">Name of the resource to cancel loading of.</param>
    /// <remarks>
    /// This does not cancel the callback for any current <c>Load</c> or <c>LoadAll</c> calls in progress.
    /// </remarks>
    public void CancelLoad (string resourceName) {
        CheckDisposed ();
        // Only a load still waiting in the queue can be cancelled. If none is found, the stored
        // callbacks are kept.
        if (!contentLoader.CancelLoadItem (resourceName))
            return;

        // One name may have pending callbacks of any kind, so all three maps are cleared.
        if (events.ContainsKey (resourceName))
            events.Remove (resourceName);
        if (loadAllEvents.ContainsKey (resourceName))
            loadAllEvents.Remove (resourceName);
        if (loadSceneEvents.ContainsKey (resourceName))
            loadSceneEvents.Remove (resourceName);
    }

    private void UnloadAsset (string resourceName, object loadedObject) {
        // Both maps are updated together so that lookup by name and lookup by object stay
        // consistent.
        loadedKeys.Remove (loadedObject);
        loadedAssets.Remove (resourceName);
    }

    /// <summary>
    /// This is passed as the start callback of every load and does nothing.
    /// </summary>
    private void OnAssetLoadStart (string resourceName) {
    }

    private void OnAssetLoadComplete (string resourceName, object asset) {
        // Indexer assignment overwrites, so a name completed twice keeps the latest object instead
        // of throwing, and the earlier object's reverse record is dropped.
        if (loadedAssets.TryGetValue (resourceName, out var previous))
            loadedKeys.Remove (previous);
        loadedAssets [resourceName] = asset;
        loadedKeys [asset] = resourceName;

        if (events.TryGetValue (resourceName, out var action)) {
            action.Invoke (resourceName, asset);
            events.Remove (resourceName);
        }
    }

    /// <summary>
    /// LoadAll results are handed to the callback only. They are not recorded, so IsLoaded and the
    /// indexer do not see them.
    /// </summary>
    private void OnAssetLoadAllComplete (string resourceLocation, object[] assets) {
        if (loadAllEvents.TryGetValue (resourceLocation, out var action)) {
            action.Invoke (resourceLocation, assets);
            loadAllEvents.Remove (resourceLocation);
        }
    }

    private void OnSceneLoadComplete (string sceneName, object scene) {
        if (loadSceneEvents.TryGetValue (sceneName, out var action)) {
            action.Invoke (sceneName, scene);
            loadSceneEvents.Remove (sceneName);
        }
    }

    private void OnBundleUnloaded (string bundleName, bool unloadedAssets) {
        // When the bundle kept its assets, the recorded objects are still valid and stay listed.
        if (!unloadedAssets)
            return;

        var removeLater = new List<string> (loadedAssets.Count / 2);

        foreach (var item in loadedAssets.Keys) {
            // Only names of the form "bundle:asset" match. For example, bundle "ui" matches
            // "ui:Button" but not "uikit:Button" or "ui".
            if (item.StartsWith (bundleName) && item.Length > bundleName.Length && item [bundleName.Length] == ':')
                removeLater.Add (item);
        }

        // Removal is deferred because the dictionary cannot change while its keys are being
        // enumerated.
        for (int i = 0; i < removeLater.Count; i++)
            UnloadAsset (removeLater [i], loadedAssets [removeLater [i]]);
    }

    /// <summary>
    /// All public members except Count and the indexer call this check first.
    /// </summary>
    private void CheckDisposed () {
        if (disposed)
            throw new ObjectDisposedException (GetType ().FullName);
    }

    private readonly Dictionary<string, object> loadedAssets;
    private readonly Dictionary<object, string> loadedKeys;
    private readonly Dictionary<string, Action<string, object>> events;
    private readonly Dictionary<string, Action<string, object>> loadSceneEvents;
    private readonly Dictionary<string, Action<string, object[]>> loadAllEvents;
    private readonly IResourceLoader contentLoader;
    private readonly IAssetBundleManager bundleManager;
    private bool disposed;

    #region Dispose
    /// <summary>
    /// Disposes off the loaded assets. 
    /// </summary>
    /// <remarks>Note that this will not dispose of assets loaded externally (all assets loaded through this manager will now have been destroyed).</remarks>
    /// <param name="disposing">Is this called from the Dispose method</param>
    protected virtual void Dispose (bool disposing) {
        // This guard makes repeated Dispose calls harmless.
        if (!disposed) {
            // Unity's API must be called from the main thread, and the finalizer does not run
            // there, so the cleanup pass only happens on an explicit Dispose.
            if (disposing) {
                // dispose of everything: the records are dropped first, so the cleanup pass can
                // free the assets
                loadedKeys.Clear ();
                loadedAssets.Clear ();
                UnityEngine.Resources.UnloadUnusedAssets ();
            }

            // Without unsubscribing, the bundle manager's event would keep this instance reachable
            // and still receive calls.
            if (bundleManager != null)
                bundleManager.Unloaded -= OnBundleUnloaded;
        }
        disposed = true;
    }

    /// <inheritdoc/>
    public void Dispose () {
        Dispose (true);
        GC.SuppressFinalize (this);
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~ResourceManager () {
        Dispose (false);
    }
    #endregion
}
}
