/*
 * Shows an animated hand hint that moves from an item in a grid to a spot on the face for a makeup
 * category. A ShowOrDestroy signal clears any current hint and pending coroutine. Unless the
 * request is a destroy, it then waits one second, picks the grid child nearest a reference height
 * as the start and a target by category and camera depth, and spawns the prefab under TipPar.
 * Selecting a UI category clears the hint.
 */
using System;
using System.Collections;
using TabTale;
using UnityEngine;

public class GestureManager : GameView
{
    /// <summary>
    /// Set by getEndPos; keeps its previous value when the category matches no case.
    /// </summary>
    private Transform pos;
    public Transform pos1;
    public Transform pos2;
    public Transform pos3;
    public Transform pos4;

    /// <summary>
    /// Index 0 is for eye categories, 1 for lip categories, and 2 or 3 for cheek and painting.
    /// </summary>
    public Transform[] transArray;

    public Transform TipPar;

    public GameObject gestureParent;
    public GameObject itemGride;

    private GameObject GesObj;

    /// <summary>
    /// Kept so a later request or a category selection can cancel a hint that has not been spawned
    /// yet.
    /// </summary>
    private Coroutine mCoroutine;

    private Transform theStartTran;

    public Camera MainCamera;

    [Inject]
    public GameData gameData { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.ShowOrDestroy.AddListener(CreateGesture);
        CocoSignals.UICategoryButtonSelectSignal.AddListener(destroyYou);
    }

    protected override void OnUnRegister()
    {
        gameData.ShowOrDestroy.RemoveListener(CreateGesture);
        CocoSignals.UICategoryButtonSelectSignal.RemoveListener(destroyYou);
    }

    /// <summary>
    /// The category data is not read, so CreateGesture can pass null.
    /// </summary>
    public void destroyYou(CocoUICategoryData pTargetData)
    {
        if(GesObj != null)
        {
            Destroy(GesObj);
            GesObj = null;
        }

        if(mCoroutine != null)
        {
            StopCoroutine(mCoroutine);
            mCoroutine = null;
        }
    }

    public void CreateGesture(AssetCategoryType tempType,bool test,bool destroy)
    {
        // Clearing first keeps repeated requests from stacking two hints or two pending
        // coroutines.
        destroyYou(null);

        if (destroy)
            return;
        
        mCoroutine = StartCoroutine(wait(tempType, test,destroy));
    }

    IEnumerator wait(AssetCategoryType tempType, bool test , bool destroy)
    {
        yield return new WaitForSeconds(1);
        // The start item must be known before getEndPos, because its cheek and painting branch
        // reads theStartTran's name.
        theStartTran = GetStartPos();
        getEndPos(tempType);
        if (gestureParent.transform.childCount != 0)
        {
            // Destroy takes effect after the frame, so childCount stays fixed during the loop and
            // each index remains valid.
            for (int i = 0; i < gestureParent.transform.childCount; i++)
            {
                Destroy(gestureParent.transform.GetChild(i).gameObject);
            }
        }

        GesObj = Instantiate(Resources.Load("UIPrefabs/AniGesture", typeof(GameObject))) as GameObject;
        GesObj.transform.SetParent(TipPar);
        GesObj.transform.localPosition = Vector3.zero;
        GesObj.transform.localScale = Vector3.one*0.7f;
        GesObj.transform.GetComponent<FeedTipHandView>().ShowAniGesture(theStartTran.position, pos.position , test);
    }

    Transform GetStartPos()
    {
        // This reference point is 290 units up from the grid parent's local origin, in world
        // space.
        Vector3 tempTargetPos = itemGride.transform.parent.transform.TransformPoint(Vector3.up * 290);

        float tempMinDistance = float.MaxValue;
        int tempMinChildIndex = 0;

        for (int i = 0; i < itemGride.transform.childCount; i++)
        {
            // Only vertical distance counts: children 40 above and 15 below the point score 40 and
            // 15, so the second wins.
            float tempOffectValue = Mathf.Abs((itemGride.transform.GetChild(i).position - tempTargetPos).y);

            // Strict less-than means a tie keeps the lower index.
            if (tempOffectValue < tempMinDistance)
            {
                tempMinDistance = tempOffectValue;
                tempMinChildIndex = i;
            }
        }

        return itemGride.transform.GetChild(tempMinChildIndex);
    }

    void getEndPos(AssetCategoryType tempType)
    {
        // A camera z above 0.55 selects the four single targets; otherwise the array is used.
        if (MainCamera.transform.position.z > 0.55f)
        {
            switch (tempType)
            {
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    pos = pos1;
                    break;
                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                    pos = pos2;
                    break;
                case AssetCategoryType.Makeup_Cheek:
                    pos = pos3;
                    break;
                case AssetCategoryType.Makeup_Painting:
                    pos = pos4;
                    break;
            }
        }
        else
        {
            switch (tempType)
            {
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    pos = transArray[0];
                    break;
                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                    pos = transArray[1];
                    break;
                case AssetCategoryType.Makeup_Cheek:
                case AssetCategoryType.Makeup_Painting:
                    // Start items named painting_001 to painting_004 aim at index 3, and all
                    // others at index 2.
                    if (theStartTran.name.Contains("painting_001") || theStartTran.name.Contains("painting_002") || theStartTran.name.Contains("painting_003") || theStartTran.name.Contains("painting_004"))
                    {
                        pos = transArray[3];
                    }
                    else
                    {
                        pos = transArray[2];
                    }
                    break;
            }
        }
    }
}
