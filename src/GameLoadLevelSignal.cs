/*
 * Signal carrying the GameSceneID of the scene to load.
 */
using strange.extensions.signal.impl;
using UnityEngine;

public class GameLoadLevelSignal : Signal<GameSceneID>
{
	public GameLoadLevelSignal(){}	
}
