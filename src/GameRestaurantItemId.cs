/// <summary>
/// Restaurant item ids; None is 0, and the foods follow from 1.
/// </summary>
public enum GameRestaurantItemId
{
    None,
    Oatmeal,
    BoiledEgg,
    Salad,
    Banana,
    Juice,
}
