/*
 * Top-level container holding a version number and the dress category list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TallenorDressAssetsGlobalHolder
{
    public int version;
    public List<TallenorDressCategoryConfigHolder> dessCategoryHoldersList = new List<TallenorDressCategoryConfigHolder>();
}
