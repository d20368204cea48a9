/// <summary>
/// The kinds of person that can be dressed: tallenor and boy.
/// </summary>
public enum DressPersonType
{
    tallenor,
    boy,
}
