/// <summary>
/// How a scene was entered: from elsewhere, from a Done click or from a thought bubble click.
/// </summary>
public enum EnteySceneClickType
{
    From_Other,
    From_Done_Click,
    From_Thought_Bubble_Click,
}
