/*
 * Tests unloading: assets by name, by object and all at once, bundles with or without their
 * assets, and a disposed ResourceManager. Every load here is sync, so each call is done on return
 * and no frame is run. The bundle tests watch the Unloaded event, whose arguments are the bundle's
 * name and whether its assets went with it, and check which of the ResourceManager's records
 * survive each bundle unload.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace BririBex.AssetManagement.Tests
{
public class UnloadTests
{
    [Fact]
    public void UnloadsAssetsByNameByObjectAndAll () {
        var game = new Game ();
        game.Resources.Load ("textures/wall", false);
        game.Resources.Load ("textures/floor", false);
        var floor = game.Resources ["textures/floor"];

        game.Resources.Unload ("textures/wall");
        Assert.False (game.Resources.IsLoaded ("textures/wall"));
        // An asset that is not recorded, even one just unloaded, can't be unloaded again.
        Assert.Throws<NotLoadedException> (() => game.Resources.Unload ("textures/wall"));
        game.Resources.Unload (floor);
        Assert.False (game.Resources.IsLoaded ("textures/floor"));
        // Unloading by object checks the record too, so the same asset object throws the second
        // time.
        Assert.Throws<NotLoadedException> (() => game.Resources.Unload (floor));

        game.Resources.Load ("textures/wall", false);
        game.Resources.UnloadAllAssets ();
        Assert.Equal (0, game.Resources.Count);
    }

    [Fact]
    public void UnloadingABundleWithItsAssetsDropsTheirRecords () {
        var game = new Game ();
        var unloaded = new List<string> ();
        game.Bundles.Unloaded += (name, assets) => unloaded.Add (name + " " + assets);
        game.Bundles.LoadBundle ("ui", false);
        game.Bundles.LoadBundle ("fx", false);
        game.Resources.Load ("ui:Button", false);
        game.Resources.Load ("fx:Spark", false);
        game.Resources.Load ("textures/wall", false);
        var button = game.Resources ["ui:Button"];

        game.Bundles.UnloadBundle ("fx", unloadAssets: false);
        // Unloading a bundle without its assets keeps the records of assets taken out of it.
        Assert.True (game.Resources.IsLoaded ("fx:Spark"));
        game.Bundles.UnloadBundle ("ui");
        // UnloadBundle unloads the assets by default, so "ui" is reported with True.
        Assert.Equal (new[] { "fx False", "ui True" }, unloaded);
        Assert.False (game.Resources.IsLoaded ("ui:Button"));
        // The record of ui:Button is gone, so the object held from before no longer unloads.
        Assert.Throws<NotLoadedException> (() => game.Resources.Unload (button));
        // A bundle that is not loaded can't be unloaded.
        Assert.Throws<NotLoadedException> (() => game.Bundles.UnloadBundle ("ui"));

        // The bundle built as "ui.assetbundle" is loaded as "ui": its records go under that name.
        game.Bundles.LoadBundle ("ui", false);
        game.Resources.Load ("ui:Button", false);
        game.Bundles.UnloadAllBundles ();
        // UnloadAllBundles also unloads assets; "fx" was already gone, so "ui" is the only new
        // entry, the third in the list.
        Assert.Equal ("ui True", unloaded [2]);
        Assert.Equal (0, game.Bundles.Count);
        Assert.False (game.Resources.IsLoaded ("ui:Button"));
        // textures/wall came from the Resources folder, not from a bundle, so its record survives.
        Assert.True (game.Resources.IsLoaded ("textures/wall"));
    }

    [Fact]
    public void ADisposedResourceManagerDropsItsRecordsAndRefusesCalls () {
        var game = new Game ();
        game.Bundles.LoadBundle ("ui", false);
        game.Resources.Load ("ui:Button", false);
        game.Resources.Dispose ();

        Assert.Equal (0, game.Resources.Count);
        // After Dispose the indexer still answers with NotLoadedException, while Load and Unload
        // throw ObjectDisposedException.
        Assert.Throws<NotLoadedException> (() => game.Resources ["ui:Button"]);
        Assert.Throws<ObjectDisposedException> (() => game.Resources.Load ("textures/wall"));
        Assert.Throws<ObjectDisposedException> (() => game.Resources.Unload ("ui:Button"));
    }
}
}
