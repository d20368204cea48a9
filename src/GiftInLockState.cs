/// <summary>
/// Two lock states for gifts: Free is 0 and RV is 1.
/// </summary>
public enum GiftInLockState
{
    Free,
    RV,
}
