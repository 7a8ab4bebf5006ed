// Joins the library as a game's start-up code would: loads the bundle named by the first argument,
// then each further argument as a resource name, and prints one line a name.
using System;
using System.Linq;
using BririBex.AssetManagement;
using BririBex.AssetManagement.Example;
using BririBex.AssetManagement.Loaders;

var frames = new FrameLoop ();
var queue = new ContentLoadQueueProcessor<ContentLoadOperation> (frames);
var bundles = new AssetBundleManager (new StreamingAssetsBundleLoader (queue));
var loader = new BundlesContentLoader (bundles, queue);
var resources = new ResourceManager (loader, bundles);

void RunFrames () {
    while (loader.Busy || loader.AnyItemQueued)
        frames.Frame ();
}

bundles.LoadBundle (args [0]);
RunFrames ();

foreach (var resourceName in args.Skip (1)) {
    try {
        resources.Load (resourceName, true, (name, asset) => Console.WriteLine (name + " -> " + ((UnityEngine.Object)asset).name));
    } catch (Exception e) {
        Console.WriteLine (resourceName + " -> " + e.Message);
    }
}
RunFrames ();

bundles.UnloadAllBundles ();
resources.Dispose ();
