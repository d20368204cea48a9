// Stand-in for the TabTale framework: IModalityManager, opens and closes modal popups.
namespace TabTale
{
    public interface IModalityManager
    {
        bool IsModalPresent { get; }
        IModalHandle Add(IModalHandle handle, bool isOverriding, bool isStacking);
        void CloseAllModals();
    }
}
