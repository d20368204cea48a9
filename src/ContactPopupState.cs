/// <summary>
/// A popup state enum whose only value is None.
/// </summary>
public enum ContactPopupState
{
    None,
}
