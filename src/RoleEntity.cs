/// <summary>
/// Holds one GameCharacterController reference, which is public and null until assigned.
/// </summary>
public class RoleEntity
{
    public GameCharacterController dress;
}
