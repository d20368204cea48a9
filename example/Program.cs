/*
 * Sets up a first scene by hand, checks that the root context bound the game's main services, then
 * drives two scene changes frame by frame. Adding GameContextView starts the context, and the test
 * reads its objects back from that context's injection binder. After one frame, it dispatches the
 * load signal for CoverPage and then Map. After each dispatch it steps frames until the main
 * controller reports the transition finished, and it prints the listeners' output along the way.
 * The exit code is 0 when both changes land on the requested scene and 1 at the first one that
 * does not.
 */
using System;
using System.IO;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// The host's part: the first scene's objects, frames, and two scene changes.
public static class Program
{
    public static int Main()
    {
        // Each run gets a new folder in the temp directory, so files written by an earlier run
        // cannot carry over into this one.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));

        GameObject app = new GameObject("GameApplication");
        app.AddComponent<GameApplication>();
        app.AddComponent<BackButtonService>();
        // This object is kept across the scene loads below, and GameContext finds its
        // BackButtonService with FindObjectOfType when it binds.
        UnityEngine.Object.DontDestroyOnLoad(app);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        // AddComponent runs GameContextView's Awake at once, and Awake creates and starts the root
        // context that Context.firstContext returns on the next line.
        new GameObject("Root").AddComponent<GameContextView>();

        IInjectionBinder binder = ((MVCSContext)Context.firstContext).injectionBinder;
        GameData gameData = binder.GetInstance<GameData>();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        // Prints True only if the binder hands out the same object as the lazily created static
        // instance.
        Console.WriteLine("bound GameData: " + (gameData == GameData.Instance));
        Console.WriteLine("bound GameMainController under: " + mainCtrl.transform.parent.name);
        Console.WriteLine("bound GamePluginManager: " + binder.GetInstance<GamePluginManager>().name);
        Console.WriteLine("bound GamePlayerDressController: " + binder.GetInstance<GamePlayerDressController>().name);
        Console.WriteLine("bound BackButtonService: " + binder.GetInstance<BackButtonService>().name);
        Console.WriteLine("bound CocoAssetsManager under: " + binder.GetInstance<TallenorAssetsManager>().transform.parent.name);
        Console.WriteLine("bound CocoDialogManager under: " + binder.GetInstance<TallenorDialogManager>().transform.parent.name);

        TallenorSignals.SceneLoadProgress.AddListener(p => Console.WriteLine("loading bar: " + p));
        TallenorSignals.SceneLoadProgressFinish.AddListener(b => Console.WriteLine("loading bar full"));
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        gameData.loadLevelFinishedSignal.AddListener(() => Console.WriteLine("loadLevelFinishedSignal"));

        Engine.Step(0.02f);
        GameLoadLevelSignal loadLevel = binder.GetInstance<GameLoadLevelSignal>();
        foreach (GameSceneID scene in new[] { GameSceneID.CoverPage, GameSceneID.Map })
        {
            Console.WriteLine("change scene to " + scene);
            loadLevel.Dispatch(scene);
            // Each change gets at most 1000 frames of 0.02 s, which is 20 s of game time, and the
            // loop stops as soon as the transition reports finished.
            for (int frame = 0; frame < 1000 && !mainCtrl.SceneTranstionFinished; frame++)
                Engine.Step(0.02f);
            // The run fails if the transition never finished, or if it finished in a scene other
            // than the one requested.
            if (!mainCtrl.SceneTranstionFinished || gameData.CurSceneID != scene)
            {
                Console.WriteLine("the scene change to " + scene + " did not finish");
                return 1;
            }
            Console.WriteLine("now in " + gameData.CurSceneID + ", came from " + gameData.lastSceneId);
        }
        return 0;
    }
}
