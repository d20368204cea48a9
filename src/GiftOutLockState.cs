/// <summary>
/// Four outer lock states for gifts, valued 0 to 3 in order.
/// </summary>
public enum GiftOutLockState
{
    Free,
    TimeLock,
    IAPLock,
    IAPUnlock,
}
