// Stand-in for the TabTale framework: RewardedAdResultSignal, the result of a rewarded video (success, the element requested).
using strange.extensions.signal.impl;

namespace TabTale
{
    public class RewardedAdResultSignal : Signal<bool, GameElementData>
    {
    }
}
