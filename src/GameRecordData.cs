/*
 * Holds the saved per-player game record as one serializable set of public fields: progress
 * counters, stars, ranks and fans, one-time tutorial and prompt flags, per-scene visit counts,
 * recorded name lists and typed key-value dictionaries. The IStateData members give the state its
 * name, a short text form built from appVersion, and a copy through Clone. Callers read and write
 * the fields directly, and nothing here checks ranges or relations between fields such as
 * currentStar against maxStar.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using System;

/// <summary>
/// Serializable with public fields only; each initializer is the value a brand-new record starts
/// from.
/// </summary>
[Serializable]
public class GameRecordData : IStateData{

    //app 初始版本
    public string appVersion = "0.0.2";
    public int dressSceneTimes = 1;//衣柜总共进入次数
    public int totalTime = 0;//总游戏时间
    public int totalSessionNum = 0;
    public int totalPurchaseNum = 0;
    public int theStar = 0;
    /// <summary>
    /// Starts at 1 while currentStar starts at 0, so a fresh record fails the currentStar &gt;=
    /// maxStar checks in GameSceneManagerBase, which keeps the Show scene locked until a star is
    /// earned or UltimateDance is bought.
    /// </summary>
    public int maxStar = 1;
    public int currentStar = 0;//当前总星星数
    public int showTimes = 1;//初始化后直接做舞蹈
    public int rankValue = -1;//名次
    public int fansValue = 0;//粉丝数
    public int lastRank = 100;//上一次名次数
    public int lastLevelPoint = 0;//原来等级经验
    public bool isFirstFlow = true;//是否第一次开始
    /// <summary>
    /// Both DateTime fields take DateTime.Now when the record object is constructed, so a new
    /// record starts with its creation time rather than a default date.
    /// </summary>
    public System.DateTime CloseAppTime = System.DateTime.Now;
    public int RankPopShowLevel = 20;
    public bool firstRateUsByDance = false;//判断第一次进入Show场景时弹出RateUs
    public int EnterSceneCountWithRankPopClose = 0;//当RankPop关闭时进入的场景个数
    public bool canRateUs = true;
    public bool canShowRv = true;
    public int permissionRequestFlag = 0;
    public bool firstChooseCountry = true;
    public int levelValue = 1;//等级数
    public bool isFirstStarEnough = false;//第一次获得场景星星
    public int lastLevel = 1;//原来等级数
    public int currentLevelPoint = 380;//当前等级需要点数
    public bool firstMainEndRateUsUsed = false;//主流程场景后弹出RateUs
    public DateTime dailyTime = DateTime.Now;
    public bool firstMsgShowed = false;//第一次显示电话信息
    public bool firstMsgTwoNextShowed = false;
    public bool dailyInvitationShoed = true;
    public string firstEnterScenes = string.Empty;
    public bool firstTrainingJumpingTipShowed = false;
    public bool firstTrainingRotateTipShowed = false;
    public bool firstTrainingRorateBreakTipShowed = false;
    public bool _showSceneCompleteNEW = false;
    public bool firstRestaurantClickNextButton = true;
    public bool _coverIsOcer = false;//闪亮封面有没有射过箭(射过给没射过的发箭邮件)
    public bool _CoverFirstContact = true;//第一次交友的情况下选择女朋友界面是跳过的
    public bool firstPhotoNextButton = true;
    public int couplecupValue = 0;
    public int couplefansValue = 0;
    public string boyname = string.Empty;
    public int couplerankValue = -1;
    public int couplelastRank = 97;
    public string finishedPhotoGestureTips = string.Empty;
    /// <summary>
    /// The record lists and dictionaries are created empty with the object, so a new record never
    /// holds null for them; Clone shares these same instances with its copy.
    /// </summary>
    public List<string> showRecordList = new List<string>();
    public List<string> coupleShowRecordList = new List<string>();
    public List<string> rankVideoList = new List<string> ();
    public List<string> coupleRankVideoList = new List<string>();
    public int lastSkatingType = 1;
    /// <summary>
    /// Has no initializer, so it starts at the SkatingType value 0, whereas lastSkatingType is a
    /// plain int starting at 1.
    /// </summary>
    public SkatingType curSkatingType;
    public bool showHaveCompleted = false;//return from rankpop false
    public int showCompleteSoleTimes = 0;
    public int showCompleteCoupleTimes = 0;
    public int showCompleteTimes = 0;
    public int showVideoTotalNum = 0;//return from show success(1 or 2)
    public int showTeachStep = 0;
    public int isGodOrReset = 0;
    public List<string> characterRecordList = new List<string>();
    public int characterRecordIndex = -1;//点击显示型态却为选择
    public List<string> characterFaceRecordList = new List<string>();
    /// <summary>
    /// Four typed stores for values without a field of their own; each type has its own dictionary,
    /// so the same key may appear in several with unrelated values.
    /// </summary>
    public Dictionary<string, string> stringKeyValueDic = new Dictionary<string, string> ();
    public Dictionary<string, int> intKeyValueDic = new Dictionary<string, int> ();
    public Dictionary<string,float> floatKeyValueDic = new Dictionary<string, float> ();
    public Dictionary<string, bool> boolKeyValueDic = new Dictionary<string, bool>();
    public int guideIndex = 0;
    public bool haveRegist = false;
    public int durationTime = 0;
    public int crewGroupIndex = 10;
    /// <summary>
    /// Starts with two entries, both 0, so indexes 0 and 1 can be read on a new record.
    /// </summary>
    public List<int> crewSkinColorIndex = new List<int>(){ 0, 0 };

    public List<string> dressupAchievementsList = new List<string> ();
    public List<string> makeupAchievementsList = new List<string> ();
    public List<int> danceMovesAchievementsList = new List<int>();
    public List<int> crewsAchievementsList = new List<int>();
    public List<string> gymAchievementsList = new List<string>();
    public List<string> leagueAchievementsList = new List<string>();
    public int styleLevel = 1;
    public float styleProgress = 0.4f;
    public int fitnessLevel = 1;
    public float fitnessProgress = 0.3f;
    public int danceLevel = 1;
    public float danceProgress = 0.15f;

    public string SaveStr = string.Empty;
    public bool showSceneDanceEffectTipShowed = false;
    public int restaurantSceneTimes = 1;
    public int makeupSceneTimes = 1;
    public int ropeJumpSceneTimes = 1;
    public int SpineSceneTimes = 1;
    public int balanceSceneTimes = 1;
    public string girlHairColor = "0.388,0.207,0.0313,1";
    public int countryScore = 335;
    public int countryLastIndex = 9;
    public string countryName = string.Empty;
    public string countryIconName = string.Empty;
    /// <summary>
    /// Not named in Clone's assignment list, but MemberwiseClone still carries this reference into
    /// the copy.
    /// </summary>
    public Dictionary<string,int> SceneCompletCount = new Dictionary<string,int>();
    #region IStateData implementation

    /// <summary>
    /// Fixed name "GameRecordState" for this state type, the same prefix that ToString and
    /// ToLogString print.
    /// </summary>
    public string GetStateName()
    {
        return "GameRecordState";
    }

    #endregion

    /// <summary>
    /// With the default appVersion this yields "GameRecordState: id=0.0.2"; the trailing ToString
    /// on a string returns that string unchanged.
    /// </summary>
    public override string ToString()
    {
        return ( "GameRecordState: id="+appVersion).ToString();
    }
    /// <summary>
    /// Returns exactly the same text as ToString.
    /// </summary>
    public string ToLogString()
    {
        return ( "GameRecordState: id="+appVersion).ToString();
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: value fields are duplicated, but lists and
    /// dictionaries are shared, so adding to characterRecordList or a dictionary through the copy
    /// also changes the original. The assignments after it write back values the copy already
    /// holds, so the result matches the original field for field.
    /// </summary>
    public IStateData Clone()
    {
        GameRecordData stateData = (GameRecordData)MemberwiseClone();
        stateData.appVersion = appVersion;
        stateData.totalTime = totalTime;
        stateData.totalSessionNum = totalSessionNum;
        stateData.firstRateUsByDance = firstRateUsByDance;
        stateData.dressSceneTimes = dressSceneTimes;
        stateData.currentStar = currentStar;
        stateData.maxStar = maxStar;
        stateData.showTimes = showTimes;
        stateData.rankValue = rankValue;
        stateData.fansValue = fansValue;
        stateData.lastRank = lastRank;
        stateData.isFirstFlow = isFirstFlow;
        stateData.CloseAppTime = CloseAppTime;
        stateData.RankPopShowLevel = RankPopShowLevel;
        stateData.EnterSceneCountWithRankPopClose = EnterSceneCountWithRankPopClose;
        stateData.currentLevelPoint = currentLevelPoint;
        stateData.lastLevelPoint = lastLevelPoint;
        stateData.isFirstStarEnough = isFirstStarEnough;
        stateData.lastLevel = lastLevel;
        stateData.levelValue = levelValue;
        stateData.theStar = theStar;
        stateData._showSceneCompleteNEW = _showSceneCompleteNEW;
        stateData._coverIsOcer = _coverIsOcer;
        stateData.showCompleteSoleTimes = showCompleteSoleTimes;
        stateData.showCompleteCoupleTimes = showCompleteCoupleTimes;
        stateData.curSkatingType = curSkatingType;
        stateData.showHaveCompleted = showHaveCompleted;
        stateData.finishedPhotoGestureTips = finishedPhotoGestureTips;
        stateData.firstMainEndRateUsUsed = firstMainEndRateUsUsed;
        stateData.dailyTime = dailyTime;
        stateData.firstMsgShowed = firstMsgShowed;
        stateData.firstMsgTwoNextShowed = firstMsgTwoNextShowed;
        stateData.dailyInvitationShoed = dailyInvitationShoed;
        stateData.firstEnterScenes = firstEnterScenes;
        stateData.firstTrainingJumpingTipShowed = firstTrainingJumpingTipShowed;
        stateData.firstTrainingRotateTipShowed = firstTrainingRotateTipShowed;
        stateData.firstTrainingRorateBreakTipShowed = firstTrainingRorateBreakTipShowed;
        stateData.characterRecordList = characterRecordList;
        stateData.isGodOrReset = isGodOrReset;
        stateData.stringKeyValueDic = stringKeyValueDic;
        stateData.intKeyValueDic = intKeyValueDic;
        stateData.boolKeyValueDic = boolKeyValueDic;
        stateData.durationTime = durationTime;
        stateData.durationTime = durationTime;
        stateData.countryName = countryName;
        stateData.countryIconName = countryIconName;
        stateData.countryScore = countryScore;
        stateData.countryLastIndex = countryLastIndex;
        stateData.lastSkatingType = lastSkatingType;
        stateData.couplefansValue = couplefansValue;
        stateData.couplecupValue = couplecupValue;
        stateData.couplerankValue = couplerankValue;
        stateData.couplelastRank = couplelastRank;
        stateData._CoverFirstContact = _CoverFirstContact;
        stateData.showSceneDanceEffectTipShowed = showSceneDanceEffectTipShowed;
        return stateData;
    }
}
