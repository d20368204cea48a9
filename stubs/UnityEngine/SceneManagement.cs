// Stand-in for UnityEngine.SceneManagement (Unity engine): SceneManager, Scene, LoadSceneMode
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined; Unity's enum also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name; } }
    }

    public static class SceneManager
    {
        static string s_Active = "";
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { Engine.RequestSceneLoad(sceneName); }

        internal static void SetActive(string name) { s_Active = name; }
        internal static void RaiseLoaded() { sceneLoaded?.Invoke(new Scene { m_Name = s_Active }, LoadSceneMode.Single); }
        internal static void ResetState() { s_Active = ""; sceneLoaded = null; }
    }
}
