// Stand-in for the TabTale framework: IModalHandle, a modal popup request given to the IModalityManager.
namespace TabTale
{
    public interface IModalHandle
    {
    }
}
