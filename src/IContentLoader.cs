using System;

namespace BririBex.AssetManagement
{
/// <summary>
/// Loads content through a shared load queue.
/// </summary>
public interface IContentLoader
{
    /// <summary>
    /// The number of load operations waiting in the queue.
    /// </summary>
    int QueueCount { get; }

    /// <summary>
    /// True if any load operation is waiting in the queue.
    /// </summary>
    bool AnyItemQueued { get; }

    /// <summary>
    /// True while a load operation is being processed.
    /// </summary>
    bool Busy { get; }

    /// <summary>
    /// Loads the item with the specified <paramref name="resourceName"/>, or adds the callbacks to its load if it's already waiting.
    /// </summary>
    /// <param name="resourceName">The name of the item to load</param>
    /// <param name="async">True to load asynchronously</param>
    /// <param name="onLoadStart">The event raised when the item starts loading</param>
    /// <param name="onLoadComplete">The event raised when the item is loaded</param>
    /// <param name="addToFront">True to move the load to the front of the queue</param>
    /// <returns>True if a new load was created, false if a waiting one was reused</returns>
    bool LoadItem (string resourceName, bool async, Action<string> onLoadStart = null, Action<string, object> onLoadComplete = null, bool addToFront = false);

    /// <summary>
    /// Removes the waiting load of <paramref name="resourceName"/> from the queue.
    /// </summary>
    /// <param name="resourceName">The name of the item</param>
    /// <returns>True if a waiting load was removed</returns>
    bool CancelLoadItem (string resourceName);

    /// <summary>
    /// True if <paramref name="resourceName"/> is waiting in the queue or being loaded.
    /// </summary>
    /// <param name="resourceName">The name of the item</param>
    bool IsQueued (string resourceName);
}
}
