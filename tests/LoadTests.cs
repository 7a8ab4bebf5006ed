/*
 * Tests loading through a Game built from the library: assets from the Resources folder, bundles
 * from StreamingAssets files, assets and whole bundles out of loaded bundles, and scenes. Most
 * tests call game.Run to drain the queue before asserting. With fromMemory set, async bundle reads
 * wait in HeldReads until Run or Finish, so a held "fx" load stays current and later loads can be
 * seen waiting behind it. Expected names follow the stubs: a Resources asset is named after its
 * file without extension, a bundle after its file's first line.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BririBex.AssetManagement.Loaders;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BririBex.AssetManagement.Tests
{
public class LoadTests
{
    [Theory]
    [InlineData (false, false)]
    [InlineData (true, false)]
    [InlineData (true, true)]
    public void LoadsAndRecordsAResourcesAsset (bool async, bool throughBundlesLoader) {
        var game = new Game ();
        // With the flag set, the game's own manager is used, so a plain path with no bundle part
        // goes through the BundlesContentLoader; otherwise a separate manager with a
        // ResourcesContentLoader shares the game's queue, so game.Run still drives its load.
        var resources = throughBundlesLoader ? game.Resources : new ResourceManager (new ResourcesContentLoader (game.Queue));
        object wall = null;
        resources.Load ("textures/wall", async, (name, asset) => wall = asset);
        game.Run ();

        // The asset is named "wall", as the stub takes the file name without its extension, while
        // the manager records it under the full path "textures/wall".
        Assert.Equal ("wall", ((Object)wall).name);
        Assert.True (resources.IsLoaded ("textures/wall"));
        Assert.Same (wall, resources ["textures/wall"]);
        Assert.Equal (1, resources.Count);
        // A recorded name is answered at once, with no frame run.
        object again = null;
        resources.Load ("textures/wall", async, (name, asset) => again = asset);
        Assert.Same (wall, again);
        // The floor file exists but was never loaded, so the indexer throws instead of loading it.
        Assert.Throws<NotLoadedException> (() => resources ["textures/floor"]);
    }

    [Theory]
    [InlineData (false)]
    [InlineData (true)]
    public void LoadAllHandsEveryAssetOfAResourcesFolderToTheCallback (bool async) {
        var game = new Game ();
        var resources = new ResourceManager (new ResourcesContentLoader (game.Queue));
        string[] names = null;
        resources.LoadAll ("textures", async, (location, assets) => names = assets.Select (a => ((Object)a).name).ToArray ());
        game.Run ();

        // The stub's LoadAll sorts the folder's files by path, which puts floor before wall.
        Assert.Equal (new[] { "floor", "wall" }, names);
        // LoadAll only hands the assets to its callback; none of them are recorded by the manager.
        Assert.Equal (0, resources.Count);
    }

    [Theory]
    [InlineData (false)]
    [InlineData (true)]
    public void LoadsABundleFromAStreamingAssetsFile (bool async) {
        var game = new Game ();
        var order = new List<string> ();
        game.Bundles.Loaded += (name, bundle) => order.Add ("Loaded " + name);
        AssetBundle ui = null;
        game.Bundles.LoadBundle ("ui", async, (name, bundle) => {
            order.Add ("callback " + name);
            ui = bundle;
        });
        game.Run ();

        // The caller's own callback runs before the manager's Loaded event.
        Assert.Equal (new[] { "callback ui", "Loaded ui" }, order);
        // The bundle is kept under the requested name "ui", while its own name, which the stub
        // reads from the file's first line, is "ui.assetbundle".
        Assert.Equal ("ui.assetbundle", ui.name);
        Assert.True (game.Bundles.IsLoaded ("ui"));
        Assert.Same (ui, game.Bundles ["ui"]);
        Assert.Equal (1, game.Bundles.Count);
        // A loaded bundle is answered at once, and Loaded is not raised again.
        AssetBundle again = null;
        game.Bundles.LoadBundle ("ui", async, (name, bundle) => again = bundle);
        Assert.Same (ui, again);
        Assert.Equal (2, order.Count);
        Assert.Throws<NotLoadedException> (() => game.Bundles ["fx"]);
    }

    [Fact]
    public void LoadsABundleFromMemoryThroughTheIOWrapper () {
        var game = new Game (fromMemory: true);
        game.Bundles.LoadBundle ("ui", async: true);
        // The async load waits for its read.
        Assert.False (game.Bundles.IsLoaded ("ui"));
        game.Run ();
        Assert.Equal ("ui.assetbundle", game.Bundles ["ui"].name);

        // A sync load reads through ReadFromFile and is done when the call returns, with no frame
        // run.
        game.Bundles.LoadBundle ("fx", async: false);
        Assert.Equal ("fx", game.Bundles ["fx"].name);

        // A sync read of a missing file throws its IOException straight out of LoadBundle, and the
        // path in the message is the StreamingAssets folder plus the name and ".assetbundle".
        var error = Assert.Throws<IOException> (() => game.Bundles.LoadBundle ("none", async: false));
        Assert.Contains (Path.Combine ("Assets", "StreamingAssets") + "/none.assetbundle", error.Message);

        // A failed async read ends the load, and its error comes out of the frame that completes it.
        game.Bundles.LoadBundle ("none");
        // Finish runs the held read, which catches the IOException and hands it to the completion
        // callback rather than throwing here.
        game.Reads.Finish ();
        error = Assert.Throws<IOException> (() => game.Frames.Frame ());
        Assert.Contains ("/none.assetbundle", error.Message);
        // Busy is false after the throw, so the failed load no longer holds the queue.
        Assert.False (game.Loader.Busy);
    }

    [Theory]
    [InlineData (false)]
    [InlineData (true)]
    public void LoadsAnAssetOutOfALoadedBundle (bool async) {
        var game = new Game ();
        // A "bundle:asset" name needs its bundle loaded first; the call throws at once, sync or
        // async.
        Assert.Throws<NotLoadedException> (() => game.Resources.Load ("ui:Button", async));
        game.Bundles.LoadBundle ("ui", async);
        game.Run ();

        object button = null;
        game.Resources.Load ("ui:Button", async, (name, asset) => button = asset);
        game.Run ();
        Assert.Equal ("Button", ((Object)button).name);
        Assert.Same (button, game.Resources ["ui:Button"]);
    }

    [Theory]
    [InlineData (false)]
    [InlineData (true)]
    public void LoadsAllAssetsOfALoadedBundle (bool async) {
        var game = new Game ();
        game.Bundles.LoadBundle ("ui", async);
        game.Run ();

        string[] names = null;
        // A location that names a loaded bundle yields every asset in it, here in the order of the
        // bundle file's lines.
        game.Resources.LoadAll ("ui", async, (location, assets) => names = assets.Select (a => ((Object)a).name).ToArray ());
        game.Run ();
        Assert.Equal (new[] { "Button", "Panel" }, names);
    }

    [Fact]
    public void LoadsASceneAheadOfQueuedLoads () {
        var game = new Game (fromMemory: true);
        var done = new List<string> ();
        // The held read of "fx" keeps the queue busy, so the loads below wait.
        game.Bundles.LoadBundle ("fx");
        game.Resources.Load ("textures/wall", true, (name, asset) => done.Add (name));
        game.Resources.LoadScene ("Level", true, (name, scene) => done.Add ("replaced " + name));
        // As with Load, a later callback for a waiting scene replaces the earlier one.
        game.Resources.LoadScene ("Level", true, (name, scene) => done.Add (name));
        game.Run ();
        // Level finished before textures/wall though it was asked for later, so the scene load
        // went ahead of the waiting asset load, and only its last callback ran.
        Assert.Equal (new[] { "Level", "textures/wall" }, done);

        // A sync scene load calls back before the call returns.
        game.Resources.LoadScene ("Menu", false, (name, scene) => done.Add (name));
        Assert.Equal ("Menu", done.Last ());
    }

    [Fact]
    public void ABundleAskedForTwiceWhileItsLoadWaitsIsLoadedOnce () {
        var game = new Game (fromMemory: true);
        var loaded = new List<string> ();
        // The held read keeps "fx" current, so both "ui" requests below find the same waiting
        // load.
        game.Bundles.LoadBundle ("fx");
        game.Bundles.LoadBundle ("ui");
        game.Bundles.LoadBundle ("ui", true, (name, bundle) => loaded.Add (name));
        game.Run ();

        // The callback ran once, and Count of 2 means the manager holds just "fx" and "ui".
        Assert.Equal (new[] { "ui" }, loaded);
        Assert.Equal (2, game.Bundles.Count);
    }

    [Fact]
    public void ABundleLoadReusesNoWaitingLoadOfAnotherKindWithItsName () {
        var game = new Game (fromMemory: true);
        game.Bundles.LoadBundle ("ui", false);
        game.Bundles.LoadBundle ("fx");
        // With "fx" still held, this load-all waits in the queue under the name "ui" while the
        // bundle is unloaded and asked for again.
        game.Resources.LoadAll ("ui");
        game.Bundles.UnloadBundle ("ui", unloadAssets: false);
        game.Bundles.LoadBundle ("ui");
        game.Run ();
        // The bundle request made its own load instead of joining the waiting load-all of the same
        // name.
        Assert.True (game.Bundles.IsLoaded ("ui"));

        // A scene may share a bundle's name.
        game.Bundles.UnloadBundle ("fx");
        game.Bundles.UnloadBundle ("ui");
        game.Bundles.LoadBundle ("fx");
        // A scene load waiting under "ui" must likewise not take the place of the bundle load
        // queued just after it.
        game.Resources.LoadScene ("ui");
        game.Bundles.LoadBundle ("ui");
        game.Run ();
        Assert.Equal ("ui.assetbundle", game.Bundles ["ui"].name);
    }
}
}
