// Stands in for the Unity engine's AssetBundle. A bundle file is UTF-8 text: its first line is the
// bundle's name, each further line names one asset in it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object> ();

        public static AssetBundle LoadFromFile (string path) {
            return File.Exists (path) ? LoadFromMemory (File.ReadAllBytes (path)) : null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync (string path) {
            return new AssetBundleCreateRequest { assetBundle = LoadFromFile (path) };
        }

        public static AssetBundle LoadFromMemory (byte[] binary) {
            var lines = Encoding.UTF8.GetString (binary).Split ('\n').Select (l => l.Trim ()).Where (l => l.Length > 0).ToArray ();
            var bundle = new AssetBundle { name = lines.FirstOrDefault () };
            bundle.assets.AddRange (lines.Skip (1).Select (l => new Object { name = l }));
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync (byte[] binary) {
            return new AssetBundleCreateRequest { assetBundle = LoadFromMemory (binary) };
        }

        public Object LoadAsset (string name) {
            return assets.FirstOrDefault (a => a.name == name);
        }

        public AssetBundleRequest LoadAssetAsync (string name) {
            return new AssetBundleRequest { asset = LoadAsset (name) };
        }

        public Object[] LoadAllAssets () {
            return assets.ToArray ();
        }

        public AssetBundleRequest LoadAllAssetsAsync () {
            return new AssetBundleRequest { allAssets = LoadAllAssets () };
        }

        /// <summary>
        /// The argument is ignored here and the asset list is always cleared; in Unity, true also
        /// destroys objects already loaded from the bundle, while false leaves them in memory.
        /// </summary>
        public void Unload (bool unloadAllLoadedObjects) {
            assets.Clear ();
        }
    }
}
