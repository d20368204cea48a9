// Stand-in for the TabTale framework: IBackButtonListener, told of a back-key press; returns true when it handled it.
namespace TabTale
{
    public interface IBackButtonListener
    {
        bool HandleBackButtonPress();
    }
}
