// Stand-in for the TabTale publishing SDK: LocationResult, what happened when a location was shown.
namespace TabTale.Publishing
{
    public class LocationResult
    {
        public ApplicationLocation location;
        public bool success;

        public LocationResult(ApplicationLocation location, bool success)
        {
            this.location = location;
            this.success = success;
        }
    }
}
