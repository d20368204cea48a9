// Stand-in for the TabTale framework: StagramStateModel, the photo-sharing state model (bound by the game, no member is used).
namespace TabTale
{
    public class StagramStateModel
    {
    }
}
