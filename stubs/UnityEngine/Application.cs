// Stands in for the Unity engine's Application: the project folder is Assets under the current directory.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine (Directory.GetCurrentDirectory (), "Assets", "StreamingAssets");
    }
}
