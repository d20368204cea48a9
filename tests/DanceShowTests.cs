using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DanceShowTests
{
    // The host's part: an object of the Show scene under a parent, with its component T whose fields pFields sets while the
    // object is inactive, so that it registers as a scene object does.
    static T Place<T>(string pName, Transform pParent, System.Action<T> pFields = null) where T : Component
    {
        GameObject tObject = new GameObject(pName);
        tObject.SetActive(false);
        tObject.transform.SetParent(pParent);
        T tView = tObject.GetComponent<T>() ?? tObject.AddComponent<T>();
        pFields?.Invoke(tView);
        tObject.SetActive(true);
        return tView;
    }

    [Fact]
    public void DesignDanceBuildsTheSkillListAndEnablesNextWhenEverySlotIsFilled()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        gameData.curSkatingType = SkatingType.Couple;
        gameData.designDanceDataArray = new[] { -1, -1, -1 };
        gameData.listAvailableDanceItem = new List<DesignDanceEffectData> { new DesignDanceEffectData(), new DesignDanceEffectData() };
        RectTransform canvas = Place<RectTransform>("Canvas", null, c => c.gameObject.AddComponent<CanvasScaler>());
        canvas.sizeDelta = new Vector2(1136, 640);
        GameObject nextParent = null;
        DesignDanceManagerView view = Place<DesignDanceManagerView>("DesignDance", canvas, v =>
        {
            foreach (string tName in new[] { "danceListParent", "skillListParent", "buttonsParent", "processParent", "secondStep", "secondHandParent", "tipShield", "effectParent", "topLeftAnchor", "topRightAnchor", "backButton" })
                typeof(DesignDanceManagerView).GetField(tName).SetValue(v, Place<Transform>(tName, v.transform).gameObject);
            v.particleEffect = new GameObject("particle");
            nextParent = Place<Transform>("NextParent", v.transform).gameObject;
            v.nextButton = Place<Image>("Next", nextParent.transform).gameObject;
            Place<Transform>("NextDisabled", nextParent.transform);
            Place<Transform>("Icon", v.nextButton.transform);
        });
        var flown = new List<int>();
        gameData.initDanceListItemSignal.AddListener((index, image, anim, advanced) => { flown.Add(index); gameData.designDanceDataArray[index] = anim; });
        Host.Frames(2);

        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.DesignDance);
        Host.Frames(20);

        GameObject list = view.skillListParent;
        Assert.Equal(view.transform, list.transform.parent);
        Assert.Equal(-325f, list.transform.localPosition.y, 3);
        Assert.Equal(325f, view.danceListParent.transform.localPosition.y, 3);
        Assert.All(list.GetComponentsInChildren<DesignDanceSkillItemView>(), item => Assert.Equal(SkatingType.Couple, item.skatingType));
        Assert.Equal(1136f, list.GetComponentInChildren<ScrollRect>().GetComponent<RectTransform>().GetWidth());
        Assert.Equal(160 * 9 + 20 * 8 + 40, list.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth());

        Transform skill = list.GetComponentInChildren<DesignDanceSkillItemView>().transform;
        GameObject slot = Place<Transform>("Slot", view.danceListParent.transform).gameObject;
        slot.transform.position = new Vector3(300, 200, 0);
        foreach (int tIndex in new[] { 0, 2 })
        {
            gameData.initDanceListItemDataSignal.Dispatch(new DesignDanceEffectData { fromTrans = skill, toTrans = slot.transform, targetIndex = tIndex, targetAnimIndex = 4 });
            Host.Frames(14);
            Assert.InRange(view.effectParent.transform.GetChild(0).position.x, 300f, 400f);
            Host.Frames(6);
        }
        Assert.Equal(new[] { 0, 2 }, flown);
        Assert.Equal(0, view.effectParent.transform.childCount);
        Assert.True(view.nextButton.GetComponent<Image>().raycastTarget);
        Assert.Equal(Vector3.zero, nextParent.transform.GetChild(1).localScale);
        Assert.True(view.nextButton.transform.localScale.x > 0.9f);

        gameData.designDanceDataArray[2] = -1;
        gameData.checkDesignDanceOverSignal.Dispatch();
        Assert.False(view.nextButton.GetComponent<Image>().raycastTarget);
        Assert.Equal(Vector3.one, nextParent.transform.GetChild(1).localScale);

        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.PlayDance);
        Host.Frames(20);
        Assert.True(list == null);
        Assert.Equal(325f, view.processParent.transform.localPosition.y, 3);
        Assert.Equal(-100, gameData.curDanceSkillIndex);
    }

    [Fact]
    public void PlayDanceSlidesTheEffectsPanelInWithTheTrailsAndSwapsCategories()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        PlayDanceManagerView view = Place<PlayDanceManagerView>("PlayDance", null, v =>
        {
            v.pauseButtonObj = Place<Transform>("Pause", null).gameObject;
            v.secondTipObj = Place<Transform>("Tip", v.transform).gameObject;
        });

        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.PlayDance);
        Host.Frames(20);
        Assert.Equal(75f, view.pauseButtonObj.transform.localPosition.x, 3);

        gameData.showEffectUISingal.Dispatch();
        Host.Frames(30);
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        Transform items = view.transform.GetChild(0);
        Assert.Equal(new[] { "Character_Foot_1", "Character_Foot_2", "Character_Foot_3" }, items.GetChild(0).Cast<Transform>().Select(item => item.name));
        Assert.Equal(-200f, items.localPosition.x, 3);

        gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance, "UIPrefabs/Show_Effect_Audios");
        Host.Frames(1);
        Assert.True(items == null);
        Assert.Equal("Tip", view.transform.GetChild(0).name);
        gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance, "UIPrefabs/Show_Effect_Trails");
        Assert.Equal(80f, view.transform.GetChild(0).localPosition.x);
    }

    static void SetStep(Component pView, DanceStep pStep = DanceStep.PlayDance)
    {
        pView.GetType().GetField("targetDanceStep", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(pView, pStep);
    }

    [Fact]
    public void SelectedEffectsPlayAndAreRecordedWithTheirTime()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GameCharacterController girl = Place<GameCharacterController>("Girl", null);
        Transform bone = Place<Transform>("Bone", Place<Transform>("Hips", girl.transform));
        bone.position = new Vector3(1, 0.5f, 2);
        GamePlayerDressController.Instance.mCurCharacterController = girl;
        AudioSource sound = null;
        Transform group = Place<Transform>("Group", Place<Transform>("Audios", Place<Transform>("Effects", null)));
        Place<PlayDanceAudioEffectView>("Audio_1", group, v => { SetStep(v); sound = Place<AudioSource>("Sound", v.transform, a => a.clip = Resources.Load<AudioClip>("Sounds/clap")); });
        ParticleSystem particles = null;
        Place<PlayDanceParticleEffectView>("Particle_1", null, v => { SetStep(v); particles = Place<ParticleSystem>("Fx", v.transform, p => p.playOnAwake = false); });
        ParticleSystem shadowFx = null;
        PlayDanceShadowEffectView shadow = Place<PlayDanceShadowEffectView>("Shadow_1", null, v =>
        {
            SetStep(v);
            v.isFollowPlayer = true;
            typeof(PlayDanceShadowEffectView).GetField("targetFollowName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(v, "Bone");
            shadowFx = Place<ParticleSystem>("Fx", v.transform);
        });
        gameData.curTimeIndex = 7;

        foreach (string tName in new[] { "Audio_1", "Particle_1", "Shadow_1" })
            gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, tName);
        Host.Frames(2);

        Assert.Equal(new[] { "7,Audio_1", "7,Particle_1", "7,Shadow_1" }, gameData.curRecordVideoData.danceEffectData);
        Assert.Equal(80, gameData.EffectsScore);
        Assert.Equal(3, records.ShowTeachStep);
        Assert.True(sound.isPlaying && particles.isPlaying && shadowFx.isPlaying);
        Assert.Equal(new Vector3(1, 0, 2), shadow.transform.position);
        gameData.pauseGameSignal.Dispatch(true);
        Assert.False(sound.isPlaying);
        gameData.pauseGameSignal.Dispatch(false);
        Assert.True(sound.isPlaying);
        gameData.stopPlayDanceEffectSignal.Dispatch();
        Assert.False(sound.isPlaying || particles.isPlaying);

        gameData.curTimeIndex = 9;
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_1");
        Assert.True(particles.isPlaying);
        Assert.Equal("9,Particle_1", gameData.curRecordVideoData.danceEffectData.Last());
        Assert.Equal(80, gameData.EffectsScore);
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_2");
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Shadow_2");
        Assert.False(particles.isPlaying || shadowFx.gameObject.activeSelf);
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_1");
        Host.Frames(260);
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void SkateTrailFollowsTheFootOnTheIceAndFallsBackToTheDefault()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        Transform foot = Place<Transform>("Foot_L", Place<GameCharacterController>("Girl", null).transform);
        foot.position = new Vector3(1, 0.5f, 2);
        GameObject trailPrefab = Place<Transform>("Trail", null).gameObject, stonePrefab = Place<Transform>("IceStone", null).gameObject;
        PlayDanceTrailEffectView[] trails = new[] { "Character_Foot_1", "Character_Foot_2" }.Select(tName => Place<PlayDanceTrailEffectView>(tName, null, v =>
        {
            SetStep(v);
            v.isFollowPlayer = v.isLeft = true;
            v.isDefault = tName.EndsWith("1");
            v.workTime = 1;
            v.effectPrefab = trailPrefab;
            v.iceStonePrefab = stonePrefab;
            typeof(PlayDanceTrailEffectView).GetField("targetFollowName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(v, "Foot_L");
        })).ToArray();

        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Character_Foot_2");
        Host.Frames(2);
        Assert.Equal(new Vector3(1, 0, 2), trails[1].transform.position);
        Assert.Equal(0, trails[1].transform.childCount);
        foot.position = new Vector3(1.5f, 0.05f, 2);
        Host.Frames(2);
        Transform trail = trails[1].transform.GetChild(0);
        Assert.True(gameData.leftFootSkating);
        Assert.Equal(foot, Object.FindObjectOfType<AutoFollowView>().followTrans);
        foot.position = new Vector3(2, 0.5f, 2);
        Host.Frames(1);
        Assert.Null(trail.parent);
        Assert.False(gameData.leftFootSkating);
        Host.Frames(50);
        Assert.Null(Object.FindObjectOfType<AutoFollowView>());
        Assert.Equal("0,Character_Foot_1", gameData.curRecordVideoData.danceEffectData.Last());
        foot.position = new Vector3(2, 0, 2);
        Host.Frames(2);
        Assert.Equal(1, trails[0].transform.childCount);
        Host.Frames(200);
        Assert.True(trail == null);
        Assert.Equal(1, trails[0].transform.childCount);
    }
}
