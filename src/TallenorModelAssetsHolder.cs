/*
 * Stores a model's FBX path, its asset bundle path and the material entries listed for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TallenorModelAssetsHolder
{
    public string fbxPath = string.Empty;
    public string assetBundlePath = string.Empty;

    public List<TallenorMaterialAssetsHolder> materialHolderList = new List<TallenorMaterialAssetsHolder>();
}
