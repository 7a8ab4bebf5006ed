using System.Collections.Generic;
using Xunit;

namespace BririBex.AssetManagement.Tests
{
public class QueueTests
{
    [Fact]
    public void AsyncLoadsWaitInTheQueueAndRunOneAFrame () {
        var game = new Game (fromMemory: true);
        var done = new List<string> ();
        // "fx" starts at once and its held read keeps it running.
        game.Bundles.LoadBundle ("fx", true, (name, bundle) => done.Add (name));
        Assert.True (game.Loader.Busy);
        Assert.True (game.Loader.IsQueued ("fx"));

        // A second load of a waiting name reuses its operation, and both callbacks run.
        game.Loader.LoadItem ("textures/wall", true, null, (name, asset) => done.Add ("wall 1"));
        game.Loader.LoadItem ("textures/wall", true, null, (name, asset) => done.Add ("wall 2"));
        game.Resources.Load ("textures/floor", true, (name, asset) => done.Add (name));
        game.Loader.LoadItem ("textures/floor", true, addToFront: true);
        // A cancelled load is taken off the queue and its callbacks never run.
        game.Resources.LoadScene ("Level", true, (name, scene) => done.Add (name));
        game.Resources.CancelLoad ("Level");
        Assert.False (game.Loader.IsQueued ("Level"));
        Assert.Equal (2, game.Loader.QueueCount);

        game.Reads.Finish ();
        game.Frames.Frame ();
        Assert.Equal (new[] { "fx" }, done);
        Assert.True (game.Loader.AnyItemQueued);

        game.Frames.Frame ();
        Assert.Equal (new[] { "fx", "textures/floor" }, done);
        game.Frames.Frame ();
        Assert.Equal (new[] { "fx", "textures/floor", "wall 1", "wall 2" }, done);
        Assert.False (game.Loader.Busy);
        Assert.False (game.Loader.AnyItemQueued);
    }
}
}
