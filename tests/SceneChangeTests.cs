/*
 * Follows a scene change from GameLoadLevelSignal to its end. The tests cover the step through the
 * Empty scene, the loading bar's progress values, the end and finish signals, the interstitial
 * that may show on the way, and a new scene that holds the transition open. Host.FinishSceneChange
 * runs frames until the change is done, and results are read from listeners, GameData and the
 * location manager.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using TabTale.Publishing;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneChangeTests
{
    [Fact]
    public void ChangeGoesThroughEmptyWithTheLoadingBarAndFinishes()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        gameData.CurSceneID = GameSceneID.Map;
        // Map is taken out of the rate-us list so the test can see the change put it back.
        gameData.RateusSceneList.Remove(GameSceneID.Map);
        int entered = records.EnterSceneCountWithRankPopClose;
        var progress = new List<float>();
        var scenes = new List<string>();
        var ended = new List<GameSceneID>();
        int barFull = 0, finished = 0;
        TallenorSignals.SceneLoadProgress.AddListener(progress.Add);
        TallenorSignals.SceneLoadProgressFinish.AddListener(full => barFull++);
        SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);
        gameData.endSceneSignal.AddListener(ended.Add);
        gameData.loadLevelFinishedSignal.AddListener(() => finished++);

        GameLoadLevelSignal loadLevel = binder.GetInstance<GameLoadLevelSignal>();
        loadLevel.Dispatch(GameSceneID.Dress);
        // A second request while the first is still running is ignored: only Dress becomes
        // current, is loaded and ends.
        loadLevel.Dispatch(GameSceneID.Gym);
        Assert.Equal(GameSceneID.Map, gameData.lastSceneId);
        Assert.Equal(GameSceneID.Dress, gameData.CurSceneID);
        Assert.Contains(GameSceneID.Map, gameData.RateusSceneList);
        Assert.Equal(entered + 1, records.EnterSceneCountWithRankPopClose);
        Host.FinishSceneChange(binder);

        // The bar reports five steps ending at 1, and the full-bar signal comes once.
        Assert.Equal(new[] { 0.1f, 0.3f, 0.6f, 0.9f, 1f }, progress);
        Assert.Equal(1, barFull);
        Assert.Equal(new[] { "Empty", "Dressup" }, scenes);
        Assert.Equal(new[] { GameSceneID.Dress }, ended);
        Assert.Equal(1, finished);
        Assert.Empty(((LocationManager)binder.GetInstance<ILocationManager>()).shownLocations);
        Assert.Equal(GameSceneID.Dress, gameData.CurSceneID);
        Assert.True(mainCtrl.SceneTranstionFinished);
    }

    [Fact]
    public void InterstitialShowsOnlyWhenReadyAfterTheGuideAndNotBought()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        LocationManager locations = (LocationManager)binder.GetInstance<ILocationManager>();
        GameLoadLevelSignal loadLevel = binder.GetInstance<GameLoadLevelSignal>();
        ZenmeNia.TallenorAudio.IsOn = true;
        mainCtrl.isGuideOver = true;

        // Ready alone is not enough. Leaving for CoverShoot shows nothing, while the change to Map
        // shows the interstitial once and leaves the sound on. Once NoAds is bought, a ready
        // interstitial is not shown again.
        locations.SetReady(ApplicationLocation.SceneTransitions, true);
        loadLevel.Dispatch(GameSceneID.CoverShoot);
        Host.FinishSceneChange(binder);
        Assert.Empty(locations.shownLocations);

        loadLevel.Dispatch(GameSceneID.Map);
        Host.FinishSceneChange(binder);
        Assert.Equal(new[] { ApplicationLocation.SceneTransitions }, locations.shownLocations);
        Assert.True(ZenmeNia.TallenorAudio.IsOn);

        mainCtrl.purchasedProducts.Add(GameProductId.NoAds);
        locations.SetReady(ApplicationLocation.SceneTransitions, true);
        loadLevel.Dispatch(GameSceneID.Dress);
        Host.FinishSceneChange(binder);
        Assert.Single(locations.shownLocations);
    }

    [Fact]
    public void NewSceneCanHoldTheTransition()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        // When HairSalon loads it dispatches a delay of true, which keeps the transition
        // unfinished through 500 frames until false is dispatched.
        Engine.RegisterScene("HairSalon", () => gameData.loadLevelDelaySignal.Dispatch(true));

        binder.GetInstance<GameLoadLevelSignal>().Dispatch(GameSceneID.HairSalon);
        Host.Frames(500);
        Assert.False(mainCtrl.SceneTranstionFinished);

        gameData.loadLevelDelaySignal.Dispatch(false);
        Host.FinishSceneChange(binder);
    }
}
