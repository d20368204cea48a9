/*
 * Data for one contact gift: its name, relationship value, lock time and lock state, plus a check
 * of whether its unlock time has passed.
 */
using System;

public class ContactGiftData
{
    public ContactGiftName giftName;
    public int relationships;
    public int lockTime;
    public GiftInLockState lockState;
    public long nextUnLockTime;
    public int matchBoyHobbyAddScore;

    public ContactGiftData()
    {
    }

    public ContactGiftData(int id, int relationships, int lockTime, GiftInLockState lockState)
    {
        giftName = (ContactGiftName)id;
        this.relationships = relationships;
        this.lockTime = lockTime;
        this.lockState = lockState;
    }

    public bool TimeCountFinished()
    {
        // nextUnLockTime is compared as UTC ticks, so its default of 0 counts as already finished.
        return nextUnLockTime <= DateTime.UtcNow.Ticks;
    }
}
