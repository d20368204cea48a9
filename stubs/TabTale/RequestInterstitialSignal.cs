// Stand-in for the TabTale publishing SDK: RequestInterstitialSignal, a request for an interstitial ad (injected by the game, never dispatched).
using strange.extensions.signal.impl;

namespace TabTale.Publishing
{
    public class RequestInterstitialSignal : Signal
    {
    }
}
