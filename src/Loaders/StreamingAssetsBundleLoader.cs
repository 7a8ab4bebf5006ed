/*
 * Builds bundle load operations for files under the streaming assets folder, choosing the
 * operation type by whether an IO wrapper was supplied.
 */
using UnityEngine;
using BririBex.IO;

namespace BririBex.AssetManagement.Loaders
{
    public class StreamingAssetsBundleLoader : ContentLoaderBase<ContentLoadOperation>, IBundleLoader
    {
        readonly IIOWrapper ioWrapper;

        public StreamingAssetsBundleLoader(ContentLoadQueueProcessor<ContentLoadOperation> loadQueue, IIOWrapper ioWrapper = null) : base(loadQueue)
        {
            this.ioWrapper = ioWrapper;
        }

        protected override ContentLoadOperation CreateLoadOperation(string resourceName, bool async,
                        System.Action<string> onLoadStart, System.Action<string,object> onLoadComplete)
        {
            // Example: resourceName "ui/menu" gives streamingAssetsPath + "/ui/menu.assetbundle",
            // while the plain name stays the operation's resource name.
            var path = Application.streamingAssetsPath;

            // Without a wrapper a file-based operation is built; otherwise the memory operation is
            // built and also receives the wrapper.
            if (ioWrapper == null)
                return new BundleFileLoadOperation(path + "/" + resourceName + Configuration.AssetBundleFileExtension, resourceName, async, onLoadStart, onLoadComplete);

            return new BundleMemoryLoadOperation(path + "/" + resourceName + Configuration.AssetBundleFileExtension, resourceName, ioWrapper, async,
                                onLoadStart, onLoadComplete);
        }
    }

}
