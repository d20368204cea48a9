// Stand-in for the TabTale framework: GameApplication, the app root behaviour the host puts on a DontDestroyOnLoad object; owns the scene switcher.
using TabTaleSceneManager;
using UnityEngine;

namespace TabTale
{
    public class GameApplication : MonoBehaviour
    {
        public static GameApplication Instance;

        private readonly SceneLoader sceneLoader = new SceneLoader();

        public Transform Transform
        {
            get { return transform; }
        }

        public SceneLoader SceneManager
        {
            get { return sceneLoader; }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
