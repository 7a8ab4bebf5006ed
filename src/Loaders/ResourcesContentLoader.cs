using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BririBex.AssetManagement.Loaders
{
    public abstract class ResourceLoaderBase<TNormalLoadOperation, TSceneLoadOperation>
        : ContentLoaderBase<TNormalLoadOperation>, IResourceLoader
        where TNormalLoadOperation : ContentMultiLoadOperation
        where TSceneLoadOperation : ContentLoadOperation
    {
        protected ResourceLoaderBase(ContentLoadQueueProcessor<ContentLoadOperation> loadQueue) : base(loadQueue)
        {
        }

        protected abstract TNormalLoadOperation CreateMultiLoadOperation(string resourceLocation, bool async, System.Action<string> onLoadStart, System.Action<string, object[]> onAllLoadsComplete);

        public bool LoadAllItems(string resourceLocation, bool async, System.Action<string> onLoadStart = null, System.Action<string, object[]> onAllLoadsComplete = null, bool addToFront = false)
        {
            var asyncMultiOperation = FindInQueueByResourceName(resourceLocation, QueueFindMode.MultiLoad);
            if (asyncMultiOperation != null && asyncMultiOperation.Value is ContentMultiLoadOperation asyncLoad)
            {
                if (onLoadStart != null)
                    asyncLoad.LoadStarted += onLoadStart;
                if (onAllLoadsComplete != null)
                    asyncLoad.AllLoadsCompleted += onAllLoadsComplete;

                if (addToFront)
                {
                    LoadQueue.Remove(asyncMultiOperation);
                    LoadQueue.AddFirst(asyncMultiOperation);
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

        public bool LoadScene(string sceneName, bool async, System.Action<string> onLoadStart = null, System.Action<string, object> onLoadComplete = null, bool addToFront = true)
        {
            var sceneLinkedListNode = FindInQueueByResourceName(sceneName, QueueFindMode.SceneLoad);
            if (sceneLinkedListNode != null)
            {
                if (onLoadStart != null)
                    sceneLinkedListNode.Value.LoadStarted += onLoadStart;
                if (onLoadComplete != null)
                    sceneLinkedListNode.Value.LoadCompleted += onLoadComplete;

                if (addToFront)
                {
                    LoadQueue.Remove(sceneLinkedListNode);
                    LoadQueue.AddFirst(sceneLinkedListNode);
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

        protected override LinkedListNode<ContentLoadOperation> FindInQueueByResourceName(string resourceName, QueueFindMode searchMode)
        {
            for (LinkedListNode<ContentLoadOperation> linkedListNode = LoadQueue.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
            {
                var operation = linkedListNode.Value;

                if (operation.ResourceName != resourceName)
                    continue;

                switch (searchMode)
                {
                    case QueueFindMode.Any:
                        return linkedListNode;

                    case QueueFindMode.SingleLoad:
                        if (operation is TNormalLoadOperation loadNormaloperation && !loadNormaloperation.DoingMultiLoad)
                            return linkedListNode;
                        break;

                    case QueueFindMode.MultiLoad:
                        if (operation is TNormalLoadOperation loadMultioperation && loadMultioperation.DoingMultiLoad)
                            return linkedListNode;
                        break;

                    case QueueFindMode.SceneLoad:
                        if (operation is TSceneLoadOperation)
                            return linkedListNode;
                        break;

                    default:
                        break;

                }
            }

            return null;
        }

    }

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
