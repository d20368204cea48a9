// Stand-in for the TabTale framework: IBackButtonService, the listeners of the back key.
namespace TabTale
{
    public interface IBackButtonService
    {
        void AddListener(IBackButtonListener listener);
        void RemoveListener(IBackButtonListener listener);
    }
}
