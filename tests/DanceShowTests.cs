using System.Collections.Generic;
using System.Linq;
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
}
