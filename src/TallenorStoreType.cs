/// <summary>
/// Three store variants, numbered 0 to 2; serialized fields store these numbers.
/// </summary>
public enum TallenorStoreType
{
    Mini,
    MapButtonStore,
    map_phone_gift_popup,
}
