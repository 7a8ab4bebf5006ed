using System.Collections.Generic;

namespace BririBex.AssetManagement.Example
{
/// <summary>
/// Stands in for the engine's per-frame update: calls each registered service's <c>Update</c> once a frame.
/// </summary>
public class FrameLoop : IServiceUpdater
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
}
