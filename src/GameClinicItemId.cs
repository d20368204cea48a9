/// <summary>
/// Clinic item IDs, used as the keys of GameData's clinicItemStates.
/// </summary>
public enum GameClinicItemId
{
    Corron,
    IceBag,
    Injector,
    Pill,
    Spray,
    Stethoscope,
    Termomete,
    Perspective,
}
