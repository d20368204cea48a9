using UnityEngine;

public class TallenorAssetsManager : MonoBehaviour
{
    // the dress asset config, once loaded
    public TallenorDressAssetsGlobalHolder globalHolder;

    public bool GlobalConfigInit
    {
        get { return globalHolder != null; }
    }

    public TallenorDressCategoryConfigHolder GetTargetCategoryHolder(AssetCategoryType pCategoryType)
    {
        return globalHolder.dessCategoryHoldersList.Find(holder => holder.categoryType == pCategoryType);
    }
}
