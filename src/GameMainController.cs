using System.Collections.Generic;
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
        get { return GamePlayerDressController.Instance.recordStateModel.lastrankValue; }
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

    public void ProcessAuthenticateGameCenter()
    {
        throw new System.NotImplementedException();
    }

    public void SaveImageAndRecord()
    {
        throw new System.NotImplementedException();
    }

    public void SetMakeupAchievements(string pAssetId)
    {
        throw new System.NotImplementedException();
    }

    public void SetGymAchievements(int pValue)
    {
        throw new System.NotImplementedException();
    }

    public void SetHairSalonAchievements(int pValue)
    {
        throw new System.NotImplementedException();
    }
}
