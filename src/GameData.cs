/*
 * Game-wide state kept in one shared object. It tracks scenes, store and category choices, and
 * per-scene fields for makeup, spa, salon, restaurant, gym and dance, along with the signals those
 * scenes use to notify one another. Its helpers read and write dress and face records through the
 * record model of GamePlayerDressController. Configs are loaded as JSON from Resources: salon
 * items are cached after the first load, but gym button positions and dance animations are parsed
 * again on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;

public class GameData : TabTale.Zenmenia.GameData
{
    private static GameData _instance;
    /// <summary>
    /// Created on first read and then reused for the rest of the run.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameData();
            return _instance;
        }
    }

    public string version = "0.0.2";

    // scenes
    public GameSceneID CurSceneID { get; set; }
    public GameSceneID lastSceneId = GameSceneID.None;
    public List<GameSceneID> RateusSceneList = new List<GameSceneID>();
    public EnteySceneClickType ClickEnteySceneType { get; set; }
    public bool delayEndScene = false;
    public Signal<GameSceneID> endSceneSignal = new Signal<GameSceneID>();
    public Signal<bool> loadLevelDelaySignal = new Signal<bool>();
    public Signal loadLevelFinishedSignal = new Signal();
    public Signal playGameMusicSignal = new Signal();
    public Signal GameOver = new Signal();
    public Signal HideBubbleSignal = new Signal();
    public Signal ReshowBubbleSignal = new Signal();
    public Signal<bool> pauseGameSignal = new Signal<bool>();
    public Signal<Transform> setTargetMorphValueSignal = new Signal<Transform>();
    public Signal<string> playAnimSignal = new Signal<string>();
    /// <summary>
    /// Holds each finished scene once; within this class, only AddCompleteScene adds to it.
    /// </summary>
    private List<GameSceneID> completeScenes = new List<GameSceneID>();

    // store
    public TallenorStoreType curCocoStoreType;
    /// <summary>
    /// Another name for curCocoStoreType, so reading or writing either one uses the same field.
    /// </summary>
    public TallenorStoreType curTallenorStoreType { get { return curCocoStoreType; } set { curCocoStoreType = value; } }
    public MapPopupStatus curMapPopupStatus;
    public bool isRVorIAPUsed = false;
    private List<string> rvGetButtonDatas = new List<string>();

    // categories
    public List<TallenorUICategoryData> SceneUIBigCategoryGroup = Resources.Load<TallenorUICategoryGroupHolder>("SceneUIBigCategoryGroup").categoryGroup;
    public TallenorUICategoryData lastSceneUICategoryData;
    public bool processNewCategoryItem = false;
    public bool dressCanDrag = true;
    public Signal<bool> isTouched = new Signal<bool>();
    public bool ShowGetStarMobile = false;

    // character
    public GameCharacterTypes curRole;
    public string curCharacterName = string.Empty;
    public string characterNameKey = "characterName";
    public Signal<string> characterNameChangeSingal = new Signal<string>();

    // shaping
    public Signal<string> curShapingCategorySelectSignal = new Signal<string>();
    public Signal<string> curDanceButtonUIPressSignal = new Signal<string>();
    public Signal<DesignFaceStep, string, int> curDesignFaceItemSelectSignal = new Signal<DesignFaceStep, string, int>();
    public Signal<DesignFaceStep, string, int> ChangeSkinOtherSignal = new Signal<DesignFaceStep, string, int>();

    // makeup
    public Signal<AssetCategoryType, bool, bool> ShowOrDestroy = new Signal<AssetCategoryType, bool, bool>();
    public Signal<bool> makeupClearItemFinihedSignal = new Signal<bool>();
    public List<AssetCategoryType> MakeupToolsRecordList = new List<AssetCategoryType>();
    public List<string> MakeupToolsRecordNameList = new List<string>();
    public string curItemId = string.Empty;
    public string curItemIdOld = string.Empty;

    // spa
    public List<Vector2> listSpaNozzlePos = new List<Vector2>();
    public List<Vector2> listSpaPaintPos = new List<Vector2>();
    public List<Vector3> listSpaPutPos = new List<Vector3>();
    public List<AssetCategoryType> listSpaOverCategory = new List<AssetCategoryType>();
    public List<AssetCategoryType> listTipCategoryDatas = new List<AssetCategoryType>();
    public List<Transform> listNoseStripTrans = new List<Transform>();
    public bool spaDropItemInUse = false;

    // hair salon
    public SalonItemType curSalonItemType = SalonItemType.None;
    public SalonItemData mCurColorSelectData;
    public SalonItemData mCurHairTypeSelectdata;

    // restaurant
    public RestaurantEatType curRestaurantEatType;
    public GameRestaurantItemId curRestaurrantItemId;
    public GameObject curFeedAddFoodParent;
    public GameObject curFeedDragModelItem;
    public SaladDecorateType curFeedSaladType;
    public List<SaladDecorateType> SaladTypeRecords = new List<SaladDecorateType>();
    public List<GameObject> porridgeAddFoods = new List<GameObject>();
    public GameObject restaurantCurDragItem;
    public GameObject restaurantJuiceCup;
    public GameObject restaurantJuiceFruit;
    public GameObject restaurantJuiceStraw;
    public GameObject restaurantJuiceYinying;
    public bool isJuiceCanDrag = true;
    public bool isJuiceMoving = false;
    public Signal<int, Vector3> dragUISignal = new Signal<int, Vector3>();

    // gym
    public GYMGrade GymCrtGrade = GYMGrade.None;
    public bool isCanCreateGymBtn = false;
    public int CombooNum = 0;
    public int MaxCombooNum = 0;
    public int PerfectNum = 0;
    public int ScoreNum = 0;

    // dance show
    public SkatingType curSkatingType = SkatingType.Sole;
    public bool IsTeachStep { get; set; }
    public bool canPlayDanceEffect = true;
    public bool isPlayingRecord = false;
    public bool leftFootSkating = false;
    public bool rightFootSkating = false;
    public int curTimeIndex = 0;
    public int curDanceListIndex = 0;
    public int curDanceSkillIndex = 0;
    public int[] designDanceDataArray = new int[0];
    public List<DesignDanceEffectData> listAvailableDanceItem = new List<DesignDanceEffectData>();
    public List<string> listRecordDanceEffect = new List<string>();
    public int EffectsScore = 0;
    public int styleScore = 0;
    public int fitnessScore = 0;
    public int danceScore = 0;
    public int partnerScore = 0;
    public int getStarNum = 0;
    public bool getStarNumFinish = false;
    public RecordVideoData curRecordVideoData = new RecordVideoData();
    public RecordVideoData curRandomVideoData;
    public int curRandomVideoIndex = 0;
    public Signal<DanceStep, string> curDanceCategorySelectSignal = new Signal<DanceStep, string>();
    public Signal<DanceStep, string> curDanceItemSelectSignal = new Signal<DanceStep, string>();
    public Signal<int> curDanceSkillSelectSignal = new Signal<int>();
    public Signal<DesignDanceEffectData> initDanceListItemDataSignal = new Signal<DesignDanceEffectData>();
    public Signal<int, Texture2D, int, bool> initDanceListItemSignal = new Signal<int, Texture2D, int, bool>();
    public Signal checkDesignDanceOverSignal = new Signal();
    public Signal stopPlayDanceEffectSignal = new Signal();
    public Signal showEffectUISingal = new Signal();
    public Signal<int> showEffectRoseSingal = new Signal<int>();
    public Signal<int, bool, Vector3[]> showFeedTipHandSignal = new Signal<int, bool, Vector3[]>();
    public Signal<int> hideFeedTipHandSignal = new Signal<int>();

    public void AddCompleteScene(GameSceneID pSceneId)
    {
        // Adding a scene twice still leaves a single entry.
        if (!completeScenes.Contains(pSceneId))
            completeScenes.Add(pSceneId);
    }

    // the scene's star is due: the finish-star popup adds it to the records, and its end tells the scenes
    public void AddSceneFinishStar(GameSceneID pSceneId)
    {
        GameFinishStarView tView = GameMainController.Instance.ShowPopup<GameFinishStarView>("UIPrefabs/FinishedStarPrefab", TabTale.IModalMaskType.NonMasked);
        tView.OnAnimPlayOver = TallenorSignals.FinishedStarCompleteSignal.Dispatch;
    }

    public void AddRvGetButtonDatas(string pAssetId)
    {
        // Each asset ID is kept once, so GetExistRvButtonData is a plain membership test.
        if (!rvGetButtonDatas.Contains(pAssetId))
            rvGetButtonDatas.Add(pAssetId);
    }

    public bool GetExistRvButtonData(string pAssetId)
    {
        return rvGetButtonDatas.Contains(pAssetId);
    }

    public bool IsDefaultDress(string pAssetId)
    {
        TallenorAssetsHolder tHolder = GamePlayerDressController.Instance.assetsManager.GetAssetsHolder(pAssetId);
        // An ID missing from the asset config counts as not default.
        return tHolder != null && tHolder.isDefault;
    }

    // the product's store id
    public string GetProductBundleIdentifier(GameProductId pProductId)
    {
        // The member's name is lowercased and appended to a fixed prefix, so the IDs differ only
        // by that name.
        return "com.zenmenia.tallenor." + pProductId.ToString().ToLower();
    }

    public SceneStarScore GetSceneStarInfo(int pSceneFinishTimes)
    {
        // Scores always refer to the current scene, and this overload passes no asset data.
        return new SceneStarScore(null, CurSceneID, pSceneFinishTimes);
    }

    public SceneStarScore GetSceneStarInfo(TallenorAssetData pAssetData, int pSceneFinishTimes)
    {
        return new SceneStarScore(pAssetData, CurSceneID, pSceneFinishTimes);
    }

    public void AddDesignFaceData(DesignFaceStep pStep, int pIndex)
    {
        // one "step,index" entry a step, kept in the records' face list
        List<string> tFaceDatas = GetDesingFaceDataList();
        // Any earlier entry for the step is removed first, and the comma in the prefix ties the
        // match to the whole step name. Picking Eyes 2 after Eyes 5 therefore leaves a single
        // "Eyes,2", which moves to the end of the list.
        tFaceDatas.RemoveAll(data => data.StartsWith(pStep + ","));
        tFaceDatas.Add(pStep + "," + pIndex);
        GamePlayerDressController.Instance.recordStateModel.GetCharacterFaceRecordList = tFaceDatas;
    }

    public List<string> GetDesingFaceDataList()
    {
        // Returns a copy, so callers can edit it without changing the record until they assign it
        // back, as AddDesignFaceData does.
        return new List<string>(GamePlayerDressController.Instance.recordStateModel.GetCharacterFaceRecordList);
    }

    public List<string> GetCharacterDressRecord(GameCharacterTypes pRole)
    {
        // what was saved, else the config's default dress
        List<string> tRecord = GamePlayerDressController.Instance.recordStateModel.CharacterRecordList;
        // A non-empty saved record is used as a copy and replaces the defaults entirely; only an
        // empty record falls back to the config's default dress.
        return tRecord.Count > 0 ? new List<string>(tRecord) : GamePlayerDressController.Instance.assetsManager.GetDefaultDressIds();
    }

    // the name of the spa category after the one holding this category ("" after the last)
    public string GetNextSpaCategoryName(AssetCategoryType pCategoryType)
    {
        // Spa categories keep their order in SceneUIBigCategoryGroup. With spa categories A, B and
        // C, a type held by B gives C's name, while a type held by C or by none gives "".
        List<TallenorUICategoryData> tSpaCategories = SceneUIBigCategoryGroup.FindAll(data => data.targetSceneId == GameSceneID.Spa);
        int tIndex = tSpaCategories.FindIndex(data => data.assetCategoryTypes.Contains(pCategoryType));
        return tIndex >= 0 && tIndex + 1 < tSpaCategories.Count ? tSpaCategories[tIndex + 1].categoryName : string.Empty;
    }

    // the clinic's treatments and whether each is finished this visit (the clinic scene fills it)
    public Dictionary<GameClinicItemId, bool> clinicItemStates = new Dictionary<GameClinicItemId, bool>();

    public void InitClinicData()
    {
        // Clearing makes every item read as not finished until the clinic scene sets it again.
        clinicItemStates.Clear();
    }

    public bool GetClinicItemState(GameClinicItemId pItemId)
    {
        bool tState;
        // An item missing from the dictionary reads as false.
        return clinicItemStates.TryGetValue(pItemId, out tState) && tState;
    }

    // the salon's colours and hair styles (SalonItemDatas.json), loaded once
    private List<SalonItemData> mSalonItemDatas;

    public List<SalonItemData> GetSalonItemDatas(SalonItemType pType)
    {
        if (mSalonItemDatas == null)
            mSalonItemDatas = LitJson.JsonMapper.ToObject<List<SalonItemData>>(Resources.Load<TextAsset>("SalonItemDatas").text);
        return mSalonItemDatas.FindAll(data => data.type == pType);
    }

    public SalonItemData GetSalonItemdataInHairColorByColorIndex(int pColorIndex)
    {
        // Find returns null when no colour has that index, and likewise below when no hair type
        // has that model name.
        return GetSalonItemDatas(SalonItemType.Color).Find(data => data.colorIndex == pColorIndex);
    }

    public SalonItemData GetSalonItemdataInHairTypeByHairModel(string pModelName)
    {
        return GetSalonItemDatas(SalonItemType.HairType).Find(data => data.modelName == pModelName);
    }

    public TallenorDanceOneButtonClickData getDanceOneButtonData()
    {
        float[] tPos = GetGymButtonPositions("One");
        // The chosen array must hold at least two values here and four for two buttons, or
        // indexing throws.
        return new TallenorDanceOneButtonClickData(tPos[0], tPos[1]);
    }

    public TallenorDanceTwoButtonClickData getDanceTwoButtonData()
    {
        float[] tPos = GetGymButtonPositions("Two");
        return new TallenorDanceTwoButtonClickData(tPos[0], tPos[1], tPos[2], tPos[3]);
    }

    // GymButtonData.json: the gym tap targets' local positions, [x, y] for one button and [x1, y1, x2, y2] for two; one at random
    private float[] GetGymButtonPositions(string pKind)
    {
        // The JSON is parsed again on every call, and a kind missing from it throws
        // KeyNotFoundException.
        List<float[]> tPositions = LitJson.JsonMapper.ToObject<Dictionary<string, List<float[]>>>(Resources.Load<TextAsset>("GymButtonData").text)[pKind];
        // With int arguments Range excludes Count, so any entry can be picked, and an empty list
        // throws.
        return tPositions[Random.Range(0, tPositions.Count)];
    }

    /// <summary>
    /// The JSON is read and parsed again on each call, and GetChangeFrontBackState calls this twice
    /// per use.
    /// </summary>
    public DanceAnimData GetDanceAnimDataByIndex(int pDanceIndex, SkatingType pType)
    {
        // DanceAnimData.json: for each skating type, its dances in index order
        Dictionary<string, List<DanceAnimData>> tDances = LitJson.JsonMapper.ToObject<Dictionary<string, List<DanceAnimData>>>(Resources.Load<TextAsset>("DanceAnimData").text);
        // Keys are SkatingType names, and the index counts into that type's list, so index 2 of
        // Sole is its third dance.
        return tDances[pType.ToString()][pDanceIndex];
    }

    public string GetChangeFrontBackState(int pFromDance, int pToDance, SkatingType pType)
    {
        // the turn between two dances, when the first ends facing otherwise than the second starts
        bool tEndIsFront = GetDanceAnimDataByIndex(pFromDance, pType).endIsFront;
        // No turn is needed when the facing matches at the seam: ending front and starting front
        // gives "", while ending front and starting back gives "FrontToBack".
        if (tEndIsFront == GetDanceAnimDataByIndex(pToDance, pType).startIsFront)
            return string.Empty;
        return tEndIsFront ? "FrontToBack" : "BackToFront";
    }
}
