/*
 * Describes one dress category: its type, name, local and server JSON paths, and its asset
 * holders.
 */
using UnityEngine;
using System.Collections.Generic;

public class TallenorDressCategoryConfigHolder
{
    public AssetCategoryType categoryType;
    public string dressName = "testCategoryName";
    public string jsonFilePathByLocal = string.Empty;
    public string jsonFilePathByServer = string.Empty;
    public List<TallenorAssetsHolder> assetsHolderList = new List<TallenorAssetsHolder>();

    #region 辅助用和编辑器用的变量
    public bool foldOut = true;
    #endregion

}
