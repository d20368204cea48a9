/// <summary>
/// Face design steps, which GameData records by name, as in "Eyes,2".
/// </summary>
public enum DesignFaceStep
{
    Face,
    Eyes,
    Nose,
    Mouth,
    Skin,
}
