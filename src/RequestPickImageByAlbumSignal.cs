/*
 * An argument-free StrangeIoC signal that carries no data when dispatched.
 */
using strange.extensions.signal.impl;

public class RequestPickImageByAlbumSignal : Signal
{
}
