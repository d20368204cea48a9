/*
 * Stores a material path and an asset bundle path, both empty by default.
 */
using UnityEngine;

public class TallenorMaterialAssetsHolder
{
    public string materialPath = string.Empty;
    public string assetBundlePath = string.Empty;
}
