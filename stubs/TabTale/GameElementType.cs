// Stand-in for the TabTale framework: GameElementType, the kind of a GameElementData.
namespace TabTale
{
    public enum GameElementType
    {
        State
    }
}
