/*
 * Defines the stored contact state and the model that wraps it. The data class holds roles, gifts,
 * the current role name, two click flags and two send counters, and the model exposes each through
 * a property whose setter saves at once.
 */
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class GameContactRecordStateData : IStateData
{
    public bool isCallButtonClicked;
    public bool isTalkPopupButtonClicked;
    public int giftSendTimes;
    public int msgSendTimes;

    public List<ContactRoleData> RoleList = new List<ContactRoleData>();
    public List<ContactGiftData> GiftList = new List<ContactGiftData>();

    /// <summary>
    /// Stores a role name despite its name, and starts as Kevin, the same fallback SetDefaultRole
    /// uses.
    /// </summary>
    public ContactRoleName curRoleData = ContactRoleName.Kevin;

    public string GetStateName()
    {
        return "GameContactState";
    }

    public override string ToString()
    {
        return "GameContactState";
    }


    public string ToLogString()
    {
        return "GameContactState";
    }


    public IStateData Clone()
    {
        // Makes a shallow copy: the clone shares the same RoleList and GiftList objects, so
        // editing a role through either one affects both.
        return new GameContactRecordStateData()
            {RoleList = RoleList, GiftList = GiftList, curRoleData = curRoleData,
            isCallButtonClicked = isCallButtonClicked, isTalkPopupButtonClicked = isTalkPopupButtonClicked,
            giftSendTimes = giftSendTimes,msgSendTimes = msgSendTimes};
    }
}

public class GameContactRecordStateModel : StateModel<GameContactRecordStateData>
{
    /// <summary>
    /// Reading the list and editing its items does not trigger Save; only assigning a new list
    /// does.
    /// </summary>
    public List<ContactRoleData> RoleList
    {
        get { return _data.RoleList; }
        set
        {
            _data.RoleList = value;
            Save();
        }
    }

    public List<ContactGiftData> GiftList
    {
        get { return _data.GiftList; }
        set
        {
            _data.GiftList = value;
            Save();
        }
    }

    public ContactRoleName curRole
    {
        get { return _data.curRoleData; }
        set
        {
            _data.curRoleData = value;
            Save();
        }
    }

    public bool callButtonClicked
    {
        get { return _data.isCallButtonClicked; }
        set
        {
            _data.isCallButtonClicked = value;
            Save();
        }
    }

    public bool talkPopupButtonClicked
    {
        get { return _data.isTalkPopupButtonClicked; }
        set
        {
            _data.isTalkPopupButtonClicked = value;
            Save();
        }
    }

    public int giftSendTimes
    {
        get { return _data.giftSendTimes; }
        set
        {
            _data.giftSendTimes = value;
            Save();
        }
    }

    public int msgSendTimes
    {
        get { return _data.msgSendTimes; }
        set
        {
            _data.msgSendTimes = value;
            Save();
        }
    }
    /// <summary>
    /// Lets outside callers persist after in-place edits, as GameContactData.Save does.
    /// </summary>
    public void PublicSave()
    {
        Save();
    }
}
