/*
 * Lists the shop's item categories and holds one item's data: its id, category, icon names, lock
 * flag, color with its index, and model name.
 */
using UnityEngine;
using TabTale;

//店的商品分类
public enum SalonItemType
{
    Skin,
    Brow,
    Lash,
    Mouth,
    Eye,
    Nose,
    HairColor,
    Hair,
    BangsType, None, Color, HairType
}

//店的商品数据结构 
public class SalonItemData
{
    public string id; //id标识
    public SalonItemType type; //所属分类 
    public string iconName;
    public string iconNameBrush;
    public bool Islock;

    public Color color;
    public int colorIndex;

    public string modelName;
}
