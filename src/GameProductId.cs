/// <summary>
/// Four product ids, valued 0 to 3 in the order declared.
/// </summary>
public enum GameProductId
{
    NoAds,
    AllItems,
    FullVersion,
    UltimateDance,
}
