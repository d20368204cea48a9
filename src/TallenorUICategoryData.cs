/*
 * Serializable settings for one UI category, kept in TallenorUICategoryGroupHolder lists: its
 * target scene, prefab names, asset types, item grid layout, and camera and character positions.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TallenorUICategoryData
{
    public GameSceneID targetSceneId;
    public string categoryName;
    public string categoryPrefabName;
    public string itemPrefabName;
    public List<AssetCategoryType> assetCategoryTypes = new List<AssetCategoryType>();
    public Vector2 itemGrideCellVec;
    public Vector2 itemGrideSpace;
    public float itemGrideX;
    public Vector3 cameraPos;
    public Vector3 characterPos;
}
