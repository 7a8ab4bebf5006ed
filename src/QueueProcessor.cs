using System.Collections.Generic;
using JetBrains.Annotations;

namespace BririBex.AssetManagement
{
/// <summary>
/// Runs queued items one at a time, ticking the current item once a frame until it is done.
/// </summary>
public abstract class QueueProcessor<T> : IUpdateableService
{
    /// <summary>
    /// The item being processed, or null. It is taken off the queue while it runs.
    /// </summary>
    public T CurrentlyProcessingItem { get; private set; }

    /// <summary>
    /// The number of items waiting in the queue.
    /// </summary>
    public int Count {
        get { return queue.Count; }
    }

    /// <summary>
    /// The first waiting item's node, or null.
    /// </summary>
    public LinkedListNode<T> First {
        get { return queue.First; }
    }

    private readonly LinkedList<T> queue = new LinkedList<T> ();
    private readonly bool allowMultipleItemsPerFrame;

    /// <summary>
    /// Creates the processor and registers it with the <paramref name="serviceUpdater"/>.
    /// </summary>
    /// <param name="serviceUpdater">Updates this processor once a frame</param>
    /// <param name="allowMultipleItemsPerFrame">True to start the next item in the same update that completes one</param>
    protected QueueProcessor ([NotNull] IServiceUpdater serviceUpdater, bool allowMultipleItemsPerFrame) {
        this.allowMultipleItemsPerFrame = allowMultipleItemsPerFrame;
        serviceUpdater.Register (this);
    }

    public void AddFirst (T item) {
        queue.AddFirst (item);
    }

    public void AddFirst (LinkedListNode<T> node) {
        queue.AddFirst (node);
    }

    public void AddLast (T item) {
        queue.AddLast (item);
    }

    public void Remove (LinkedListNode<T> node) {
        queue.Remove (node);
    }

    protected abstract void StartProcessingItem (T newItem);

    protected abstract void CompleteItem (T completedItem);

    /// <summary>
    /// Updates the <paramref name="item"/>, and returns true when it is done.
    /// </summary>
    protected abstract bool Tick (T item);

    void IUpdateableService.Update () {
        do {
            if (CurrentlyProcessingItem == null) {
                if (queue.Count == 0)
                    return;
                CurrentlyProcessingItem = queue.First.Value;
                queue.RemoveFirst ();
                StartProcessingItem (CurrentlyProcessingItem);
            }

            var item = CurrentlyProcessingItem;
            if (!Tick (item))
                return;
            // Cleared before completing, so completion callbacks that queue new loads find the
            // processor idle and may start them.
            CurrentlyProcessingItem = default (T);
            CompleteItem (item);
        } while (allowMultipleItemsPerFrame);
    }
}
}
