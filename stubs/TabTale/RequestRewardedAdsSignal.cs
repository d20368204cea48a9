// Stand-in for the TabTale framework: RequestRewardedAdsSignal, asks for a rewarded video for an element (answered by RequestRewardedAdsCommand).
using strange.extensions.signal.impl;

namespace TabTale
{
    public class RequestRewardedAdsSignal : Signal<GameElementData>
    {
    }
}
