/*
 * Collects analytics events in memory, runs popups that wait for a button answer, loads local
 * image files into textures and opens web pages. Each scene and rewarded-video record method turns
 * its inputs into an event name and a parameter dictionary, scene ids becoming names through
 * GetFlurryStringBySceneId. All of them end in the dictionary LogEvent, which only appends to
 * loggedEvents. The popup coroutines depend on the injected main controller's ShowPopup and on the
 * shared button signal, and must be run with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class GamePluginManager : MonoBehaviour
{
    public static GamePluginManager Instance;

    // analytics events sent so far: name and parameters, in order
    public List<KeyValuePair<string, Dictionary<string, object>>> loggedEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

    // rewarded video: never ready unless a test makes it so
    public bool RvIsReady { get; set; }

    [Inject]
    public GameMainController mainController { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void LogEvent(string pEventName)
    {
        // The short overloads all funnel into the dictionary overload, so every entry in
        // loggedEvents has a dictionary, possibly empty.
        LogEvent(pEventName, new Dictionary<string, object>());
    }

    public void LogEvent(string pEventName, string pParamName, string pParamValue)
    {
        LogEvent(pEventName, new Dictionary<string, object> { { pParamName, pParamValue } });
    }

    public void LogEvent(string pEventName, Dictionary<string, object> pParams)
    {
        // The dictionary is stored by reference, so changing it after the call changes the logged
        // entry too.
        loggedEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(pEventName, pParams));
    }

    public string GetFlurryStringBySceneId(GameSceneID pSceneId)
    {
        return pSceneId.GetFlurrySceneName();
    }

    public string GetTexturePersistentDataPath(string pPath)
    {
        // Joins with a forward slash: "a.png" becomes persistentDataPath + "/a.png".
        return Application.persistentDataPath + "/" + pPath;
    }

    public string characterAvatarImagePathForBig
    {
        get { return "CharacterAvatarBig.png"; }
    }

    // Loads the image file at that path into a texture for the callback; a blank one when it can't be read.
    public IEnumerator ProcessDownloadImage(string pPath, System.Action<Texture2D> pCallback)
    {
        using WWW tWww = new WWW("file://" + pPath);
        // The file scheme makes WWW read from disk; the using releases it once the coroutine
        // finishes.
        yield return tWww;
        pCallback(tWww.texture);
    }

    // Asks the player to watch a rewarded video: a yes reaches the callback as (isTestMode, true); in test mode a no does too, as (true, false).
    public IEnumerator ShowWatchRvConfirmPopup(System.Action<bool, bool> pCallback, bool pIsTestMode, string pName = "")
    {
        // Not an iterator itself: it returns ShowPopupForAnswer's enumerator, so no popup opens
        // until the caller runs it as a coroutine. Outside test mode a No or a closed popup calls
        // nothing; in test mode a close gives (true, false).
        return ShowPopupForAnswer("UIPrefabs/WatchRvConfirmPopup", pAnswer =>
        {
            if (pAnswer == "Yes" || pIsTestMode)
                pCallback(pIsTestMode, pAnswer == "Yes");
        });
    }

    // Opens the popup at that path and waits until one of its buttons is clicked (the popup then closes) or it closes otherwise;
    // the answer is the clicked button's name, or null.
    public IEnumerator ShowPopupForAnswer(string pPath, System.Action<string> pAnswer)
    {
        // Null when the prefab is missing, in which case the loop below ends at once and the
        // answer is null.
        TallenorUIPopupView tPopup = mainController.ShowPopup<TallenorUIPopupView>(pPath, IModalMaskType.Masked);
        string tAnswer = null;
        System.Action<TallenorUIButtonView> tListener = pButton =>
        {
            // Buttons of other popups fire the same signal and are ignored here.
            if (pButton.GetComponentInParent<TallenorUIPopupView>() == tPopup)
                tAnswer = pButton.name;
        };
        TallenorSignals.TallenorUIButtonSignal.AddListener(tListener);
        // A destroyed popup compares equal to null, so closing it any other way also ends the
        // wait.
        while (tPopup != null && tAnswer == null)
            yield return null;
        // The listener is removed before the popup closes and the callback runs, so later clicks
        // can't change the answer.
        TallenorSignals.TallenorUIButtonSignal.RemoveListener(tListener);
        if (tPopup != null)
            tPopup.DisappearPopupView();
        pAnswer(tAnswer);
    }

    public void ShowPrivacyPolicyPage()
    {
        Application.OpenURL("https://www.tabtale.com/privacy-policy/");
    }

    public void ShowTermsOfUse()
    {
        Application.OpenURL("https://www.tabtale.com/terms-of-use/");
    }

    // scene analytics
    public void SceneEntryRecord(GameSceneID pSceneId, bool pLocked)
    {
        SceneEntryRecord(GetFlurryStringBySceneId(pSceneId), pLocked);
    }

    public void SceneEntryRecord(string pSceneName, bool pLocked = false)
    {
        LogEvent("SceneEntryRecord", new Dictionary<string, object> { { "scene", pSceneName }, { "locked", pLocked } });
    }

    public void StartSceneEntryFlurry(bool pLocked, GameSceneID pSceneId)
    {
        // The click type comes from GameData's current entry click type, not from the caller.
        StartSceneEntryFlurry(GameData.Instance.ClickEnteySceneType, pLocked, GetFlurryStringBySceneId(pSceneId));
    }

    public void StartSceneEntryFlurry(EnteySceneClickType pClickType, bool pLocked, string pSceneName)
    {
        LogEvent("StartSceneEntryFlurry", new Dictionary<string, object> { { "scene", pSceneName }, { "locked", pLocked }, { "click", pClickType.ToString() } });
    }

    public void StartCurSceneDurationFlurry(GameSceneID pSceneId, bool pLocked)
    {
        ShowSceneStartDurationFlurry(GetFlurryStringBySceneId(pSceneId), pLocked);
    }

    public void EndCurSceneDurationFlurry(GameSceneID pSceneId, bool pLocked)
    {
        ShowSceneEndDurationFlurry(GetFlurryStringBySceneId(pSceneId), pLocked);
    }

    public void ChangeCurSceneDurationFlurry()
    {
        LogEvent("ChangeCurSceneDurationFlurry");
    }

    public void ShowSceneStartDurationFlurry(string pSceneName, bool pLocked = false)
    {
        LogEvent("SceneDurationStart", new Dictionary<string, object> { { "scene", pSceneName }, { "locked", pLocked } });
    }

    public void ShowSceneEndDurationFlurry(string pSceneName, bool pLocked = false)
    {
        LogEvent("SceneDurationEnd", new Dictionary<string, object> { { "scene", pSceneName }, { "locked", pLocked } });
    }

    public void StartAppCloseFlurry(bool pLocked, GameSceneID pSceneId)
    {
        LogEvent("AppClose", new Dictionary<string, object> { { "scene", GetFlurryStringBySceneId(pSceneId) }, { "locked", pLocked } });
    }

    // rewarded-video button analytics
    public void ButtonRvAvailableRecord(AssetCategoryType pCategory, int pIndex, bool pAvailable)
    {
        // The category goes in as its enum name, the index and flag as plain values.
        LogEvent("ButtonRvAvailable", new Dictionary<string, object> { { "category", pCategory.ToString() }, { "index", pIndex }, { "available", pAvailable } });
    }

    public void ButtonRvClickedRecord(AssetCategoryType pCategory, int pIndex)
    {
        LogEvent("ButtonRvClicked", new Dictionary<string, object> { { "category", pCategory.ToString() }, { "index", pIndex } });
    }

    public void ButtonRvClickFlurry(string pName)
    {
        LogEvent("ButtonRvClick", "name", pName);
    }

    public void ButtonRvStatusFlurry(bool pReady, string pName)
    {
        LogEvent("ButtonRvStatus", new Dictionary<string, object> { { "name", pName }, { "ready", pReady } });
    }
}
