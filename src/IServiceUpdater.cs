namespace BririBex.AssetManagement
{
/// <summary>
/// Runs the <c>Update</c> of every registered service once a frame. The game provides it.
/// </summary>
public interface IServiceUpdater
{
    /// <summary>
    /// Registers the <paramref name="service"/> so its <c>Update</c> runs once a frame.
    /// </summary>
    /// <param name="service">The service to update</param>
    void Register (IUpdateableService service);
}
}
