using System;

namespace BririBex.AssetManagement
{
/// <summary>
/// Loads, keeps and unloads assets by name.
/// </summary>
public interface IResourceManager
{
    /// <summary>
    /// The loaded asset with the specified <paramref name="resourceName"/>.
    /// </summary>
    /// <exception cref="NotLoadedException">Thrown when the asset hasn't been loaded.</exception>
    object this [string resourceName] { get; }

    /// <summary>
    /// The number of loaded assets.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Loads the asset with the specified <paramref name="resourceName"/>.
    /// </summary>
    void Load (string resourceName, bool async = true, Action<string, object> onLoadComplete = null);

    /// <summary>
    /// Loads all assets at the specified <paramref name="resourceLocation"/>.
    /// </summary>
    void LoadAll (string resourceLocation, bool async = true, Action<string, object[]> onLoadComplete = null);

    /// <summary>
    /// Loads the scene with the specified <paramref name="sceneName"/>.
    /// </summary>
    void LoadScene (string sceneName, bool async = true, Action<string, object> onLoadComplete = null);

    /// <summary>
    /// Cancels the waiting load of <paramref name="resourceName"/>.
    /// </summary>
    void CancelLoad (string resourceName);

    /// <summary>
    /// Unloads the asset with the specified <paramref name="resourceName"/>.
    /// </summary>
    void Unload (string resourceName, bool suppressUnloadUnused = false);

    /// <summary>
    /// Unloads the specified <paramref name="asset"/>.
    /// </summary>
    void Unload (object asset, bool suppressUnloadUnused = false);

    /// <summary>
    /// Unloads all loaded assets.
    /// </summary>
    void UnloadAllAssets ();

    /// <summary>
    /// True if the asset with the specified <paramref name="resourceName"/> has been loaded.
    /// </summary>
    bool IsLoaded (string resourceName);
}
}
