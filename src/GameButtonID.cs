/// <summary>
/// The IDs a CCButton is given in the inspector and exposes through ButtonID.
/// </summary>
public enum GameButtonID
{
    Photo_Photoshot,
    Next_Screen,
}
