/*
 * Queues content loads and merges repeat requests. A generic base turns multi-item and scene
 * requests into operations through abstract factory methods. Before creating anything, it scans
 * the shared load queue for an operation with the same resource name and kind. When a match
 * exists, the new callbacks are attached to that operation and it may be moved to the head of the
 * queue, so no duplicate is created. A sealed subclass supplies the concrete operation types.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BririBex.AssetManagement.Loaders
{
    /// <summary>
    /// TNormalLoadOperation covers both single and multi-item loads, which DoingMultiLoad tells
    /// apart, while TSceneLoadOperation marks scene loads, so the queue search can sort queued
    /// operations by type.
    /// </summary>
    public abstract class ResourceLoaderBase<TNormalLoadOperation, TSceneLoadOperation>
        : ContentLoaderBase<TNormalLoadOperation>, IResourceLoader
        where TNormalLoadOperation : ContentMultiLoadOperation
        where TSceneLoadOperation : ContentLoadOperation
    {
        protected ResourceLoaderBase(ContentLoadQueueProcessor<ContentLoadOperation> loadQueue) : base(loadQueue)
        {
        }

        protected abstract TNormalLoadOperation CreateMultiLoadOperation(string resourceLocation, bool async, System.Action<string> onLoadStart, System.Action<string, object[]> onAllLoadsComplete);

        /// <summary>
        /// Returns true only when a new operation was created. False means the request joined a
        /// multi-load already queued for the same location, and that operation keeps its own async
        /// setting because the async argument is ignored in that case.
        /// </summary>
        public bool LoadAllItems(string resourceLocation, bool async, System.Action<string> onLoadStart = null, System.Action<string, object[]> onAllLoadsComplete = null, bool addToFront = false)
        {
            var multiLoadNode = FindInQueueByResourceName(resourceLocation, QueueFindMode.MultiLoad);
            if (multiLoadNode != null && multiLoadNode.Value is ContentMultiLoadOperation multiLoad)
            {
                if (onLoadStart != null)
                    multiLoad.LoadStarted += onLoadStart;
                if (onAllLoadsComplete != null)
                    multiLoad.AllLoadsCompleted += onAllLoadsComplete;

                // Removing and re-adding the same node moves it to the head without creating a
                // second entry; with addToFront false the existing position is left unchanged.
                if (addToFront)
                {
                    LoadQueue.Remove(multiLoadNode);
                    LoadQueue.AddFirst(multiLoadNode);
                }

                return false;
            }

            CreateAndQueueMultiLoadOperation(resourceLocation, async, onLoadStart, onAllLoadsComplete, addToFront);

            return true;
        }

        protected virtual void CreateAndQueueMultiLoadOperation(string resourceLocation, bool async, System.Action<string> onLoadStart, System.Action<string, object[]> onAllLoadsComplete, bool addToFront)
        {
            var loadOperation = CreateMultiLoadOperation(resourceLocation, async, onLoadStart, onAllLoadsComplete);
            QueueOrRunOperation(loadOperation, addToFront);
        }

        protected abstract TSceneLoadOperation CreateSceneLoadOperation(string sceneName, bool async, System.Action<string> onLoadStart, System.Action<string, object> onLoadComplete);

        /// <summary>
        /// Follows the same merge rules as LoadAllItems, but addToFront defaults to true, so a
        /// repeated scene request jumps ahead of queued work unless the caller says otherwise.
        /// </summary>
        public bool LoadScene(string sceneName, bool async, System.Action<string> onLoadStart = null, System.Action<string, object> onLoadComplete = null, bool addToFront = true)
        {
            var sceneNode = FindInQueueByResourceName(sceneName, QueueFindMode.SceneLoad);
            if (sceneNode != null)
            {
                if (onLoadStart != null)
                    sceneNode.Value.LoadStarted += onLoadStart;
                if (onLoadComplete != null)
                    sceneNode.Value.LoadCompleted += onLoadComplete;

                if (addToFront)
                {
                    LoadQueue.Remove(sceneNode);
                    LoadQueue.AddFirst(sceneNode);
                }

                return false;
            }

            CreateAndQueueSceneLoadOperation(sceneName, async, onLoadStart, onLoadComplete, addToFront);

            return true;
        }

        protected virtual void CreateAndQueueSceneLoadOperation(string sceneName, bool async, System.Action<string> onLoadStart, System.Action<string, object> onLoadComplete, bool addToFront)
        {
            var loadOperation = CreateSceneLoadOperation(sceneName, async, onLoadStart, onLoadComplete);
            QueueOrRunOperation(loadOperation, addToFront);
        }

        /// <summary>
        /// Walks the queue from its head and returns the first node whose ResourceName equals
        /// resourceName exactly and whose operation fits searchMode, or null if none does. Example:
        /// with a queue of [multi "ui", single "ui"], SingleLoad skips the first node because its
        /// DoingMultiLoad is true and returns the second.
        /// </summary>
        protected override LinkedListNode<ContentLoadOperation> FindInQueueByResourceName(string resourceName, QueueFindMode searchMode)
        {
            for (LinkedListNode<ContentLoadOperation> node = LoadQueue.First; node != null; node = node.Next)
            {
                var operation = node.Value;

                if (operation.ResourceName != resourceName)
                    continue;

                switch (searchMode)
                {
                    // Any matches on the name alone, whatever the operation type.
                    case QueueFindMode.Any:
                        return node;

                    case QueueFindMode.SingleLoad:
                        if (operation is TNormalLoadOperation singleLoad && !singleLoad.DoingMultiLoad)
                            return node;
                        break;

                    case QueueFindMode.MultiLoad:
                        if (operation is TNormalLoadOperation multiLoad && multiLoad.DoingMultiLoad)
                            return node;
                        break;

                    case QueueFindMode.SceneLoad:
                        if (operation is TSceneLoadOperation)
                            return node;
                        break;

                    // An unrecognized mode never matches, so the scan runs on and ends by
                    // returning null.
                    default:
                        break;

                }
            }

            return null;
        }

    }

    /// <summary>
    /// Binds the base loader to ResourceContentLoadOperation for single and multi-item loads and to
    /// SceneManagerSceneLoadOperation for scenes.
    /// </summary>
    public sealed class ResourcesContentLoader : ResourceLoaderBase<ResourceContentLoadOperation, SceneManagerSceneLoadOperation>
    {

        public ResourcesContentLoader(ContentLoadQueueProcessor<ContentLoadOperation> loadQueue) : base (loadQueue)
        {
        }

        protected override ResourceContentLoadOperation CreateLoadOperation(string resourceName, bool async,
                                     System.Action<string> onLoadStart, System.Action<string,object> onLoadComplete)
        {
            return new ResourceContentLoadOperation(resourceName, async, onLoadStart, onLoadComplete);
        }

        /// <summary>
        /// Uses the same operation type as single loads; only the callback signature, object[]
        /// here, selects the multi-item constructor overload.
        /// </summary>
        protected override ResourceContentLoadOperation CreateMultiLoadOperation(string resourceLocation, bool async, System.Action<string> onLoadStart, System.Action<string, object[]> onAllLoadsComplete)
        {
            return new ResourceContentLoadOperation(resourceLocation, async, onLoadStart, onAllLoadsComplete);
        }

        protected override SceneManagerSceneLoadOperation CreateSceneLoadOperation(string sceneName, bool async, System.Action<string> onLoadStart, System.Action<string, object> onLoadComplete)
        {
            return new SceneManagerSceneLoadOperation(sceneName, async, onLoadStart, onLoadComplete);
        }
    }
}
