/// <summary>
/// Dance step values: None first, then Start through ViewVideo.
/// </summary>
public enum DanceStep
{
    None,
    Start,
    DesignDance,
    PlayDance,
    Finished,
    ShowFinalScore,
    ShowMedal,
    ShowStorePack,
    ViewVideo,
}
