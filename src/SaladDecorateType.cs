/// <summary>
/// Salad toppings, Cucumber through Tomato, valued 0 to 3.
/// </summary>
public enum SaladDecorateType
{
    Cucumber,
    Onions,
    Orange,
    Tomato,
}
