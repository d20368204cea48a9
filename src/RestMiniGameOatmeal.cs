/*
 * Lets the player spin and tilt a food model by dragging, and drop the item held in
 * gameData.curFeedDragModelItem onto the surface named kitchen_oatmeal_002. A placed item stays
 * under foodModel, and a clone of it goes under a shared AddFoodParent and into
 * gameData.porridgeAddFoods. A miss destroys the item. OnRegister and OnUnRegister attach and
 * detach the same three listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale;

public class RestMiniGameOatmeal : GameView
{
    [Inject]
    public GameData gameData{ get; set; }

    [Inject]
    public SoundManager soundManager{ get; set; }

    public GameObject foodModel;
    public GameObject scaleParent;

    public GameObject modelParent;
    public Camera modelCamera;

    //初始化
    protected override void OnRegister()
    {
        base.OnRegister();

        gameData.dragUISignal.AddListener(ProcessUiItemDrag);

        TallenorSignals.RestaurantAddItemModeSignal.AddListener(AddItemModelHandler);
        //按钮点击--1
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(this.onUIButtonByNameClick);

        // The camera is found among modelParent's children and given a fixed local pose, so
        // modelParent must contain one before registration.
        modelCamera = modelParent.GetComponentInChildren<Camera>();
        modelCamera.transform.localPosition = new Vector3(18, 121, -162);
        modelCamera.transform.localEulerAngles = new Vector3(29.9027f, 2.5347f, 3.038198f);
    }

    //关闭
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        foodModel = null;
        scaleParent = null;
        modelParent = null;
        modelCamera = null;

        gameData.dragUISignal.RemoveListener(ProcessUiItemDrag);
        TallenorSignals.RestaurantAddItemModeSignal.RemoveListener(AddItemModelHandler);
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(this.onUIButtonByNameClick);
    }

    private void onUIButtonByNameClick(string btnName)
    {
        if (btnName.Equals("RestaurantMiniGameClose"))
        {
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.Oatmeal);
        }
    }

    /// <summary>
    /// Only status 1 is handled. The horizontal delta spins foodModel's parent about y, and the
    /// vertical delta tilts its grandparent about x.
    /// </summary>
    private void ProcessUiItemDrag(int pDragStatus, Vector3 pDeltaPos)
    {
        if (pDragStatus != 1) return;

        Vector3 temEulerAngles = foodModel.transform.parent.localEulerAngles;
        // Scaled by frame time: a 10-pixel move at 0.016 seconds per frame turns the model 10 ×
        // 0.016 × 30 = 4.8 degrees.
        temEulerAngles.y -= pDeltaPos.x * Time.deltaTime * 30;
        foodModel.transform.parent.localEulerAngles = temEulerAngles;
        TallenorSignals.RestaurantGameHideArrowTipSignal.Dispatch();

        temEulerAngles = foodModel.transform.parent.parent.localEulerAngles;
        // Tilt is half as sensitive as spin and is held between 325 and 359 degrees, as local
        // Euler angles read them.
        temEulerAngles.x = Mathf.Clamp(temEulerAngles.x + pDeltaPos.y * Time.deltaTime * 15, 325f, 359f);

        foodModel.transform.parent.parent.localEulerAngles = temEulerAngles;
    }

    private void AddItemModelHandler(Vector3 pScreenPos)
    {
        // Afterward the field is always null, because the item is either recorded or destroyed.
        if (gameData.curFeedDragModelItem != null)
        {
            gameData.curFeedDragModelItem.transform.SetParent(foodModel.transform);
            var items = gameData.curFeedDragModelItem.GetComponentsInChildren<Transform>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].gameObject.layer = foodModel.layer;
            }
            gameData.curFeedDragModelItem.transform.localScale = Vector3.one;

            if (gameData.curFeedAddFoodParent == null)
            {
                gameData.curFeedAddFoodParent = new GameObject("AddFoodParent");
            }

            Ray ray = modelCamera.ScreenPointToRay(pScreenPos);
            RaycastHit hit;
            // The item is scaled to 1.5, placed at the hit point and turned to face along the
            // surface normal.
            if (Physics.Raycast(ray, out hit) && hit.transform.name == "kitchen_oatmeal_002")
            {
                GameObject curFoodItem = gameData.curFeedDragModelItem;
                curFoodItem.transform.localScale = Vector3.one * 1.5f;
                curFoodItem.transform.position = hit.point;
                curFoodItem.transform.forward = hit.normal;

                soundManager.PlaySound(new List<string>() { "1.02" }, SoundLayer.Main, false);

                // The clone copies the placed pose, since SetParent keeps world position by
                // default. Its descendants then take AddFoodParent's layer.
                GameObject addItem = GameObject.Instantiate(curFoodItem);
                addItem.name = curFoodItem.name;
                addItem.transform.SetParent(gameData.curFeedAddFoodParent.transform);
                var adds = addItem.GetComponentsInChildren<Transform>();
                for (int i = 0; i < adds.Length; i++)
                {
                    adds[i].gameObject.layer = gameData.curFeedAddFoodParent.layer;
                }
                //添加一个食物Id的名称至对象名称中
                gameData.curFeedDragModelItem.name = gameData.curFeedDragModelItem.name + "_" + gameData.porridgeAddFoods.Count;
                addItem.name = addItem.name + "_" + gameData.porridgeAddFoods.Count;
                // Both names get the count taken before the add. With two entries already
                // recorded, both end in _2 and the clone becomes the third entry.
                gameData.porridgeAddFoods.Add(addItem);

                gameData.curFeedDragModelItem = null;

                TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
            }

            // This is still set only after a miss, and then the item is discarded.
            if (gameData.curFeedDragModelItem != null)
            {
                GameObject.Destroy(gameData.curFeedDragModelItem);
                gameData.curFeedDragModelItem = null;
            }
        }
    }
}
