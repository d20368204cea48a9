/*
 * Provides a draggable UI item for the restaurant mini-games. Pressing it claims the shared slot
 * gameData.restaurantCurDragItem, so only one item can be picked up at a time. While dragging, a
 * separate tarImg follows the pointer and selfImg is hidden. Dropping restores both images,
 * creates the item's 3D prefab in gameData.curFeedDragModelItem, records its type and dispatches
 * the drop point in screen pixels through RestaurantAddItemModeSignal. Every handler does nothing
 * while gameData.isJuiceCanDrag is false.
 */
using TabTale;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
public class RestMiniGameDragItemView: GameView, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    
    [Inject]
    public GameData gameData { get; set; }
    
    public Image selfImg;
    public Image tarImg;
    public GameObject MoveParent;
    public GameObject PerfabsObj;
    /// <summary>
    /// Found by object name in OnRegister and used to convert between screen and world positions.
    /// </summary>
    private Camera UICamera;

    protected override void OnRegister()
    {
        base.OnRegister();
        UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
    }
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }
    
    /// <summary>
    /// Added to the dragged image's local position after it is placed under the pointer, so the
    /// image sits 40 units left of and 40 units above the pointer.
    /// </summary>
    private Vector3 offset =  new Vector3(-40,40,0);
    
    public SaladDecorateType type;
    public void OnPointerDown(PointerEventData eventData) {
        if (!gameData.isJuiceCanDrag) return;
        if (gameData.restaurantCurDragItem == null) {
            gameData.restaurantCurDragItem = this.gameObject;
            TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladDecorateLeftDown, false);
            TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.JuiceDrag, false);
            selfImg.transform.localScale = Vector3.one * 1.1f;
        }
    }
    
    public void OnPointerUp(PointerEventData eventData) {
        if (!gameData.isJuiceCanDrag) return;
        selfImg.transform.localScale = Vector3.one;
        gameData.restaurantCurDragItem = null;
    }
    
    public void OnBeginDrag(PointerEventData eventData) {
        if (!gameData.isJuiceCanDrag) return;
        if (gameData.restaurantCurDragItem != this.gameObject) return;
        gameData.isJuiceMoving = true;
        tarImg.enabled = true;
        // selfImg is always shown only when tarImg is hidden, so the item appears to leave its
        // slot.
        selfImg.enabled = !tarImg.enabled;
        if (MoveParent != null) {
            // tarImg is re-parented to MoveParent while dragging and put back under this object's
            // parent at drag end.
            tarImg.transform.SetParent(MoveParent.transform);
        }
        TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(false);
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (!gameData.isJuiceCanDrag) return;
        // OnPointerUp clears the shared slot, so the slot may already be null here. A null slot is
        // accepted as well as this item's own.
        if (gameData.restaurantCurDragItem != null && gameData.restaurantCurDragItem != this.gameObject) return;
        tarImg.enabled = false;
        selfImg.enabled = !tarImg.enabled;
        // OnPointerUp ignores its argument. Passing null resets the scale and releases the shared
        // slot.
        OnPointerUp(null);
        tarImg.transform.SetParent(this.transform.parent);
        // An existing pending model is reused rather than creating a second one.
        if (gameData.curFeedDragModelItem == null) {
            gameData.curFeedDragModelItem = GameObject.Instantiate(PerfabsObj);
            gameData.curFeedDragModelItem.name = PerfabsObj.name;
        }
        gameData.curFeedSaladType = type;
        // AddItemModelHandler in the juice game raycasts from this screen point.
        Vector3 story = UICamera.WorldToScreenPoint(tarImg.transform.position);
        TallenorSignals.RestaurantAddItemModeSignal.Dispatch(story);
    }

    public void OnDrag(PointerEventData eventData) {
        if (!gameData.isJuiceCanDrag) return;
        if (gameData.restaurantCurDragItem != this.gameObject) return;
        tarImg.transform.position = UICamera.ScreenToWorldPoint(eventData.position);
        tarImg.transform.localPosition += offset;
    }
}
