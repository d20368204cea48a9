/*
 * Runs the juice-assembly mini-game in three steps, Cup, Straw and Fruits. crt_step holds the
 * current step and max_step the furthest one reached. A drag item drops a prefab into
 * gameData.curFeedDragModelItem and sends a screen point. AddItemModelHandler raycasts from that
 * point through modelCamera and, on hitting "Button_Model", places the prefab for the current
 * step, replaces the earlier part stored in gameData and advances. Otherwise the prefab is
 * destroyed. RestaurantGameChangeStepSignal moves between steps and removes later parts.
 * changeDragMenu blocks dragging through gameData.isJuiceCanDrag while the drag menu is swapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class RestMiniGameJuice: GameView
{
    
    [Inject]
    public GameData gameData { get; set; }
    
    [Inject]
    public SoundManager soundManager { get; set; }
    
    public GameObject foodParent;
    public GameObject modelParent;
    public GameObject yinying;
    public Camera modelCamera;

    /// <summary>
    /// Both start at None; Start sets crt_step to Cup.
    /// </summary>
    private  EggStep crt_step = EggStep.None;
    private  EggStep max_step = EggStep.None;
    private enum EggStep {
        /// <summary>
        /// None = -1 makes Cup 0, Straw 1 and Fruits 2. These are the numbers sent to
        /// RestaurantGameShowDragItemSignal.
        /// </summary>
        None = -1,
        Cup,
        Straw,
        Fruits,
    }
    
    protected override void OnRegister() {
        base.OnRegister();
        // Enables the drag items, which check this flag in every handler.
        gameData.isJuiceCanDrag = true;
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(onUIButtonByNameClick);
        TallenorSignals.RestaurantAddItemModeSignal.AddListener(AddItemModelHandler);
        TallenorSignals.RestaurantGameChangeStepSignal.AddListener(ChangeStepHandler);
        modelCamera = modelParent.GetComponentInChildren<Camera>();
    }
    protected override void OnUnRegister() {
        base.OnUnRegister();
        modelParent = null;
        foodParent = null;
        modelCamera = null;
        gameData.isJuiceCanDrag = true;
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onUIButtonByNameClick);
        TallenorSignals.RestaurantAddItemModeSignal.RemoveListener(AddItemModelHandler);
        TallenorSignals.RestaurantGameChangeStepSignal.RemoveListener(ChangeStepHandler);
    }

    private const int DEF_INDEX_COLOR = 5;//颜色在5
    /// <summary>
    /// Records the last applied cup colour index. ChangeStepHandler compares it with the default to
    /// decide whether to reset the colour.
    /// </summary>
    private int index_color = DEF_INDEX_COLOR;
    private void Start(){
        crt_step = EggStep.Cup;
        
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.JuiceDrag, true);
    }
    
    private void onUIButtonByNameClick(string btnName){
        if (btnName.Equals("RestaurantMiniGameClose")) {
            // Each stored part is replaced by a clone, or stays null. The shadow object yinying is
            // always cloned.
            gameData.restaurantJuiceCup = gameData.restaurantJuiceCup != null ? GameObject.Instantiate(gameData.restaurantJuiceCup) : null;
            gameData.restaurantJuiceStraw = gameData.restaurantJuiceStraw != null ? GameObject.Instantiate(gameData.restaurantJuiceStraw) : null;
            gameData.restaurantJuiceFruit = gameData.restaurantJuiceFruit != null ? GameObject.Instantiate(gameData.restaurantJuiceFruit) : null;
            gameData.restaurantJuiceYinying =  GameObject.Instantiate(yinying);
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.Juice);
        }
    }

    private void AddItemModelHandler(Vector3 pScreenPos) {
        if (gameData.curFeedDragModelItem != null) {
            // Moves the dropped model under foodParent and puts it and every child on foodParent's
            // layer.
            gameData.curFeedDragModelItem.transform.SetParent(foodParent.transform);
            Transform[] tfs = gameData.curFeedDragModelItem.GetComponentsInChildren<Transform>();
            for (int i = 0; i < tfs.Length; i++) {
                tfs[i].gameObject.layer = foodParent.layer;
            }
            gameData.curFeedDragModelItem.transform.localScale = Vector3.one;
            Ray ray = modelCamera.ScreenPointToRay(pScreenPos);
            Debug.DrawRay(ray.origin, ray.direction * 30, UnityEngine.Color.red);//画出射线，仅Scene视图可见，可视化射线检测
            RaycastHit hit;
            // Only a hit on an object named "Button_Model" places the part. Any other hit, or no
            // hit, falls through to the cleanup below.
            if (Physics.Raycast(ray, out hit)){
                if (hit.transform.name == "Button_Model") {
                    GameObject newChild =  gameData.curFeedDragModelItem;
                    // Stops any automatic animation so it does not override the placement.
                    if (newChild.GetComponent<Animation>() != null) {
                        newChild.GetComponent<Animation>().playAutomatically = false;
                        newChild.GetComponent<Animation>().Stop();
                    }
                    // The part is set upDis above its target and tweened down over 0.5 s. For a
                    // cup, the target y is 5, so it starts at 20 and drops to 5.
                    int upDis = 5;
                    if (crt_step == EggStep.Cup) {
                        newChild.transform.localRotation = Quaternion.Euler(new Vector3(-90,0,0));
                        newChild.transform.localPosition = new Vector3(-13,5,0);
                        newChild.transform.localScale = Vector3.one * 20;
                        upDis = 15;
                        // Destroys the part placed earlier for this step, so each slot holds at
                        // most one.
                        Destroy(gameData.restaurantJuiceCup);
                        gameData.restaurantJuiceCup = newChild;
                    } else if (crt_step == EggStep.Straw) {
                        newChild.transform.localRotation = Quaternion.Euler(new Vector3(-90,0,0));
                        newChild.transform.localPosition = new Vector3(-15,15,0);
                        newChild.transform.localScale = Vector3.one * 300;
                        upDis = 5;
                        Destroy(gameData.restaurantJuiceStraw);
                        gameData.restaurantJuiceStraw = newChild;
                    } else if (crt_step == EggStep.Fruits) {
                        newChild.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
                        newChild.transform.localPosition = new Vector3(-7,45,0);
                        newChild.transform.localScale = Vector3.one * 400;
                        upDis = 15;
                        Destroy(gameData.restaurantJuiceFruit);
                        gameData.restaurantJuiceFruit = newChild;
                        // The last character of the prefab's name, copied from PerfabsObj.name by
                        // the drag view, selects the cup colour. For example, a name ending in 3
                        // loads "Materials/juice_003".
                        int index  = int.Parse(newChild.transform.name.Substring(newChild.transform.name.Length - 1, 1));
                        ChangeCupMat(index);
                    }
                    Vector3 pos = newChild.transform.localPosition;
                    pos.y += upDis;
                    newChild.transform.localPosition = pos;
                    LeanTween.moveLocalY(newChild, pos.y - upDis, 0.5f).setEase(LeanTweenType.easeOutQuad);
                    // Cleared so the cleanup below does not destroy the part that was just placed.
                    gameData.curFeedDragModelItem = null;
                    if (crt_step >= max_step) {
                        FinishStep();
                    }
                }
            }
            // A failed drop destroys the model and clears isJuiceMoving. After a successful drop,
            // ChangeBtnVis clears that flag instead.
            if (gameData.curFeedDragModelItem != null) {
                Destroy(gameData.curFeedDragModelItem);
                gameData.curFeedDragModelItem = null;
                gameData.isJuiceMoving = false;
            }
        }
    }

    /// <summary>
    /// Applies a fresh copy of the loaded material to the first child's MeshRenderer of the stored
    /// cup, so a cup must already be placed.
    /// </summary>
    private void ChangeCupMat(int index) {
        index_color = index;
        Material mat = Instantiate(Resources.Load("Materials/juice_00"+index, typeof(Material))) as Material;
        MeshRenderer render = gameData.restaurantJuiceCup.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>();
        render.material = mat as Material;
    }

    /// <summary>
    /// Cup and Straw advance both step fields and swap the drag menu. Fruits stays at Fruits, so
    /// further fruit drops replace the fruit and dispatch OK again.
    /// </summary>
    private void FinishStep() {
        if (crt_step == EggStep.Cup) {
            crt_step = max_step = EggStep.Straw;
            StartCoroutine(changeDragMenu());
        } else if (crt_step == EggStep.Straw) {
            crt_step = max_step = EggStep.Fruits;
            StartCoroutine(changeDragMenu());
        } else if (crt_step == EggStep.Fruits) {
            TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
            ChangeBtnVis();
        }
    }

    /// <summary>
    /// Moves one step forward or back within Cup to Fruits. For example, going back from Straw to
    /// Cup destroys the straw and any fruit. Setting max_step to the new step hides button 1 in
    /// ChangeBtnVis.
    /// </summary>
    private void ChangeStepHandler(bool isNext) {
        if (isNext) {
            if (crt_step != EggStep.Fruits) {
                crt_step++;
            } 
        } else {
            if (crt_step != EggStep.Cup) {
                crt_step--;
            }
        }

        max_step = crt_step;
        if (crt_step < EggStep.Fruits) {
            if (gameData.restaurantJuiceFruit != null) {
                Destroy(gameData.restaurantJuiceFruit);
                gameData.restaurantJuiceFruit = null;
            }
        }
        if (crt_step < EggStep.Straw) {
            if (gameData.restaurantJuiceStraw != null) {
                Destroy(gameData.restaurantJuiceStraw);
                gameData.restaurantJuiceStraw = null;
            }
        }
        // A fruit colour is undone and the OK signal is hidden, because any step change removes or
        // invalidates the fruit.
        if (index_color != DEF_INDEX_COLOR) {
            ChangeCupMat(DEF_INDEX_COLOR);
            TallenorSignals.RestaurantGameHideOKSignal.Dispatch();
        }
        StartCoroutine(changeDragMenu());
    }

    /// <summary>
    /// Button 0 is hidden only at Cup. Button 1 is shown only while crt_step is behind max_step.
    /// </summary>
    private void ChangeBtnVis() {
        if (crt_step == EggStep.Cup) {
            TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.Dispatch(0,false);
        } else {
            TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.Dispatch(0,true);
        }
        if (crt_step == max_step) {
            TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.Dispatch(1,false);
        } else if (crt_step < max_step) {
            TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.Dispatch(1,true);
        }
        gameData.isJuiceMoving = false;
    }

    /// <summary>
    /// Dragging stays off for the whole 0.8 s swap. The buttons are re-evaluated only after the new
    /// items have appeared.
    /// </summary>
    private IEnumerator changeDragMenu(){
        gameData.isJuiceCanDrag = false;
        TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.Dispatch(0,false);
        TallenorSignals.RestaurantGameChangePrevNextBtnVisibleSignal.Dispatch(1,false);
        TallenorSignals.RestaurantGameHideDragItemSignal.Dispatch();
        yield return new WaitForSeconds(0.4f);
        TallenorSignals.RestaurantGameShowDragItemSignal.Dispatch((int)crt_step);
        yield return new WaitForSeconds(0.4f);
        gameData.isJuiceCanDrag = true;

        ChangeBtnVis();
    }
}
