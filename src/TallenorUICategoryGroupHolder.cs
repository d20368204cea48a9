using System.Collections.Generic;
using UnityEngine;

// The big categories of every scene: the asset "SceneUIBigCategoryGroup" that fills GameData.SceneUIBigCategoryGroup.
public class TallenorUICategoryGroupHolder : ScriptableObject
{
    public List<TallenorUICategoryData> categoryGroup = new List<TallenorUICategoryData>();
}
