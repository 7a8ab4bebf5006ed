using BririBex.IO;
using JetBrains.Annotations;
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BririBex.AssetManagement.Loaders
{
public class BundleMemoryLoadOperation : ContentLoadOperation
{
    private readonly IIOWrapper ioWrapper;
    private readonly string bundlePath;
    private AssetBundle loadedBundle;
    private AssetBundleCreateRequest request;
    private bool isDone;
    private Exception readException;

    public override bool IsDone {
        get { return (Async && request != null && request.isDone) || isDone; }
    }

    public override object LoadedAsset {
        get {
            if (!Async)
                return loadedBundle;
            // A failed async read is thrown when the load completes, as a failed sync read is
            // thrown from StartLoad.
            if (readException != null)
                throw new IOException ("Couldn't read bundle at path " + bundlePath + ". Inspect the inner exception for more details.", readException);

            return request.assetBundle;
        }
    }

    public BundleMemoryLoadOperation (string bundlePath, string bundleName, IIOWrapper ioWrapper, bool async, Action<string> loadStarted, Action<string, object> loadCompleted) : base (bundleName, async, loadStarted, loadCompleted) {
        this.ioWrapper = ioWrapper;
        this.bundlePath = bundlePath;
    }

    public override void Tick () {
    }

    public override void StartLoad () {
        base.StartLoad ();
        // The file is read first and the bundle is created from its bytes. The request stays null
        // until the read callback runs, so IsDone stays false in between. A read error makes no
        // request and ends the load with the error kept.
        if (Async)
            ioWrapper.ReadFromFileAsync (bundlePath, null, (bytes, numBytes, exception) => {
                if (exception == null)
                    request = AssetBundle.LoadFromMemoryAsync (bytes);
                else {
                    readException = exception;
                    isDone = true;
                }
            });
        else {
            byte [] bin;
            long numBytes;
            try {
                ioWrapper.ReadFromFile (bundlePath, out bin, out numBytes);
            } catch (Exception e) {
                // Any read failure is rethrown as an IOException carrying the path, with the
                // original exception kept as the inner one.
                throw new IOException ("Couldn't read bundle at path " + bundlePath + ". Inspect the inner exception for more details.", e);
            }
            // The whole file is held in memory while the bundle is created.
            loadedBundle = AssetBundle.LoadFromMemory (bin);
            isDone = true;
        }
    }
}
}
