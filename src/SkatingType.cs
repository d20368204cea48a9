/// <summary>
/// Skating modes: None is 0, Sole is 1 and Couple is 2.
/// </summary>
public enum SkatingType
{
    None,
    Sole,
    Couple,
}
