/// <summary>
/// Gym types: Jump, Ballance and Rotate.
/// </summary>
public enum GYMType
{
    Jump,
    Ballance,
    Rotate,
}
