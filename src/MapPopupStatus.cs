/// <summary>
/// Map popup states: None is 0 and Coupler is 1.
/// </summary>
public enum MapPopupStatus
{
    None,
    Coupler,
}
