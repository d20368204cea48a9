/// <summary>
/// Gym game states: None, then Start, Stop and Over.
/// </summary>
public enum GYMGameState
{
    None,
    Start,
    Stop,
    Over,
}
