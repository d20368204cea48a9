/*
 * A mutable record of one targeted asset. InitAssetData copies the id, category and index from a
 * holder and keeps the holder, while CleanAll returns every field to empty. InitAssetData never
 * touches lockDefault or targetSMRs, so those keep earlier values until CleanAll.
 */
using System.Collections.Generic;
using UnityEngine;

public class TallenorAssetData
{
    public string targetAssetId = string.Empty;
    public AssetCategoryType targetCategoryType;
    public int targetIndex;
    public bool lockDefault;
    public List<SkinnedMeshRenderer> targetSMRs = new List<SkinnedMeshRenderer>();

    public TallenorAssetsHolder AssetsHolder { get; private set; }

    public void InitAssetData(TallenorAssetsHolder pHolder)
    {
        AssetsHolder = pHolder;
        targetAssetId = pHolder.id;
        targetCategoryType = pHolder.categoryType;
        targetIndex = pHolder.index;
    }

    public void CleanAll()
    {
        AssetsHolder = null;
        targetAssetId = string.Empty;
        targetCategoryType = AssetCategoryType.None;
        targetIndex = 0;
        lockDefault = false;
        targetSMRs.Clear();
    }
}
