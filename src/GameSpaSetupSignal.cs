/*
 * An argument-free StrangeIoC signal; dispatching it passes no data to listeners.
 */
using strange.extensions.signal.impl;

public class GameSpaSetupSignal : Signal
{
}
