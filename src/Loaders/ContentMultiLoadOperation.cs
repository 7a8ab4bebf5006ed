using System;

namespace BririBex.AssetManagement.Loaders
{
/// <summary>
/// A base class load operation load multiple objects, or for all assets in a path, file or bundle.
/// </summary>
public abstract class ContentMultiLoadOperation : ContentLoadOperation
{
    protected ContentMultiLoadOperation (string resourceName, bool async, Action<string> loadStarted, Action<string, object> loadCompleted) : base (resourceName, async, loadStarted, loadCompleted) {
        DoingMultiLoad = false;
    }

    /// <summary>
    /// The base constructor receives null for LoadCompleted, so per-asset completions only reach
    /// handlers added afterwards.
    /// </summary>
    protected ContentMultiLoadOperation (string resourceLocation, bool async, Action<string> loadStarted, Action<string, object[]> allLoadsCompleted) : base (resourceLocation, async, loadStarted, null) {
        AllLoadsCompleted = allLoadsCompleted;
        DoingMultiLoad = true;
    }

    /// <summary>
    /// All loaded objects, or empty
    /// </summary>
    public abstract object[] LoadedAssets { get; }

    /// <summary>
    /// Raised with all loaded assets when a load of a resource location completes.
    /// </summary>
    public event Action<string, object[]> AllLoadsCompleted;

    /// <summary>
    /// True if the load is of all assets at a resource location.
    /// </summary>
    public bool DoingMultiLoad { get; }

    /// <summary>
    /// Exactly one of the two completion events is raised for each operation, chosen by the
    /// constructor used.
    /// </summary>
    public override void CompleteLoad () {
        if (DoingMultiLoad)
            OnAllLoadsCompleted (ResourceName, LoadedAssets);
        else
            OnLoadCompleted (ResourceName, LoadedAsset);
    }

    protected virtual void OnAllLoadsCompleted (string resourceName, object[] loadedAssets) {
        AllLoadsCompleted?.Invoke (resourceName, loadedAssets);
    }
}
}
