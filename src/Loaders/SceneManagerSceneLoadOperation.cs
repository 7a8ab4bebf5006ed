/*
 * Loads a scene by name through SceneManager, either asynchronously or at once, and reports
 * completion only through IsDone, since Tick does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BririBex.AssetManagement.Loaders
{
    public class SceneManagerSceneLoadOperation : ContentLoadOperation
    {
        AsyncOperation request;
        bool isDone;

        public override object LoadedAsset { get { return null; } }
        /// <summary>
        /// Before StartLoad both request and isDone are unset, so this is false. After it, async
        /// loads follow the AsyncOperation and synchronous loads follow the flag.
        /// </summary>
        public override bool IsDone => (Async && request != null && request.isDone) || isDone;

        public SceneManagerSceneLoadOperation(string resourceName, bool async,
                        System.Action<string> loadStarted, System.Action<string, object> loadCompleted)
            : base(resourceName, async, loadStarted, loadCompleted)
        {
        }

        public override void Tick()
        {
        }

        public override void StartLoad()
        {
            base.StartLoad();

            if (Async)
                request = SceneManager.LoadSceneAsync(ResourceName);
            else
            {
                SceneManager.LoadScene(ResourceName);
                isDone = true;
            }
        }
    }

}
