using System;
using System.Collections.Generic;
using System.IO;
using BririBex.AssetManagement.Loaders;
using BririBex.IO;

namespace BririBex.AssetManagement.Tests
{
/// <summary>
/// The library's classes joined as a game joins them, with the game's frame loop and file reader.
/// </summary>
public class Game
{
    public readonly Frames Frames = new Frames ();
    public readonly HeldReads Reads = new HeldReads ();
    public readonly ContentLoadQueueProcessor<ContentLoadOperation> Queue;
    public readonly AssetBundleManager Bundles;
    public readonly BundlesContentLoader Loader;
    public readonly ResourceManager Resources;

    /// <param name="fromMemory">True to read bundles through <see cref="Reads"/>, whose async reads wait for <see cref="Run"/></param>
    public Game (bool fromMemory = false) {
        Queue = new ContentLoadQueueProcessor<ContentLoadOperation> (Frames);
        Bundles = new AssetBundleManager (new StreamingAssetsBundleLoader (Queue, fromMemory ? Reads : null));
        Loader = new BundlesContentLoader (Bundles, Queue);
        Resources = new ResourceManager (Loader, Bundles);
    }

    /// <summary>
    /// Finishes the held reads and runs frames until the queue is empty.
    /// </summary>
    public void Run () {
        do {
            Reads.Finish ();
            Frames.Frame ();
        } while (Queue.CurrentlyProcessingItem != null || Queue.Count > 0);
    }
}

/// <summary>
/// The game's frame loop: updates each registered service once a frame.
/// </summary>
public class Frames : IServiceUpdater
{
    private readonly List<IUpdateableService> services = new List<IUpdateableService> ();

    public void Register (IUpdateableService service) {
        services.Add (service);
    }

    public void Frame () {
        foreach (var service in services)
            service.Update ();
    }
}

/// <summary>
/// The game's file reader. Async reads are held until <see cref="Finish"/>, so loads can be seen waiting.
/// </summary>
public class HeldReads : IIOWrapper
{
    private readonly List<Action> held = new List<Action> ();

    public void ReadFromFile (string path, out byte[] bytes, out long numBytes) {
        bytes = File.ReadAllBytes (path);
        numBytes = bytes.Length;
    }

    public void ReadFromFileAsync (string path, byte[] buffer, Action<byte[], long, Exception> onComplete) {
        held.Add (() => {
            byte[] bytes = null;
            long numBytes = 0;
            Exception error = null;
            try {
                ReadFromFile (path, out bytes, out numBytes);
            } catch (IOException e) {
                error = e;
            }
            onComplete (bytes, numBytes, error);
        });
    }

    public void Finish () {
        var reads = held.ToArray ();
        held.Clear ();
        foreach (var read in reads)
            read ();
    }
}
}
