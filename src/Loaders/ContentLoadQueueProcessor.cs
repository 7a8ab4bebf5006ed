/*
 * Connects the generic queue processor to load operations. Starting an item calls StartLoad, each
 * tick updates it and reports IsDone, and completing it calls CompleteLoad.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace BririBex.AssetManagement.Loaders
{
/// <summary>
/// Queue processor which runs queued content load operations.
/// </summary>
public class ContentLoadQueueProcessor<T> : QueueProcessor<T> where T : ContentLoadOperation
{
    public ContentLoadQueueProcessor ([NotNull] IServiceUpdater serviceUpdater, bool allowMultipleItemsPerFrame = false) : base (serviceUpdater, allowMultipleItemsPerFrame) {
    }



    protected override void StartProcessingItem (T newItem) {
        newItem.StartLoad ();
    }

    protected override void CompleteItem (T completedItem) {
        completedItem.CompleteLoad ();
    }

    /// <summary>
    /// Tick runs before IsDone is read, so an operation can gather its results in the same call
    /// that reports it finished.
    /// </summary>
    protected override bool Tick (T item) {
        item.Tick ();
        return item.IsDone;
    }
}
}
