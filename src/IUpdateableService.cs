namespace BririBex.AssetManagement
{
/// <summary>
/// A service that is updated once a frame by an <see cref="IServiceUpdater"/>.
/// </summary>
public interface IUpdateableService
{
    /// <summary>
    /// Called once a frame.
    /// </summary>
    void Update ();
}
}
