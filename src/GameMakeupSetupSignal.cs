/*
 * Signal carrying an asset category and a texture.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using TabTale;

public class GameMakeupSetupSignal : Signal<AssetCategoryType, Texture2D>
{

}
