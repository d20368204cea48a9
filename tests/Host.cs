/*
 * Boots a fresh game for every test and advances it in fixed steps. Tests run one at a time
 * because Boot resets the engine and the static first context that all tests share.
 */
using System;
using System.IO;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the host in tests: a fresh engine, the first scene's objects, the root context.
public static class Host
{
    public static IInjectionBinder Boot()
    {
        Engine.Reset();
        Context.firstContext = null;
        // A new temporary data path per boot keeps saved records from one test out of the next.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameObject app = new GameObject("GameApplication");
        app.AddComponent<GameApplication>();
        app.AddComponent<BackButtonService>();
        UnityEngine.Object.DontDestroyOnLoad(app);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        // Adding GameContextView is expected to set Context.firstContext, which the next line
        // casts and reads.
        new GameObject("Root").AddComponent<GameContextView>();
        return ((MVCSContext)Context.firstContext).injectionBinder;
    }

    /// <summary>
    /// Each frame is one engine step of deltaTime, 0.02 s unless given.
    /// </summary>
    public static void Frames(int count, float deltaTime = 0.02f)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(deltaTime);
    }

    // Runs frames until the scene change in progress has finished.
    public static void FinishSceneChange(IInjectionBinder binder)
    {
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        // At most 1000 steps, 20 s of game time, before the assertion fails.
        for (int i = 0; i < 1000 && !mainCtrl.SceneTranstionFinished; i++)
            Engine.Step(0.02f);
        Assert.True(mainCtrl.SceneTranstionFinished);
    }
}
