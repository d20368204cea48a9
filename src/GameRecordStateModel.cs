/*
 * Exposes fields of a persisted GameRecordData through properties and through a small typed
 * key-value store. Each setter and each SetData overload writes into _data and then calls the
 * inherited Save, so every assignment is stored at once. Properties without a setter only read
 * fields that this class never writes. Keys live in three separate dictionaries, one per value
 * type, and HasKey checks all three.
 */
using System.Collections.Generic;
using TabTale;

public class GameRecordStateModel : StateModel<GameRecordData>
{
    public string AppVersion
    {
        get { return _data.appVersion; }
    }

    public int currentStar
    {
        get { return _data.currentStar; }
        set
        {
            _data.currentStar = value;
            Save();
        }
    }

    public int maxStar
    {
        get { return _data.maxStar; }
    }

    public int levelValue
    {
        get { return _data.levelValue; }
    }

    public int couplerankValue
    {
        get { return _data.couplerankValue; }
        set
        {
            _data.couplerankValue = value;
            Save();
        }
    }

    /// <summary>
    /// Backed by couplelastRank, not by couplerankValue, so setting couplerankValue leaves this
    /// value unchanged.
    /// </summary>
    public int couplelastrankValue
    {
        get { return _data.couplelastRank; }
    }

    public int makeupSceneTimes
    {
        get { return _data.makeupSceneTimes; }
        set
        {
            _data.makeupSceneTimes = value;
            Save();
        }
    }

    public bool showSceneDanceEffectTipShowed
    {
        get { return _data.showSceneDanceEffectTipShowed; }
        set
        {
            _data.showSceneDanceEffectTipShowed = value;
            Save();
        }
    }

    public bool showSceneCompleteNEW
    {
        get { return _data._showSceneCompleteNEW; }
    }

    public int ShowTeachStep
    {
        get { return _data.showTeachStep; }
        set
        {
            _data.showTeachStep = value;
            Save();
        }
    }

    public int ShowCompleteSoleTimes
    {
        get { return _data.showCompleteSoleTimes; }
    }

    public int ShowCompleteCoupleTimes
    {
        get { return _data.showCompleteCoupleTimes; }
    }

    public int ShowCompleteTimes
    {
        get { return _data.showCompleteTimes; }
    }

    public int ShowVideoTotalNum
    {
        get { return _data.showVideoTotalNum; }
    }

    public int curGuideIndex
    {
        get { return _data.guideIndex; }
        set
        {
            _data.guideIndex = value;
            Save();
        }
    }

    public bool FirstChooseCountry
    {
        get { return _data.firstChooseCountry; }
    }

    public string CountryIconName
    {
        get { return _data.countryIconName; }
    }

    public int EnterSceneCountWithRankPopClose
    {
        get { return _data.EnterSceneCountWithRankPopClose; }
        set
        {
            _data.EnterSceneCountWithRankPopClose = value;
            Save();
        }
    }

    public bool CanShowAds
    {
        get { return _data.canShowRv; }
    }

    // the asset ids the main character wears
    public List<string> CharacterRecordList
    {
        // The getter returns the stored list itself, so Add or Remove on it changes _data without
        // a Save; only assigning a list saves. GetCharacterFaceRecordList below works the same
        // way.
        get { return _data.characterRecordList; }
        set
        {
            _data.characterRecordList = value;
            Save();
        }
    }

    public int lastrankValue
    {
        get { return _data.lastRank; }
    }

    public List<string> GetCharacterFaceRecordList
    {
        get { return _data.characterFaceRecordList; }
        set
        {
            _data.characterFaceRecordList = value;
            Save();
        }
    }

    // firstEnterScenes lists, comma separated, the scenes that are no longer entered for the first time
    public void SetFirstEnteredScene(GameSceneID pSceneId, bool pFirst)
    {
        // RemoveEmptyEntries drops empty pieces, so an empty record gives an empty list and "A,,B"
        // gives A and B.
        List<string> tScenes = new List<string>(_data.firstEnterScenes.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
        // List.Remove drops only the first match, and pFirst false then appends the id: "A,B" with
        // A and false becomes "B,A", and with true it becomes "B".
        tScenes.Remove(pSceneId.ToString());
        if (!pFirst)
            tScenes.Add(pSceneId.ToString());
        _data.firstEnterScenes = string.Join(",", tScenes.ToArray());
        Save();
    }

    public bool HasKey(string pKey)
    {
        return _data.intKeyValueDic.ContainsKey(pKey) || _data.stringKeyValueDic.ContainsKey(pKey) || _data.boolKeyValueDic.ContainsKey(pKey);
    }

    public int GetInt(string pKey)
    {
        int tValue;
        // An absent key reads as 0, the same as a stored 0. HasKey can tell them apart, but it
        // also matches string and bool keys.
        return _data.intKeyValueDic.TryGetValue(pKey, out tValue) ? tValue : 0;
    }

    public bool GetBool(string pKey)
    {
        bool tValue;
        return _data.boolKeyValueDic.TryGetValue(pKey, out tValue) && tValue;
    }

    public void SetData(string pKey, int pValue)
    {
        // Each overload adds or overwrites in its own dictionary only, so one key can hold an int,
        // a string and a bool at once.
        _data.intKeyValueDic[pKey] = pValue;
        Save();
    }

    public void SetData(string pKey, string pValue)
    {
        _data.stringKeyValueDic[pKey] = pValue;
        Save();
    }

    public void SetData(string pKey, bool pValue)
    {
        _data.boolKeyValueDic[pKey] = pValue;
        Save();
    }
}
