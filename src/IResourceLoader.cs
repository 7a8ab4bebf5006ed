using System;

namespace BririBex.AssetManagement
{
/// <summary>
/// A content loader that also loads every asset of a location, and scenes.
/// </summary>
public interface IResourceLoader : IContentLoader
{
    /// <summary>
    /// Loads all assets at <paramref name="resourceLocation"/>, or adds the callbacks to its load if it's already waiting.
    /// </summary>
    /// <returns>True if a new load was created, false if a waiting one was reused</returns>
    bool LoadAllItems (string resourceLocation, bool async, Action<string> onLoadStart = null, Action<string, object[]> onAllLoadsComplete = null, bool addToFront = false);

    /// <summary>
    /// Loads the scene <paramref name="sceneName"/>, or adds the callbacks to its load if it's already waiting.
    /// </summary>
    /// <returns>True if a new load was created, false if a waiting one was reused</returns>
    bool LoadScene (string sceneName, bool async, Action<string> onLoadStart = null, Action<string, object> onLoadComplete = null, bool addToFront = true);
}
}
