/*
 * Signal that carries the scene id whose UI categories should be built.
 */
using strange.extensions.signal.impl;

public class CreateUICategorySignal : Signal<GameSceneID>
{

}
