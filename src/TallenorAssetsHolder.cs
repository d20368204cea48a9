/*
 * Plain data for one dress asset, the shape TallenorAssetsManager reads from each category's JSON
 * file, after which it overwrites categoryType with the category's own type. The strings start
 * empty rather than null, and both lists start empty.
 */
using System.Collections.Generic;

public class TallenorAssetsHolder
{
    public string id = string.Empty;
    public AssetCategoryType categoryType;
    public int index;
    public string scene = string.Empty;
    public bool iconChangeColor;
    public bool useRvLock;
    public bool useRankLock;
    public int rankLevel;
    // worn by the main character until a dress record is saved
    public bool isDefault;
    public List<TallenorImageAssetsHolder> imageHolderList = new List<TallenorImageAssetsHolder>();
    public List<TallenorMaterialAssetsHolder> materialHolderList = new List<TallenorMaterialAssetsHolder>();
}
