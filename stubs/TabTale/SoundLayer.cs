// Stand-in for the TabTale framework: SoundLayer, the channels of the SoundManager.
namespace TabTale
{
    public enum SoundLayer
    {
        Main,
        Music
    }
}
