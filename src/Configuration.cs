/*
 * Holds the shared file extension appended to asset bundle paths.
 */
namespace BririBex.AssetManagement
{
    public static class Configuration
    {
        public const string AssetBundleFileExtension = ".assetbundle";
    }
}
