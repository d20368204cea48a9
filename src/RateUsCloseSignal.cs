/*
 * An argument-free signal; GameShowRateUsCommand dispatches it after the rate-us popup answers.
 */
using strange.extensions.signal.impl;

public class RateUsCloseSignal : Signal
{
}
