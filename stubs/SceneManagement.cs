// Stand-in for Unity's scene manager, which cannot run here: the host in example/ builds the scene
// whose build index LoadScene asks for.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>Set by the host to the scene it built, and read by it for the one asked for next.</summary>
        public static int active;
        public static int? requested;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(int sceneBuildIndex)
        {
            requested = sceneBuildIndex;
        }

        /// <summary>The host replaces the whole scene on a load, so nothing is left to unload.</summary>
        public static void UnloadSceneAsync(int sceneBuildIndex)
        {
        }
    }
}
