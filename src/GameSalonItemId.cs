/// <summary>
/// Salon tool ids, numbered from 0 in the order declared.
/// </summary>
public enum GameSalonItemId
{
    Scissors,
    Shampo,
    Shower,
    Drier,
    Bacteria,
    Dye,
    Comb,
}
