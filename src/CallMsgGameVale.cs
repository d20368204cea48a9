/// <summary>
/// Message values: None, the numbers One to Six, then Stone, Cloth and Scissors as 7 to 9.
/// </summary>
public enum CallMsgGameVale
{
    None = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Stone = 7,
    Cloth = 8,
    Scissors = 9,
}
