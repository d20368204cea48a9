/*
 * Checks the behaviour every scene manager shares, using GameSceneManagerBase on a hand-built
 * scene. The tests cover the music it starts, the scene each button signal and the Escape key
 * load, what the next button records and shows, and that Escape only closes an open dialog.
 * PlaceScene sets the current scene id before the manager is activated, so the manager reads the
 * scene it belongs to.
 */
using System.Collections.Generic;
using System.Reflection;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneBaseTests
{
    // The host builds a scene whose manager is the scene base, as a scene file would.
    internal static GameSceneManagerBase PlaceScene(IInjectionBinder binder, GameSceneID sceneId)
    {
        binder.GetInstance<GameData>().CurSceneID = sceneId;
        GameObject root = new GameObject("SceneManager");
        // The root is kept inactive until its fields are set, so Awake and OnEnable see the back,
        // next and bubble targets; two frames later Start has run as well.
        root.SetActive(false);
        GameSceneManagerBase manager = root.AddComponent<GameSceneManagerBase>();
        manager.backSceneId = GameSceneID.Map;
        manager.nextSceneId = GameSceneID.Gym;
        manager.bubbleSceneId = GameSceneID.Spa;
        manager.nextButton = new GameObject("NextButton");
        manager.nextButton.transform.SetParent(root.transform);
        manager.nextButton.SetActive(false);
        manager.bubble = new GameObject("Bubble");
        manager.bubble.transform.SetParent(root.transform);
        manager.bubbleImage = manager.bubble.AddComponent<Image>();
        root.SetActive(true);
        Host.Frames(2);
        return manager;
    }

    [Fact]
    public void EntryMusicFollowsTheScene()
    {
        IInjectionBinder binder = Host.Boot();
        SoundManager sound = binder.GetInstance<SoundManager>();
        PlaceScene(binder, GameSceneID.Map);
        // Each placement replaces the music loop, so after Clinic only activities remains on the
        // music layer.
        Assert.Equal(new[] { "map" }, sound.loopingSounds[SoundLayer.Music]);
        PlaceScene(binder, GameSceneID.Clinic);
        Assert.Equal(new[] { "activities" }, sound.loopingSounds[SoundLayer.Music]);
    }

    [Fact]
    public void ButtonsAndBackKeyLoadTheirScenes()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceScene(binder, GameSceneID.Clinic);
        var loads = new List<GameSceneID>();
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);

        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.BackHome);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.NextScene);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.BubbleButton);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);

        // Escape loads the back scene, the same Map that BackHome loads.
        Assert.Equal(new[] { GameSceneID.Map, GameSceneID.Gym, GameSceneID.Spa, GameSceneID.Map }, loads);
        Assert.Equal(EnteySceneClickType.From_Other, binder.GetInstance<GameData>().ClickEnteySceneType);
    }

    [Fact]
    public void NextButtonCountsTheCompletionAndShowsTheButton()
    {
        IInjectionBinder binder = Host.Boot();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        int before = records.GetInt("Clinic");
        GameSceneManagerBase manager = PlaceScene(binder, GameSceneID.Clinic);

        // NextButton is private and is called through reflection. The 60 frames let the button's
        // appearance finish, so its scale is above 0.9.
        typeof(GameSceneManagerBase).GetMethod("NextButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
        Host.Frames(60);

        Assert.Equal(before + 1, records.GetInt("Clinic"));
        Assert.Contains(GameSceneID.Clinic, (List<GameSceneID>)typeof(GameData).GetField("completeScenes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(binder.GetInstance<GameData>()));
        Assert.True(manager.nextButton.activeSelf);
        Assert.True(manager.nextButton.transform.localScale.x > 0.9f);
        Assert.True(manager.bubble.activeSelf);
    }

    [Fact]
    public void BackKeyOnlyClosesAnOpenDialog()
    {
        IInjectionBinder binder = Host.Boot();
        PlaceScene(binder, GameSceneID.Clinic);
        var loads = new List<GameSceneID>();
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);
        TallenorDialogManager dialogs = binder.GetInstance<TallenorDialogManager>();
        // A timeCount in the future marks a dialog as open. Escape then resets it to 0 and loads
        // no scene.
        dialogs.timeCount = Time.time + 5f;

        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);

        Assert.Empty(loads);
        Assert.Equal(0f, dialogs.timeCount);
    }
}
