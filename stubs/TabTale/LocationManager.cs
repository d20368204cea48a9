// Stand-in for the TabTale publishing SDK: LocationManager. No ad is ever ready unless a test calls SetReady; Show records the location,
// uses up its ad when one was ready, and sends LocationClosedSignal(location, success).
using System.Collections.Generic;

namespace TabTale.Publishing
{
    public class LocationManager : ILocationManager
    {
        [Inject]
        public LocationClosedSignal locationClosedSignal { get; set; }

        // every location shown, in order
        public readonly List<ApplicationLocation> shownLocations = new List<ApplicationLocation>();
        private readonly HashSet<ApplicationLocation> readyLocations = new HashSet<ApplicationLocation>();

        // Test-only: makes one ad of this location ready (or not).
        public void SetReady(ApplicationLocation location, bool ready)
        {
            if (ready)
                readyLocations.Add(location);
            else
                readyLocations.Remove(location);
        }

        public bool IsReady(ApplicationLocation location)
        {
            return readyLocations.Contains(location);
        }

        public void Show(ApplicationLocation location)
        {
            shownLocations.Add(location);
            bool success = readyLocations.Remove(location);
            locationClosedSignal.Dispatch(new LocationResult(location, success));
        }
    }
}
