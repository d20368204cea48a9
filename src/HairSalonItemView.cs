using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A colour or hair style of the salon: shows its icon and its lock; a tap chooses it, unless it is locked.
public class HairSalonItemView : GameView, IPointerClickHandler
{
    public SalonItemData itemData;
    public Image mTargetImage;
    public GameObject mLock;

    [Inject]
    public GameData gameData { get; set; }

    public void Init(SalonItemData data)
    {
        itemData = data;
        mTargetImage.sprite = Resources.Load<Sprite>(data.iconName);
        mLock.SetActive(data.Islock);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (itemData.Islock)
            return;
        if (itemData.type == SalonItemType.Color)
            gameData.mCurColorSelectData = itemData;
        else
            gameData.mCurHairTypeSelectdata = itemData;
        TallenorSignals.SalonSelectItemSignal.Dispatch(itemData);
    }
}
