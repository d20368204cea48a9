/// <summary>
/// Two process-wide static flags, both false until some code sets them.
/// </summary>
public static class TallenorGlobalDefs
{
    public static bool RvIsPlaying;
    public static bool GamePlayIsStarted;
}
