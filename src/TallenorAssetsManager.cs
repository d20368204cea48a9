using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class TallenorAssetsManager : MonoBehaviour
{
    // lists every category with the path of its own file of assets
    public const string GlobalHolderPath = "DressAssets/TallenorDressAssetsGlobalHolder";

    // the dress asset config, once loaded
    public TallenorDressAssetsGlobalHolder globalHolder;

    public bool GlobalConfigInit
    {
        get { return globalHolder != null; }
    }

    // Loads the config: each category's assets come from its local file (a category with no file yet has none).
    void Awake()
    {
        globalHolder = JsonMapper.ToObject<TallenorDressAssetsGlobalHolder>(Resources.Load<TextAsset>(GlobalHolderPath).text);
        foreach (TallenorDressCategoryConfigHolder tCategory in globalHolder.dessCategoryHoldersList)
        {
            TextAsset tText = Resources.Load<TextAsset>(tCategory.jsonFilePathByLocal);
            if (tText == null)
                continue;
            tCategory.assetsHolderList = JsonMapper.ToObject<List<TallenorAssetsHolder>>(tText.text);
            tCategory.assetsHolderList.ForEach(holder => holder.categoryType = tCategory.categoryType);
        }
    }

    public TallenorDressCategoryConfigHolder GetTargetCategoryHolder(AssetCategoryType pCategoryType)
    {
        return globalHolder.dessCategoryHoldersList.Find(holder => holder.categoryType == pCategoryType);
    }

    // the asset of that id in any category, or null
    public TallenorAssetsHolder GetAssetsHolder(string pAssetId)
    {
        foreach (TallenorDressCategoryConfigHolder tCategory in globalHolder.dessCategoryHoldersList)
        {
            TallenorAssetsHolder tHolder = tCategory.assetsHolderList.Find(holder => holder.id == pAssetId);
            if (tHolder != null)
                return tHolder;
        }
        return null;
    }

    public List<string> GetDefaultDressIds()
    {
        List<string> tIds = new List<string>();
        foreach (TallenorDressCategoryConfigHolder tCategory in globalHolder.dessCategoryHoldersList)
            tCategory.assetsHolderList.FindAll(holder => holder.isDefault).ForEach(holder => tIds.Add(holder.id));
        return tIds;
    }
}
