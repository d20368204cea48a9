// Stand-in for the TabTale framework: PsdkSessionStartSignal, sent by the game when the publishing SDK session starts.
using strange.extensions.signal.impl;

namespace TabTale
{
    public class PsdkSessionStartSignal : Signal
    {
    }
}
