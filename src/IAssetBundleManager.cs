using System;
using UnityEngine;

namespace BririBex.AssetManagement
{
/// <summary>
/// Keeps the loaded <c>AssetBundle</c>s by the name they were loaded under.
/// </summary>
public interface IAssetBundleManager
{
    /// <summary>
    /// The loaded bundle with the specified <paramref name="bundleName"/>.
    /// </summary>
    /// <exception cref="NotLoadedException">Thrown when the bundle hasn't been loaded.</exception>
    AssetBundle this [string bundleName] { get; }

    /// <summary>
    /// Raised with the bundle's name and the bundle when a bundle has been loaded.
    /// </summary>
    event Action<string, AssetBundle> Loaded;

    /// <summary>
    /// Raised with the bundle's name, and whether its assets were unloaded, when a bundle has been unloaded.
    /// </summary>
    event Action<string, bool> Unloaded;

    /// <summary>
    /// The number of loaded bundles.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// True if the bundle with the specified <paramref name="bundleName"/> has been loaded.
    /// </summary>
    bool IsLoaded (string bundleName);
}
}
