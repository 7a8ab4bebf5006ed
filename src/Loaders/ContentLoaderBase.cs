using System;
using System.Collections.Generic;

namespace BririBex.AssetManagement.Loaders
{
/// <summary>
/// Base class for implementing a resource loader.
/// </summary>
public abstract class ContentLoaderBase<TLoadOperation> : IContentLoader where TLoadOperation : ContentLoadOperation
{
    /// <summary>
    /// The Queue processor that loads assets
    /// </summary>
    protected readonly ContentLoadQueueProcessor<ContentLoadOperation> LoadQueue;

    /// <summary>
    /// Creates a new instance of <c>ContentLoaderBase</c>.
    /// </summary>
    /// <param name="loadQueue">The instance to use for processing queued items</param>
    protected ContentLoaderBase (ContentLoadQueueProcessor<ContentLoadOperation> loadQueue) {
        LoadQueue = loadQueue;
    }

    /// <inheritdoc cref="IContentLoader.QueueCount"/>>
    public int QueueCount {
        get { return LoadQueue.Count; }
    }

    /// <inheritdoc cref="IContentLoader.AnyItemQueued"/>>
    public bool AnyItemQueued {
        get { return LoadQueue.Count > 0; }
    }

    /// <inheritdoc cref="IContentLoader.Busy"/>
    public bool Busy {
        get { return LoadQueue.CurrentlyProcessingItem != null; }
    }

    /// <inheritdoc cref="IContentLoader.LoadItem"/>
    public bool LoadItem (string resourceName, bool @async, Action<string> onLoadStart = null, Action<string, object> onLoadComplete = null, bool addToFront = false) {
        // A queued single load with the same name is reused and given the new callbacks, so no
        // duplicate load is created.
        var opNode = FindInQueueByResourceName (resourceName, QueueFindMode.SingleLoad);
        if (opNode != null) {
            if (onLoadStart != null)
                opNode.Value.LoadStarted += onLoadStart;
            if (onLoadComplete != null)
                opNode.Value.LoadCompleted += onLoadComplete;
            // Moving the node forward keeps the existing operation and its earlier callbacks.
            if (addToFront) {
                LoadQueue.Remove (opNode);
                LoadQueue.AddFirst (opNode);
            }
            // Returns false when an existing queued operation was reused instead of a new one
            // being created.
            return false;
        }

        CreateAndQueueLoadOperation (resourceName, async, onLoadStart, onLoadComplete, addToFront);
        return true;
    }

    /// <inheritdoc cref="IContentLoader.CancelLoadItem"/>
    public bool CancelLoadItem (string resourceName) {
        var opNode = FindInQueueByResourceName (resourceName, QueueFindMode.Any);
        if (opNode == null)
            return false;
        // The removed operation is never started, so none of its callbacks run.
        LoadQueue.Remove (opNode);
        return true;
    }

    /// <inheritdoc cref="IContentLoader.IsQueued"/>
    public bool IsQueued (string resourceName) {
        return (LoadQueue.CurrentlyProcessingItem != null && LoadQueue.CurrentlyProcessingItem.ResourceName == resourceName) || FindInQueueByResourceName (resourceName, QueueFindMode.Any) != null;
    }

    /// <summary>
    /// The queue is able to add different kinds of load operation that hook into the 
    /// unity utilities, e.g. unity resources, asset bundles etc.
    /// </summary>
    /// <param name="resourceName">The name of the item to add</param>
    /// <param name="async">True to load asynchronously</param>
    /// <param name="onLoadStart">The rvent raised when the resource starts loading</param>
    /// <param name="onLoadComplete">The event raised when the resource is laoded</param>
    /// <param name="addToFront">True to add the load to the front of the queue, instead of the end</param>
    protected virtual void CreateAndQueueLoadOperation (string resourceName, bool async, Action<string> onLoadStart, Action<string, object> onLoadComplete, bool addToFront) {
        var op = CreateLoadOperation (resourceName, async, onLoadStart, onLoadComplete);
        QueueOrRunOperation (op, addToFront);
    }

    /// <summary>
    /// Utility to find an existing queue item.
    /// </summary>
    /// <param name="resourceName">The name of the resource to find</param>
    /// <param name="searchMode">The kind of operations to look for</param>
    /// <returns>The node in the queue, that holds the load operation, or null if it was no found</returns>
    protected virtual LinkedListNode<ContentLoadOperation> FindInQueueByResourceName (string resourceName, QueueFindMode searchMode) {
        // This is a linear scan from the front that returns the first operation with the name
        // whose kind matches the search mode.
        var node = LoadQueue.First;
        while (node != null) {
            bool multiLoad = node.Value is ContentMultiLoadOperation multi && multi.DoingMultiLoad;
            bool sceneLoad = node.Value is SceneManagerSceneLoadOperation;
            if (node.Value.ResourceName == resourceName && (searchMode == QueueFindMode.Any || (searchMode == QueueFindMode.SingleLoad && !multiLoad && !sceneLoad) || (searchMode == QueueFindMode.MultiLoad && multiLoad) || (searchMode == QueueFindMode.SceneLoad && sceneLoad)))
                return node;
            node = node.Next;
        }

        return null;
    }

    protected enum QueueFindMode
    {
        Any,
        SingleLoad,
        MultiLoad,
        SceneLoad
    }

    /// <summary>
    /// Creates a new instance of a load operation
    /// </summary>
    /// <param name="resourceName">The name of the resource to load</param>
    /// <param name="async">True to load asynchronously</param>
    /// <param name="onLoadStart">The event raised when the resource starts loading</param>
    /// <param name="onLoadComplete">The event raised when the resource is loaded</param>
    /// <returns>The instance of the load operation to queue</returns>
    protected abstract TLoadOperation CreateLoadOperation (string resourceName, bool async, Action<string> onLoadStart, Action<string, object> onLoadComplete);

    /// <summary>
    /// Queues a loadOperation if another item is loading, or loads
    /// the supplied operation, if queue is clear.
    /// </summary>
    /// <param name="loadOperation">The load operation to add to the queue</param>
    /// <param name="addToBeginning">Skip the queue and load first if this passed as true</param>
    protected void QueueOrRunOperation (ContentLoadOperation loadOperation, bool addToBeginning) {
        // A synchronous load on an idle queue runs inline, and its callbacks fire before this
        // method returns. Async loads are always queued, even when the queue is idle.
        if (LoadQueue.CurrentlyProcessingItem == null && !loadOperation.Async) {
            // Stream in right now
            loadOperation.StartLoad ();
            loadOperation.CompleteLoad ();
        } else {
            if (addToBeginning)
                LoadQueue.AddFirst (loadOperation);
            else
                LoadQueue.AddLast (loadOperation);

            // Processing is started at once when the queue is idle, instead of waiting for the
            // next update.
            if (LoadQueue.CurrentlyProcessingItem == null) {
                ((IUpdateableService)LoadQueue).Update ();
            }
        }
    }
}
}
