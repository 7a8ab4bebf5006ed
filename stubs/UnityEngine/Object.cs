// Stands in for the Unity engine's UnityEngine.Object: a named asset.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }
}
