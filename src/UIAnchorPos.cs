/// <summary>
/// One anchor value, Middle, which is also the default (0).
/// </summary>
public enum UIAnchorPos
{
    Middle,
}
