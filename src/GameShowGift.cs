/*
 * Opens the finish-star popup either once after the gift signal, when no finger touches the
 * screen, or every time W is pressed. The signal handler sets is100 and unsubscribes itself.
 * Update waits for a touch count of zero, then calls ShowGift a single time guarded by One.
 * ShowGift saves the image and record, sets a flag and adds the popup modal. CreateLevelUpPopup
 * picks a level popup from the subscription state and the level.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;

public class GameShowGift : GameView
{
    private GameObject gift;
    
    public GameObject StarPrefab;
    
    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public IModalityManager modalityManager { get; set; }

    [Inject]
    public InventoryStateModel inventoryStateModel { get; set; }

    [Inject]
    public IModalityManager modlityManager { get; set; }

    #region 用於模擬 100

    private int num ;
    bool is100 = false;
    bool One = true;

    #endregion

    protected override void OnRegister()
    {
        base.OnRegister();
        CocoSignals.GameGenerGiftSignal.AddListener(setBool);
    }

    void Start()
    {
        GameObject statesIcon = transform.FindNode("statesIcon", true).gameObject;
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            // The W key skips the signal and One checks, so it can open the popup repeatedly.
            ShowGift();
        }

        num = Input.touchCount;
        // Opens only after every touch has ended; clearing One keeps it to a single time.
        if (One && is100 && num == 0)
        {
            One = false;
            ShowGift();
        }

    }

    protected override void OnUnRegister()
    {
        CocoSignals.GameGenerGiftSignal.RemoveListener(setBool);
        gift = null;
        StarPrefab = null;
        base.OnUnRegister();
    }

    private void setBool()
    {
        is100 = true;
        // Removing itself means later signals are ignored; OnUnRegister removes it again.
        CocoSignals.GameGenerGiftSignal.RemoveListener(setBool);
    }


    #region 飛向中央

    private void ShowGift()
    {
        GameMainController.Instance.SaveImageAndRecord();
        gameData.ShowGetStarMobile = true;
        IModalHandle pFader = modalityManager.Add(new AppModalHandle("UIPrefabs/FinishedStarPrefab", IModalMaskType.NonMasked), true, false);
    }

    private void CreateLevelUpPopup()
    {
    string bundleId = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
    bool isSub = inventoryStateModel.HasItem(bundleId);
    // An owned subscription always gets the plain level popup.
    if (isSub)
    {
        modlityManager.Add(new AppModalHandle("UIPrefabs/Common/LevelPopup", IModalMaskType.NonMasked), true, false);
      return;
    }

		// Only levels 2, 4, 7 and 12 get the reward variant of the popup.
		if (recordStateModel.levelValue == 2 ||
            recordStateModel.levelValue == 4 ||
            recordStateModel.levelValue == 7 ||
            recordStateModel.levelValue == 12)
        {
            modlityManager.Add(new AppModalHandle("UIPrefabs/Common/LevelPopupWithReward", IModalMaskType.NonMasked), true, false);
        }
        else
        {
            modlityManager.Add(new AppModalHandle("UIPrefabs/Common/LevelPopup", IModalMaskType.NonMasked), true, false);
        }
    }
    #endregion
}
