/*
 * Data for one contact role: name, age, unlock rank, skill, several relationship thresholds,
 * hobbies, activity times, gift and message counts, and a dress list. The full constructor casts
 * the id to a role name and draws a random boy dress from GameContactData. The parameterless
 * constructor leaves every list empty.
 */
using System.Collections.Generic;

public class ContactRoleData
{
    public ContactRoleName name;
    public int aga;
    public int unLockRank;
    public int skill;
    public int relationship;
    public int timeDownRelationship;
    public int showDownRelationship;
    public int minRelationship;
    public int minNecessaryRelationship;
    public List<BoyHobby> Hobby = new List<BoyHobby>();
    public long lastActivity;
    public long lastSendMessageTime;
    public bool hadActivity;
    public ContactNewUnlockType isNewUnLock = ContactNewUnlockType.Locked;
    public int getGiftNumber;
    public int getMsgNumber;
    public bool hadNewGiftMsg;
    public List<string> dress = new List<string>();

    public ContactRoleData()
    {
    }

    public ContactRoleData(int id, int age, int unLockRank, int skill, int relationship, int timeDownRelationship,
        int showDownRelationship, int minRelationship, int minNecessaryRelationship)
    {
        name = (ContactRoleName)id;
        aga = age;
        this.unLockRank = unLockRank;
        this.skill = skill;
        this.relationship = relationship;
        this.timeDownRelationship = timeDownRelationship;
        this.showDownRelationship = showDownRelationship;
        this.minRelationship = minRelationship;
        this.minNecessaryRelationship = minNecessaryRelationship;
        // Only this constructor reads GameContactData.Instance, so that singleton must be usable
        // before a role is built this way.
        dress = GameContactData.Instance.GetRandomBoyDress();
    }

    public void InitHobbies(BoyHobby[] hobbies)
    {
        // Copies the array into a new list, so later changes to the array do not reach Hobby.
        Hobby = new List<BoyHobby>(hobbies);
    }

    public List<string> GetDress
    {
        get { return dress; }
    }
}
