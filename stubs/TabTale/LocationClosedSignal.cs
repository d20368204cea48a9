// Stand-in for the TabTale publishing SDK: LocationClosedSignal, sent when a shown location (ad) closes.
using strange.extensions.signal.impl;

namespace TabTale.Publishing
{
    public class LocationClosedSignal : Signal<LocationResult>
    {
    }
}
