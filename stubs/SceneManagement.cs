// Stand-in for UnityEngine.SceneManagement: a load asked for replaces the scene at the frame's end (see Host).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadSceneAsync(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}
