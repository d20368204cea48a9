/*
 * A StrangeIoC signal whose dispatch carries one string argument.
 */
using strange.extensions.signal.impl;

public class SaveImageSignal : Signal<string>
{
}
