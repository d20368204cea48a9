// Stand-in for the TabTale framework (TabTaleSceneManager): the scene switcher behind GameApplication.SceneManager.
using System;
using UnityEngine.SceneManagement;

namespace TabTaleSceneManager
{
    public class SceneLoader
    {
        // Raised with the scene name once the scene has been loaded and built.
        public event Action<string> SceneLoaded;

        public void SwitchScene(string sceneName)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadScene(sceneName);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            if (SceneLoaded != null)
                SceneLoaded(scene.name);
        }
    }
}
