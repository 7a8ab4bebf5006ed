using System;

namespace BririBex.AssetManagement.Loaders
{
/// <summary>
/// A base class for an asset loading operation.
/// </summary>
public abstract class ContentLoadOperation
{
    /// <summary>
    /// The loaded object (only set once <see cref="IsDone"/> is true).
    /// </summary>
    public abstract object LoadedAsset { get; }

    /// <summary>
    /// True if the object has finished loading.
    /// </summary>
    public abstract bool IsDone { get; }

    /// <summary>
    /// Whether the load is asynchronous.
    /// </summary>
    public bool Async { get; }

    /// <summary>
    /// The Resource name.
    /// </summary>
    public string ResourceName { get; }

    /// <summary>
    /// Raised when the load starts.
    /// </summary>
    public event Action<string> LoadStarted;

    /// <summary>
    /// Called when the load is complete.
    /// </summary>
    public event Action<string, object> LoadCompleted;

    /// <summary>
    /// Callbacks passed to the constructor become the first subscribers of each event. Later
    /// handlers are added after them.
    /// </summary>
    protected ContentLoadOperation (string resourceName, bool async, Action<string> loadStarted, Action<string, object> loadCompleted) {
        ResourceName = resourceName;
        LoadStarted = loadStarted;
        LoadCompleted = loadCompleted;
        Async = async;
    }

    /// <summary>
    /// Called when the load is started.
    /// </summary>
    public virtual void StartLoad () {
        // Subclasses call this before starting their own work, so LoadStarted fires before any
        // loading begins.
        OnLoadStarted (ResourceName);
    }



    /// <summary>
    /// Called when the load is completed.
    /// </summary>
    public virtual void CompleteLoad () {
        // LoadedAsset is read only at this point, after IsDone is true.
        OnLoadCompleted (ResourceName, LoadedAsset);
    }

    /// <summary>
    /// Called by the loader to update the operation.
    /// </summary>
    public abstract void Tick ();

    /// <summary>
    /// Raises the <see cref="LoadStarted"/> event.
    /// </summary>
    /// <param name="resourceName">The name of the resource that started loading</param>
    protected virtual void OnLoadStarted (string resourceName) {
        LoadStarted?.Invoke (resourceName);
    }

    /// <summary>
    /// Raises the <see cref="LoadCompleted"/> event.
    /// </summary>
    /// <param name="resourceName">The name of the resource that finished loading</param>
    /// <param name="loadedAsset">The asset</param>
    protected virtual void OnLoadCompleted (string resourceName, object loadedAsset) {
        LoadCompleted?.Invoke (resourceName, loadedAsset);
    }
}
}
