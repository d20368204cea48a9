/// <summary>
/// Gym grades from Easy to Hard; GameData starts at None.
/// </summary>
public enum GYMGrade
{
    None,
    Easy,
    Normal,
    Hard,
}
