/// <summary>
/// Eating states with set values, Raw 1 and Cooked 2; no member is 0.
/// </summary>
public enum RestaurantEatType
{
    Raw = 1,
    Cooked = 2,
}
