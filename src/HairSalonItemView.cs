using UnityEngine;
using UnityEngine.UI;

public class HairSalonItemView : MonoBehaviour
{
    public SalonItemData itemData;
    public Image mTargetImage;

    public void Init(SalonItemData data)
    {
        itemData = data;
    }
}
