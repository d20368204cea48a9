/// <summary>
/// Contact unlock states: Locked, CanUnlock and Unlocked.
/// </summary>
public enum ContactNewUnlockType
{
    Locked,
    CanUnlock,
    Unlocked,
}
