using System;

namespace BririBex.AssetManagement
{
/// <summary>
/// Thrown when an asset or bundle is asked for, or unloaded, before it has been loaded.
/// </summary>
public class NotLoadedException : Exception
{
    public NotLoadedException (string message) : base (message) {
    }
}
}
