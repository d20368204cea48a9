/*
 * A StrangeIoC signal carrying an AssetCategoryType and a bool, in that order.
 */
using strange.extensions.signal.impl;
using TabTale;

public class SpaCleanMainPaintSignal : Signal<AssetCategoryType, bool>
{
}
