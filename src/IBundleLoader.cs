namespace BririBex.AssetManagement
{
/// <summary>
/// A content loader that loads <c>AssetBundle</c>s by name.
/// </summary>
public interface IBundleLoader : IContentLoader
{
}
}
