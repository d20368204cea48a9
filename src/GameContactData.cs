/*
 * Manages contact roles and gifts as a lazily created singleton over GameContactRecordStateModel,
 * seeding each list once when it is empty. Within this class, a role's relationship value changes
 * only through AddHeart, which clamps and saves; time decay, the post-dance change and activity
 * rewards all go through it. Role unlock states move from Locked to CanUnlock, or all at once to
 * Unlocked, using the pair rank read from GameRecordStateModel. Many members find the current role
 * by searching RoleList for recordModel.curRole on every access, so that name must match a role in
 * the list.
 */
using System;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameContactData
{
    /// <summary>
    /// Holds the role list, the gift list and the current role name; role entries are edited in
    /// place and then persisted through Save.
    /// </summary>
    GameContactRecordStateModel _ContactRecordStateModel;

    public GameContactData()
    {
        this._ContactRecordStateModel = CCTool.GetInstance<GameContactRecordStateModel>();
        this._GameRecordStateModel = CCTool.GetInstance<GameRecordStateModel>();
    }

    static GameContactData _instance;

    /// <summary>
    /// Built on first access and then seeded by Init; later reads return the same object. Init runs
    /// only here, so an object built with the public constructor has unseeded lists.
    /// </summary>
    public static GameContactData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameContactData();

                _instance.Init();
            }


            return _instance;
        }
    }

    public GameContactRecordStateModel recordModel
    {
        get { return _ContactRecordStateModel; }
    }

    #region 分数数据

    GameRecordStateModel _GameRecordStateModel;

    #endregion

    #region 存储方法

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // Called after role entries are edited in place, which the model's property setters cannot
        // detect.
        _ContactRecordStateModel.PublicSave();
    }


    public ContactRoleData curRoleData
    {
        get
        {
            // List.Find returns null when curRole names no role in the list, and callers such as
            // HeartAutoReduceAfterDance and SetDefaultRole dereference the result, so they require
            // curRole to match a role.
            return _ContactRecordStateModel.RoleList.Find(item => item.name == _ContactRecordStateModel.curRole);
        }
    }

    #endregion

    #region 初始化

    void Init()
    {
        // Roles are seeded before gifts, and each step returns early when its list already has
        // entries.
        InitRole();
        InitGift();
    }

    void InitRole()
    {
        // A non-empty list is kept as it is, so seeding never overwrites existing entries.
        if (_ContactRecordStateModel.RoleList.Count != 0)
            return;
        List<ContactRoleData> tList = new List<ContactRoleData>();
        ContactRoleData pData;
        // Only this first role is set to CanUnlock and has hadActivity cleared here; the other
        // nine keep the unlock state their constructor gives them. Every role gets exactly two
        // hobbies, which GiftMappingBobby checks gifts against.
        pData = new ContactRoleData(1, 21, 100, 1, 80,0, 0 , 80, 65);
        pData.InitHobbies(new[] {BoyHobby.Reading, BoyHobby.Cooking});
        pData.hadActivity = false;
        pData.isNewUnLock = ContactNewUnlockType.CanUnlock;
        tList.Add(pData);
        pData = new ContactRoleData(2, 18, 75, 2, 50, -1, -2, 50, 65);
        pData.InitHobbies(new[] {BoyHobby.Sports, BoyHobby.Camping});
      
        tList.Add(pData);
        pData = new ContactRoleData(3, 19, 75, 3, 30, -2, -5, 30, 65);
        pData.InitHobbies(new[] {BoyHobby.Technology, BoyHobby.Singing});
       
        tList.Add(pData);
        pData = new ContactRoleData(4, 18, 65, 4, 20, -5, -7, 20, 65);
        pData.InitHobbies(new[] {BoyHobby.Fashion, BoyHobby.Painting});
        
        tList.Add(pData);
        pData = new ContactRoleData(5, 20, 55, 5, 20, -7, -10, 20, 65);
        pData.InitHobbies(new[] {BoyHobby.Food, BoyHobby.Gardening});

        tList.Add(pData);
        pData = new ContactRoleData(6, 21, 45, 6, 20, -10, -12, 20, 65);
        pData.InitHobbies(new[] {BoyHobby.Travel, BoyHobby.Writing});
        
        tList.Add(pData);
        pData = new ContactRoleData(7, 18, 35, 7, 20, -12, -15, 10, 65);
        pData.InitHobbies(new[] {BoyHobby.Dance, BoyHobby.Fitness});
       
        tList.Add(pData);
        pData = new ContactRoleData(8, 20, 30, 8, 20, -15, -17, 10, 65);
        pData.InitHobbies(new[] {BoyHobby.Drawing, BoyHobby.Hiking});
        
        tList.Add(pData);
        pData = new ContactRoleData(9, 22, 20, 9, 20, -17, -20, 10, 65);
        pData.InitHobbies( new[] {BoyHobby.Gardening, BoyHobby.Bakery});
       
        tList.Add(pData);
        pData = new ContactRoleData(10, 24, 10 , 10, 20, -20, -25, 10, 65);
        pData.InitHobbies(new[] {BoyHobby.Music, BoyHobby.Reading});
      
        tList.Add(pData);
        _ContactRecordStateModel.RoleList = tList;
    }

    void InitGift()
    {
        if (_ContactRecordStateModel.GiftList.Count != 0)
            return;
        List<ContactGiftData> tList = new List<ContactGiftData>();
        // Twenty gifts are seeded, one per id from 101 to 120, each tagged RV or Free; the list
        // keeps this seeding order, not id order.
        ContactGiftData tGiftData = new ContactGiftData(109, 20, 10, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(111, 20, 30, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(110, 10, 480, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(107, 25, 60, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(101, 10, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(102, 20, 15, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(103, 10, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(104, 20, 5, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(105, 5, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(106, 15, 30, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(108, 10, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(112, 10, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(113, 20, 15, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(114, 5, 480, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(115, 15, 30, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(116, 15, 30, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(117, 10, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(118, 20, 5, GiftInLockState.RV);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(119, 10, 240, GiftInLockState.Free);
        tList.Add(tGiftData);

        tGiftData = new ContactGiftData(120, 20, 15, GiftInLockState.RV);
        tList.Add(tGiftData);

        _ContactRecordStateModel.GiftList = tList;
    }

    #endregion

    #region 解锁男友相关函数

    /// <summary>
    /// 男友是否未解锁
    /// </summary>
    /// <param name="pRoleData"></param>
    /// <returns></returns>
    public bool RoleLock(ContactRoleData pRoleData)
    {
        if (pRoleData.isNewUnLock == ContactNewUnlockType.Unlocked)
        {
            return false;
        }

        return true;
    }

    public int curGirlPairRank
    {
        get { return _GameRecordStateModel.couplelastrankValue; }
    }

    #endregion

    #region 计算心数

    /// <summary>
    /// 获取男朋友心数
    /// </summary>
    /// <param name="pRoleData"></param>
    /// <returns></returns>
    public int GetHeart(ContactRoleData pRoleData)
    {
        return pRoleData.relationship;
    }

    /// <summary>
    /// 增加心数
    /// </summary>
    /// <param name="pRoleData"></param>
    /// <param name="pHeart"></param>
    public void AddHeart(ContactRoleData pRoleData, int pHeart)
    {
        // The sum is clamped to the range from minRelationship to 100 and then saved. Example: 95
        // plus 18 gives 100, and a negative change cannot take the value below the role's
        // minRelationship.
        int tHeart = GetHeart(pRoleData) + pHeart;
        tHeart = Mathf.Clamp(tHeart, pRoleData.minRelationship, 100);
        pRoleData.relationship = tHeart;
        Save();
    }

    public void HeartAutoReduce(ContactRoleData pRoleData)
    {
        // Decay applies only to roles that are already Unlocked.
        if (pRoleData.isNewUnLock != ContactNewUnlockType.Unlocked)
        {
            return;
        }

        TimeSpan timeSpan = new TimeSpan(DateTime.UtcNow.Ticks - pRoleData.lastActivity);
        if (timeSpan.TotalHours < 12)
        {
            return;
        }

        // Counts whole 12-hour periods. The cast applies before the division, so 30.5 hours gives
        // 30 / 12 = 2.
        int times = (int) timeSpan.TotalHours / 12;
        AddHeart(pRoleData, times * pRoleData.timeDownRelationship);
        // Moves lastActivity back by the unused remainder so that part of a period carries over.
        // With 30 hours elapsed and times at 2, it becomes now minus 6 hours, so the next decay
        // comes after 6 more hours.
        pRoleData.lastActivity = DateTime.UtcNow.AddHours(times * 12 - timeSpan.TotalHours).Ticks;
        // This second save is needed because AddHeart saved before lastActivity was updated.
        Save();
    }

    public void HeartAutoReduceAfterDance()
    {
        // Applies the current role's showDownRelationship through AddHeart, so the change is
        // clamped and saved.
        AddHeart(curRoleData, curRoleData.showDownRelationship);
    }
    public void UpdateFavorPoints(FavorPointsActivityType pType)
    {
        // Unity's integer Random.Range leaves out its upper bound, so Photo gives 3 to 6 and Gym
        // gives 5 to 10, while both dance results are fixed. Any other type leaves tHeart at 0,
        // skips AddHeart, and saves nothing.
        int tHeart = 0;
        switch (pType)
        {
            case FavorPointsActivityType.DanceWin:
                tHeart = 18;
                break;
            case FavorPointsActivityType.DanceLose:
                tHeart = 4;
                break;
            case FavorPointsActivityType.Photo:
                tHeart = Random.Range(3, 7);
                break;
            case FavorPointsActivityType.Gym:
                tHeart = Random.Range(5, 11);
                break;
        }

        if (tHeart != 0)
        {
            AddHeart(curRoleData, tHeart);
        }
    }

    public ContactRoleData GetRoleData(ContactRoleName pRoleName)
    {
        return _ContactRecordStateModel.RoleList.Find(role => role.name == pRoleName);
    }

    public List<string> GetRandomBoyDress()
    {
        // Head and body share one index so they match, and every other part is drawn on its own.
        // The ranges are 1 to 10 here, 1 to 6 for shoes, and style 1 to 8 with variant 1 to 4 for
        // top and bottom. {0:D3} pads to three digits, so 7 gives Boy_Head_007_1.
        int index = Random.Range(1, 11);

        string head = string.Format("Boy_Head_{0:D3}_1", index);
        string body = string.Format("Boy_Body_{0:D3}_1", index);
        string eyebal = string.Format("Boy_Eyeball_{0:D3}_1", Random.Range(1, 11));
        string hair = string.Format("boy_hair_{0:D3}_1", Random.Range(1, 11));
        string shoes = string.Format("boy_shoes_{0:D3}_1", Random.Range(1, 7));
        string upparts = string.Format("Boy_Top_{0:D3}_{1}", Random.Range(1, 9), Random.Range(1, 5));
        string downparts = string.Format("Boy_Bottom_{0:D3}_{1}", Random.Range(1, 9), Random.Range(1, 5));

        // Returns eight names in a fixed order, with the constant flag_002 always fourth.
        return new List<string>() {head, body, eyebal, "flag_002", hair, shoes, upparts, downparts};
    }

    public bool HadNewUnLock()
    {
        return NewUnLockRole() != null;
    }
    public ContactRoleData NewUnLockRole()
    {
        // Returns the first CanUnlock role in list order, which is the seeding order, or null if
        // there is none.
        ContactRoleData tRoleData = _ContactRecordStateModel.RoleList.Find(item => item.isNewUnLock == ContactNewUnlockType.CanUnlock);
        return tRoleData;
    }

    public void AddNewUnLockRole()
    {
        _ContactRecordStateModel.RoleList.ForEach(role =>
        {
            // Each Locked role whose unLockRank is at least the current pair rank becomes
            // CanUnlock, and Unlocked roles are never demoted. Example: with rank 4, roles with
            // unLockRank 4 and above are promoted.
            if (role.unLockRank >= curGirlPairRank && role.isNewUnLock == ContactNewUnlockType.Locked)
            {
                role.isNewUnLock = ContactNewUnlockType.CanUnlock;
            }
        });
        Save();
    }

    public int AllUnlockRoleCount()
    {
        var tRoleData = _ContactRecordStateModel.RoleList.FindAll(role => role.isNewUnLock == ContactNewUnlockType.Unlocked);
        if (tRoleData == null)
            return 0;
        return tRoleData.Count;
    }

    public void SetDefaultRole()
    {
        // When the current role's relationship is below its minNecessaryRelationship, the
        // selection falls back to Kevin, and the curRole setter saves the change.
        if (curRoleData.relationship < curRoleData.minNecessaryRelationship)
        {
            recordModel.curRole = ContactRoleName.Kevin;
        }
    }

    public void UnLockAllRole()
    {
        _ContactRecordStateModel.RoleList.ForEach(role =>
        {
            role.isNewUnLock = ContactNewUnlockType.Unlocked;
        });
        Save();
    }

    public bool IsAllUnlock()
    {
        // True only when no role is Locked or CanUnlock; an empty role list also gives true.
        var tRoleData = _ContactRecordStateModel.RoleList.Find(role => role.isNewUnLock == ContactNewUnlockType.Locked || role.isNewUnLock == ContactNewUnlockType.CanUnlock);
        if (tRoleData == null)
            return true;
        return false;
    }

    public void AllowUnLockAllRole()
    {
        _ContactRecordStateModel.RoleList.ForEach(role =>
        {
            // Promotes every Locked role to CanUnlock regardless of rank, and leaves Unlocked
            // roles unchanged.
            if (role.isNewUnLock == ContactNewUnlockType.Locked)
                role.isNewUnLock = ContactNewUnlockType.CanUnlock;
        });
        Save();
    }

    public bool IsAllAllowUnlock()
    {
        // True when no role is still Locked, so roles in CanUnlock or Unlocked both pass; an empty
        // list gives true.
        var tRoleData = _ContactRecordStateModel.RoleList.Find(role => role.isNewUnLock == ContactNewUnlockType.Locked);
        if (tRoleData == null)
            return true;
        return false;
    }
    
    public bool isLatestUnlocked
    {
        get
        {
            // Compares the current role's enum value with the number of Unlocked roles. Example:
            // it is true when that value is 3 and exactly three roles are Unlocked.
            int index = (int) curRoleData.name;
            return index == AllUnlockRoleCount();
        }
    }
    
    public bool isMostGift
    {
        get
        {
            // True unless some Unlocked role has strictly more gifts than the current role, so a
            // tie still counts as most. The current role itself does not need to be Unlocked;
            // isMostMsg below applies the same rule to getMsgNumber.
            var tRoleData = _ContactRecordStateModel.RoleList.Find(role => role.getGiftNumber > curRoleData.getGiftNumber && role.isNewUnLock == ContactNewUnlockType.Unlocked);
            return tRoleData == null;
        }
    }

    public bool isMostMsg
    {
        get
        {
            var tRoleData = _ContactRecordStateModel.RoleList.Find(role => role.getMsgNumber > curRoleData.getMsgNumber && role.isNewUnLock == ContactNewUnlockType.Unlocked);
            return tRoleData == null;
        }
    }
    #endregion
}
