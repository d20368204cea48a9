using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

public class GameMainController : MonoBehaviour
{
    public static GameMainController Instance;
    public static bool useIceGround;

    // true while no scene change is running
    public bool SceneTranstionFinished { get; set; } = true;
    // the first-time flow (tutorial) is done
    public bool isGuideOver { get; set; }
    public string CurPopupName { get; set; }

    // products bought; empty unless a test's own call adds one
    public List<GameProductId> purchasedProducts = new List<GameProductId>();

    private bool mTouchEnable = true;

    [Inject]
    public IModalityManager modalityManager { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    public string AgeGateAgeKey
    {
        get { return "AgeGateAge"; }
    }

    public string AgeGatePopupKey
    {
        get { return "AgeGatePopup"; }
    }

    void Awake()
    {
        Instance = this;
    }

    public bool IsPurchased(GameProductId pProductId)
    {
        return purchasedProducts.Contains(pProductId);
    }

    public void SetTouchEnable(bool pEnable)
    {
        mTouchEnable = pEnable;
    }

    public bool GetTouchEnable()
    {
        return mTouchEnable;
    }

    // Only the Show is locked (by stars, in GameSceneManagerBase); no other scene has a lock.
    public bool GetSceneIsLocked(GameSceneID pSceneId)
    {
        return false;
    }

    public bool getCurSceneLock
    {
        get { return GetSceneIsLocked(GameData.Instance.CurSceneID); }
    }

    // the player's last ranking (100 until a show is ranked); items of a better rank stay locked
    public int curRankLevel
    {
        get { return recordStateModel.lastrankValue; }
    }

    // the pointer is over the UI
    public bool IsUITouched
    {
        get { return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(); }
    }

    public void ShowPopup(string pPrefabPath, IModalMaskType pMaskType = IModalMaskType.NonMasked)
    {
        ShowPopup<Transform>(pPrefabPath, pMaskType);
    }

    // Opens the prefab at that Resources path as a modal popup and answers its component T (null when there is no prefab).
    public T ShowPopup<T>(string pPrefabPath, IModalMaskType pMaskType) where T : Component
    {
        if (Resources.Load<GameObject>(pPrefabPath) == null)
        {
            Debug.LogWarning("ShowPopup: no prefab at " + pPrefabPath);
            return null;
        }
        CurPopupName = pPrefabPath;
        IModalHandle tHandle = modalityManager.Add(new AppModalHandle(pPrefabPath, pMaskType), true, false);
        AppModalView tView = ((ModalityManager)modalityManager).openModals.Find(modal => modal.handle == tHandle);
        return tView != null ? tView.GetComponent<T>() : null;
    }

    public void ShowAgeGatePopup()
    {
        ShowPopup("UIPrefabs/AgeGatePrefab", IModalMaskType.Masked);
    }

    // signs the player in to Game Center
    public void ProcessAuthenticateGameCenter()
    {
        if (!Social.localUser.authenticated)
            Social.localUser.Authenticate(pSuccess => Debug.Log("Game Center sign-in: " + pSuccess));
    }

    // saves the screen as the current show's preview picture (a PNG under the persistent data path) and records its path
    public void SaveImageAndRecord()
    {
        string tPath = "ShowPreview_" + System.DateTime.Now.Ticks + ".png";
        Texture2D tTexture = ScreenCapture.CaptureScreenshotAsTexture();
        File.WriteAllBytes(GamePluginManager.Instance.GetTexturePersistentDataPath(tPath), tTexture.EncodeToPNG());
        Destroy(tTexture);
        GameData.Instance.curRecordVideoData.preViewTexturePath = tPath;
    }

    // each makeup item used once counts one
    public void SetMakeupAchievements(string pAssetId)
    {
        if (recordStateModel.GetBool("MakeupAchievements_" + pAssetId))
            return;
        recordStateModel.SetData("MakeupAchievements_" + pAssetId, true);
        AddAchievementProgress("MakeupAchievements", 1);
    }

    public void SetGymAchievements(int pValue)
    {
        AddAchievementProgress("GymAchievements", pValue);
    }

    public void SetHairSalonAchievements(int pValue)
    {
        AddAchievementProgress("HairSalonAchievements", pValue);
    }

    // keeps the achievement's progress in the records and reports it to Game Center
    private void AddAchievementProgress(string pAchievementId, int pValue)
    {
        int tProgress = recordStateModel.GetInt(pAchievementId) + pValue;
        recordStateModel.SetData(pAchievementId, tProgress);
        Social.ReportProgress(pAchievementId, tProgress, pSuccess => { });
    }
}
