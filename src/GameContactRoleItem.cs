/*
 * Card for one contact role, built by Create from a loaded prefab and a ContactRoleData. Init
 * reads the lock state from GameContactData and shows one of two views: a locked panel with the
 * unlock rank, or the profile with name, age, hobbies, skill stars, new tag and heart meter.
 * RefreshUI reruns that same path. OnReciveGift and OnReceiveMessages push changed heart values
 * through GameContactRoleHeartCtrl, and OnInteractive clears the new tag and saves. mRoleLock is
 * set at the start of Init and read by InitAvatar, so InitAvatar must come after it.
 */
using System;
using System.Collections;
using System.Text;
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class GameContactRoleItem : GameView
{
    /// <summary>
    /// Set by Create before Init runs; every Init step reads it.
    /// </summary>
    [HideInInspector]
    public ContactRoleData roleData;

    /////////////////////////////////////
    //Zone Attribute
    [SerializeField]
    private Image m_AvatarImage;
    [SerializeField]
    private Sprite m_AvatarLockSprite;
    [SerializeField]
    private GameObject m_NewTagGameObject;
    [SerializeField]
    private GameObject m_HeartTip;
    [SerializeField]
    private Text m_RoleNameAgeText;
    [SerializeField]
    private Text m_RoleHobbyText;
    [SerializeField]
    private Text m_LockText;
    [SerializeField]
    private GameContactRoleHeartCtrl m_RoleHeartCtrl;
    [SerializeField]
    private GameObject m_Profile;
    [SerializeField]
    private GameObject m_LockedGameObject;
    [SerializeField]
    private ParticleSystem m_UnLockPS;
    [SerializeField]
    private RectTransform m_ProcressFG;
    [SerializeField]
    private GameObject m_ProcressParent;

    public bool roleButtonLocked = false;
    //Zone Attribute
    /////////////////////////////////////

    private int mCurFavorPoints;
    private bool mRoleLock;

    /////////////////////////////////////
    //Zone Init
    public static GameContactRoleItem Create(ContactRoleData pData, Transform pParent)
    {
        GameContactRoleItem tItem = CCLoad.Load<GameContactRoleItem>("GameContactRoleItem", pParent);
        tItem.roleData = pData;

        tItem.Init();

        return tItem;
    }

    private void Init()
    {
        mRoleLock = GameContactData.Instance.RoleLock(roleData);

        InitAvatar();

        if (mRoleLock)
        {
            m_Profile.SetActive(false);
            m_LockedGameObject.SetActive(true);
            // The localized format string is filled with the unlock rank passed through
            // CCTool.RankSuffix.
            string tLock = string.Format(GameLocalization.Get("txt_contact_unlock"), CCTool.RankSuffix(roleData.unLockRank));
            m_LockText.text = tLock;
        }
        else
        {
            m_Profile.SetActive(true);
            m_LockedGameObject.SetActive(false);

            InitRoleInfo();
            InitSkill();
            InitNewTag();
            InitHeart();
        }
    }

    public void RefreshUI()
    {
        Init();
    }

    private void InitAvatar()
    {
        if (mRoleLock)
        {
            CCLoad.SetSprite(m_AvatarImage, m_AvatarLockSprite, true);
        }
        else
        {
            // The avatar path uses the numeric value of the role's name enum, padded to three
            // digits: for example, value 7 loads avatar/contacts_head_big_007.
            string tAssetPath = string.Format("avatar/contacts_head_big_{0:D3}", (int)roleData.name);
            CCLoad.SetSprite(m_AvatarImage, tAssetPath, true);
        }
    }

    private void InitNewTag()
    {
        // The new tag stays visible until the role has had an activity.
        m_NewTagGameObject.SetActive(!roleData.hadActivity);
    }

    private void InitRoleInfo()
    {
        StringBuilder tNameBd = new StringBuilder();

        // Shows "Name, Age", using the enum name of roleData.name.
        tNameBd.AppendFormat("{0}, {1}", roleData.name.ToString(), roleData.aga.ToString());

        m_RoleNameAgeText.text = tNameBd.ToString();

        StringBuilder tHobbyBd = new StringBuilder();

        int tHobbyCount = roleData.Hobby.Count;

        // Hobbies are localized and joined with ", "; an empty list leaves the text blank.
        for (int tTimes = 0; tTimes < tHobbyCount; tTimes++)
        {
            if (tTimes > 0)
                tHobbyBd.Append(", ");

            tHobbyBd.Append(GameLocalization.Get(ContactRoleExtentations.HobbyLanguage(roleData.Hobby[tTimes])));
        }
        
        m_RoleHobbyText.text = tHobbyBd.ToString();
    }

    private GameContactRoleSkillCtrl mSkillControl;
    private void InitSkill()
    {
        // The controller is looked up once among active children and cached. If none is found,
        // this step is skipped on every call, and InitHeart does the same for its controller.
        if (mSkillControl == null)
        {
            mSkillControl = transform.GetComponentInChildren<GameContactRoleSkillCtrl>();
        }

        if (mSkillControl != null)
        {
            mSkillControl.Init(roleData.skill);
        }
    }

    private GameContactRoleHeartCtrl mHeartControl;
    private void InitHeart()
    {
        if (mHeartControl == null)
        {
            mHeartControl = transform.GetComponentInChildren<GameContactRoleHeartCtrl>();
        }

        if (mHeartControl != null)
        {
            // Heart decay is applied through GameContactData before the value is read, so the
            // meter shows the reduced heart.
            GameContactData.Instance.HeartAutoReduce(roleData);

            mHeartControl.Init(GameContactData.Instance.GetHeart(roleData));
        }

        // The tip marker sits on a 290-unit bar centred on 0: x = 290 × min(required/100, 1) −
        // 145. For example, required 40 gives −29, and any value of 100 or more clamps to 145.
        m_HeartTip.transform.SetLocal_X(290f * Math.Min(roleData.minNecessaryRelationship / 100f, 1f) - 145f);
    }

    public void ShowHeartTip()
    {
        // No pulse when the relationship already meets the minimum.
        if (roleData.relationship >= roleData.minNecessaryRelationship)
            return;

        // The bar's parent and its foreground pulse together for 8 ping-pong repeats.
        LeanTween.scale(m_ProcressParent, new Vector2(1.05f, 1.1f), 0.3f).setRepeat(8).setLoopPingPong();
        LeanTween.alpha(m_ProcressFG, 0.5f, 0.3f).setRepeat(8).setLoopPingPong();
    }

    /////////////////////////////////////
    //Zone Interactive
    public IEnumerator OnReciveGift(ContactGiftData pGiftData)
    {
        // Touch input is blocked for the whole heart animation and turned back on once it
        // finishes.
        GameMainController.Instance.SetTouchEnable(false);

        yield return m_RoleHeartCtrl.UpdateHeart(GameContactData.Instance.GetHeart(roleData));

        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// 监听到第一次接收到普通的娃聊天信息
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnReceiveMessages()
    {
        bool tShowAddPoint = false;

        // lastSendMessageTime holds a future tick count. Once now passes it, a message grants 10
        // hearts and moves the next allowed time a day ahead; for example, a message at noon
        // blocks further gains until noon the next day.
        tShowAddPoint = DateTime.UtcNow.Ticks - roleData.lastSendMessageTime > 0;

        if (!tShowAddPoint)
        {
            yield break;
        }

        var tDataTime = DateTime.UtcNow;
        roleData.lastSendMessageTime = DateTime.UtcNow.AddDays(1).Ticks;

        GameContactData.Instance.AddHeart(roleData, 10);

        yield return m_RoleHeartCtrl.UpdateHeart(GameContactData.Instance.GetHeart(roleData));
    }

    public void OnInteractive()
    {
        // Only a newly unlocked role that hasn't had an activity is marked and saved, so repeat
        // calls do nothing.
        if (!roleData.hadActivity && roleData.isNewUnLock == ContactNewUnlockType.Unlocked)
        {
            m_NewTagGameObject.SetActive(false);
            roleData.hadActivity = true;
            InitNewTag();
            GameContactData.Instance.Save();
        }
    }

    public void OnCardUnLock()
    {
        m_UnLockPS.Play();
    }

    //Zone Interactive
    /////////////////////////////////////
}
