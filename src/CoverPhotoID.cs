/// <summary>
/// Three cover photo IDs, valued 0 to 2.
/// </summary>
public enum CoverPhotoID
{
    CS_Cover_01,
    CS_Cover_02,
    CS_Cover_03,
}
