/// <summary>
/// Character types, with Bella as the only member; GameData's curRole holds one of them.
/// </summary>
public enum GameCharacterTypes
{
    Bella,
}
