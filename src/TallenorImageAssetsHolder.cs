/*
 * Stores an image path and an asset bundle path, both empty by default.
 */
using UnityEngine;

public class TallenorImageAssetsHolder
{
    public string imagePath = string.Empty;
    public string assetBundlePath = string.Empty;
}
