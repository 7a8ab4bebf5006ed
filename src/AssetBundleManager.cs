using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BririBex.AssetManagement
{
/// <summary>
/// Handles loading of asset bundles.
/// </summary>
public class AssetBundleManager : IAssetBundleManager
{
    /// <summary>
    /// Details for the bundle with the specified <paramref name="bundleName"/> key
    /// </summary>
    /// <param name="bundleName">Name of the bundle to return details for</param>
    /// <returns>The AssetBundle instance with the specified <paramref name="bundleName"/></returns>
    /// <exception cref="NotLoadedException">Thrown when trying to access an <c>AssetBundle</c> that hasn't been loaded yet into the bundle manager. </exception>
    /// <seealso cref="IndexOutOfRangeException"/>
    [NotNull]
    public AssetBundle this [string bundleName] {
        get {
            // Throws instead of returning null so the getter can keep its NotNull promise; check
            // IsLoaded first to avoid the exception.
            if (!loadedAssetBundles.TryGetValue (bundleName, out var bundle))
                throw new NotLoadedException ("Bundle with name " + bundleName + " has not been loaded.");
            return bundle;
        }
    }

    /// <inheritdoc cref="IAssetBundleManager.Loaded"/>
    public event Action<string, AssetBundle> Loaded;
    /// <inheritdoc cref="IAssetBundleManager.Unloaded"/>
    public event Action<string, bool> Unloaded;

    /// <inheritdoc cref="IAssetBundleManager.Count"/>
    public int Count {
        // Counts only bundles whose load has finished. Requests still queued in the loader are not
        // included.
        get { return loadedAssetBundles.Count; }
    }

    private readonly IBundleLoader bundleLoader;
    private readonly Dictionary<string, AssetBundle> loadedAssetBundles = new Dictionary<string, AssetBundle> ();
    private readonly Dictionary<string, Action<string, AssetBundle>> bundleLoadEvents = new Dictionary<string, Action<string, AssetBundle>> ();
    /// <summary>
    /// Creates an <c>AssetBundleManager</c> instance, with the <paramref name="bundleLoader"/> used to load bundle files when requested.
    /// </summary>
    /// <param name="bundleLoader">The content loader used to load the actual bundles.</param>
    public AssetBundleManager (IBundleLoader bundleLoader) {
        this.bundleLoader = bundleLoader;
    }



    /// <summary>
    /// Loads the bundle with the specified name, and returns it through the provided <paramref name="onLoadComplete"/> callback,
    /// or, if you'd prefer an event-based approach, calls the <see cref="Loaded"/> event.
    /// </summary>
    /// <param name="bundleName">The name of the bundle to load. See <see cref="AssetResolver.CreateBundleName"/></param>
    /// <param name="async"></param>
    /// <param name="onLoadComplete">Event called when the bundle has finished loading.</param>
    /// <remarks>Use <see cref="Loaded"/> for a notification for when any bundle has been loaded (onLoadComplete should be prioritised for bundle loads however)</remarks>
    /// <seealso cref="IndexOutOfRangeException"/>
    public void LoadBundle (string bundleName, bool async = true, Action<string, AssetBundle> onLoadComplete = null) {
        // An already loaded bundle is returned at once through the callback, and the Loaded event
        // is not raised again.
        if (loadedAssetBundles.TryGetValue (bundleName, out var bundle)) {
            onLoadComplete?.Invoke (bundleName, bundle);
            return;
        }

        // Only one pending callback is kept per bundle name, so a later request for the same name
        // replaces an earlier one.
        if (onLoadComplete != null)
            bundleLoadEvents [bundleName] = onLoadComplete;

        // The callback is stored before this call because a synchronous load can reach
        // OnBundleLoadComplete before LoadItem returns.
        bundleLoader.LoadItem (bundleName, async, onLoadStart: null, OnBundleLoadComplete, addToFront: false);
    }

    /// <summary>
    /// Unloads the bundle with the specified name, and raises the <see cref="Unloaded"/> event if it was loaded.
    /// </summary>
    /// <param name="bundleName">The name of the bundle to load. See <see cref="AssetResolver.CreateBundleName"/></param>
    /// <param name="unloadAssets">True to remove all assets which are being loaded/have been loaded from this bundle</param>
    /// <exception cref="NotLoadedException">Thrown when trying to unload a bundle that hasn't been loaded yet into the bundle manager. </exception>
    /// <seealso cref="IndexOutOfRangeException"/>
    public void UnloadBundle (string bundleName, bool unloadAssets = true) {
        if (!loadedAssetBundles.TryGetValue (bundleName, out var bundle))
            throw new NotLoadedException ("Bundle with ID " + bundleName + " is not loaded.");
        // The entry is removed before Unload and the event, so Unloaded handlers already see
        // IsLoaded as false.
        loadedAssetBundles.Remove (bundleName);
        bundle.Unload (unloadAssets);
        Unloaded?.Invoke (bundleName, unloadAssets);
    }

    /// <summary>
    /// Unloads all bundles that have been loaded.
    /// </summary>
    public void UnloadAllBundles () {
        // Unloaded handlers run during this enumeration, so they must not load or unload bundles
        // here. Changing the dictionary would break the loop.
        foreach (var pair in loadedAssetBundles) {
            pair.Value.Unload (true);
            Unloaded?.Invoke (pair.Key, true);
        }
        // The dictionary is cleared after the loop because removing entries inside the foreach
        // would invalidate the enumerator.
        loadedAssetBundles.Clear ();
    }

    /// <inheritdoc cref="IAssetBundleManager.IsLoaded"/>
    public bool IsLoaded (string bundleName) {
        return loadedAssetBundles.ContainsKey (bundleName);
    }

    /// <summary>
    /// bundleObject must be an AssetBundle or the cast throws. Indexer assignment overwrites, so a
    /// reused load that completes twice keeps the latest bundle instead of throwing.
    /// </summary>
    private void OnBundleLoadComplete (string bundleName, object bundleObject) {
        var bundle = (AssetBundle)bundleObject;
        loadedAssetBundles [bundleName] = bundle;

        // The entry is removed before the callback runs, so it is cleared even if the callback
        // throws. The per-request callback runs before the global Loaded event.
        if (bundleLoadEvents.TryGetValue (bundleName, out var action)) {
            bundleLoadEvents.Remove (bundleName);
            action.Invoke (bundleName, bundle);
        }

        Loaded?.Invoke (bundleName, bundle);
    }
}
}
