public enum DressPersonType
{
    tallenor,
}
