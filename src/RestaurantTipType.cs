/// <summary>
/// Restaurant tip kinds, nine in all, numbered from 0 in order.
/// </summary>
public enum RestaurantTipType
{
    BananaPeelCutDown,
    EggClick,
    JuiceDrag,
    SaladDecorateLeftDown,
    SaladCutVertical,
    SaladCutHorizontal,
    SaladDragLeft,
    SaladCheeseLeftRight,
    SaladSauceLeft,
}
