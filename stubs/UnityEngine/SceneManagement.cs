// Stand-in for UnityEngine.SceneManagement: the active scene is the one the host loaded last (Unity is not to be had here).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { m_Name = Host.ActiveSceneName }; }
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
    }
}
