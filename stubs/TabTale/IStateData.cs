// Stand-in for the TabTale framework: IStateData, the data of a persisted StateModel.
namespace TabTale
{
    public interface IStateData
    {
        string GetStateName();
        string ToLogString();
        IStateData Clone();
    }
}
