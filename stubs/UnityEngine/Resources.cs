// Stands in for the Unity engine's Resources: reads the files under Assets/Resources in the current directory.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string Root => Path.Combine (Directory.GetCurrentDirectory (), "Assets", "Resources");

        /// <summary>
        /// The file whose path under Assets/Resources, without its extension, is <paramref name="path"/>, or null.
        /// </summary>
        public static Object Load (string path) {
            var folder = Path.Combine (Root, Path.GetDirectoryName (path) ?? "");
            string name = Path.GetFileName (path);
            if (!Directory.Exists (folder) || !Directory.EnumerateFiles (folder).Any (f => Path.GetFileNameWithoutExtension (f) == name))
                return null;
            return new Object { name = name };
        }

        public static ResourceRequest LoadAsync (string path) {
            return new ResourceRequest { asset = Load (path) };
        }

        /// <summary>
        /// One asset for each file of the folder <paramref name="path"/> under Assets/Resources.
        /// </summary>
        public static Object[] LoadAll (string path) {
            var folder = Path.Combine (Root, path);
            if (!Directory.Exists (folder))
                return new Object[0];
            return Directory.GetFiles (folder).OrderBy (f => f).Select (f => new Object { name = Path.GetFileNameWithoutExtension (f) }).ToArray ();
        }

        public static AsyncOperation UnloadUnusedAssets () {
            return new AsyncOperation ();
        }
    }
}
