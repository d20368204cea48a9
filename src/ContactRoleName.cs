/// <summary>
/// Contact role names numbered from 1: Kevin, then Boy2 to Boy10.
/// </summary>
public enum ContactRoleName
{
    Kevin = 1,
    Boy2,
    Boy3,
    Boy4,
    Boy5,
    Boy6,
    Boy7,
    Boy8,
    Boy9,
    Boy10,
}
