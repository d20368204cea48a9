/*
 * A strange signal that carries one bool to its listeners.
 */
using strange.extensions.signal.impl;

public class GameShowMiniStoreSignal : Signal<bool>
{

}
