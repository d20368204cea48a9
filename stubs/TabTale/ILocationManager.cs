// Stand-in for the TabTale publishing SDK: ILocationManager, shows the ad of a location when one is ready.
namespace TabTale.Publishing
{
    public interface ILocationManager
    {
        bool IsReady(ApplicationLocation location);
        void Show(ApplicationLocation location);
    }
}
