// Stands in for the Unity engine's SceneManager: no scene content is rebuilt, loads finish at once.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene (string sceneName) {
        }

        public static AsyncOperation LoadSceneAsync (string sceneName) {
            return new AsyncOperation ();
        }
    }
}
