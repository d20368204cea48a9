/// <summary>
/// Favor point activity kinds: DanceWin, DanceLose, Photo and Gym.
/// </summary>
public enum FavorPointsActivityType
{
    DanceWin,
    DanceLose,
    Photo,
    Gym,
}
