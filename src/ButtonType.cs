/// <summary>
/// Three button kinds: None, One and Double.
/// </summary>
public enum ButtonType
{
    None,
    One,
    Double,
}
