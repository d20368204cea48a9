/*
 * Drives the PlayDance step UI. On each step change it slides the pause button, starts or ends the
 * Competition_Show analytics exactly once per entry and exit, and tears down the item panel when
 * leaving the step. ProcessShowUIEvent slides the panel in and, 0.2 s later, dispatches the
 * default category. That dispatch returns through ProcessCategorySelectEvent, which loads the
 * category's prefab from Resources and puts it under this transform. The first load after the
 * guide is finished also shows a one-time hand tip.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class PlayDanceManagerView : GameView
{
    [Inject]
    public GameData gameData { set; get; }

    [Inject]
    public GameRecordStateModel recordStateModel { set; get; }

    [Inject]
    public GamePluginManager pluginManager { set; get; }

    public GameObject targetUIParent;

    GameObject targetItemsParent;

    public GameObject pauseButtonObj;

    public GameObject secondTipObj;
    public GameObject handParent;

    string curName = string.Empty;
    bool isSelfStep = false;

    public Vector3 showPos = Vector3.zero;

    public Vector3 hidePos = Vector3.right * 400;
    public float itemsShowPosX = -200;

    /// <summary>
    /// Pairs the start and end analytics calls so that an end is sent only after a start, and
    /// repeated PlayDance events do not restart the analytics.
    /// </summary>
    bool isProcessingFlurry;

    Coroutine tipCoroutine;

    protected override void OnRegister()
    {
        base.OnRegister();

        if (targetUIParent == null)
            targetUIParent = gameObject;
        secondTipObj.SetActive(false);
        CocoSignals.processDanceStepSignal.AddListener(ProcessDanceStepEvent);
        gameData.curDanceCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
        gameData.showEffectUISingal.AddListener(ProcessShowUIEvent);
        targetUIParent.transform.localPosition = hidePos;
        // The initial None step parks the pause button at x = -90 and clears the item panel before
        // any category is chosen.
        ProcessDanceStepEvent(DanceStep.None);
    }

    protected override void OnUnRegister()
    {
        CocoSignals.processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
        gameData.curDanceCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
        gameData.showEffectUISingal.RemoveListener(ProcessShowUIEvent);
        base.OnUnRegister();
    }

    void ProcessDanceStepEvent(DanceStep pStep)
    {
        isSelfStep = pStep == DanceStep.PlayDance;
        // The pause button moves to x = 75 inside PlayDance and to x = -90 otherwise, over 0.2 s.
        float targetX = isSelfStep ? 75 : -90;
        LeanTween.moveLocalX(pauseButtonObj, targetX, 0.2f);
        if (isSelfStep)
        {
            if (!isProcessingFlurry)
            {
                pluginManager.ShowSceneStartDurationFlurry("Competition_Show", false);
                GamePluginManager.Instance.SceneEntryRecord("Competition_Show", false);
                GamePluginManager.Instance.StartSceneEntryFlurry(gameData.ClickEnteySceneType, false, "Competition_Show");
                isProcessingFlurry = true;
            }
        } else
        {
            if (isProcessingFlurry)
            {
                pluginManager.ShowSceneEndDurationFlurry("Competition_Show", false);
                isProcessingFlurry = false;
            }
            // Clearing curName lets the same category load again the next time the step is
            // entered.
            curName = string.Empty;
            CreateItemsPrefab(string.Empty);
        }
    }

    void ProcessShowUIEvent()
    {
        LeanTween.moveLocal(targetUIParent, showPos, 0.2f);
        StartCoroutine(StartProcessForFisrtTime());

    }

    IEnumerator StartProcessForFisrtTime()
    {
        // The wait matches the 0.2 s panel slide, so items load after the panel is in place.
        yield return new WaitForSeconds(0.2f);
        gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance, "UIPrefabs/Show_Effect_Trails");
    }

    void ProcessCategorySelectEvent(DanceStep pStep, string pName)
    {
        if (pStep != DanceStep.PlayDance ||
            string.IsNullOrEmpty(pName) ||
            curName == pName)
            return;
        curName = pName;
        CreateItemsPrefab(pName);
    }

    void CreateItemsPrefab(string pName)
    {
        if (targetItemsParent != null)
        {
            // Tweens are cancelled before Destroy so none keeps running on the old panel.
            LeanTween.cancel(targetItemsParent);
            Destroy(targetItemsParent);
        }
        GameObject tPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
        if (tPrefab == null)
            return;
        targetItemsParent = Instantiate(tPrefab);
        if (targetItemsParent == null)
        {
            Debug.LogError("Prefab is not exit ! path : " + pName);
            return;
        }
        targetItemsParent.transform.SetParent(transform);
        // Putting the panel first among its siblings makes it render behind the other children of
        // this transform.
        targetItemsParent.transform.SetAsFirstSibling();
        // The panel starts at x = 80 and slides to itemsShowPosX (-200 by default) in 0.2 s.
        targetItemsParent.transform.localPosition = Vector3.right * 80;
        targetItemsParent.transform.localScale = Vector3.one;
        LeanTween.moveLocalX(targetItemsParent, itemsShowPosX, 0.2f);
        if (GameMainController.Instance.isGuideOver && !recordStateModel.showSceneDanceEffectTipShowed)
        {
            tipCoroutine = StartCoroutine(StartShowTipEffect());
            // The flag is set at once, so later category switches never show the tip again.
            recordStateModel.showSceneDanceEffectTipShowed = true;
        }
    }

    IEnumerator StartShowTipEffect()
    {
        yield return new WaitForSeconds(0.3f);
        secondTipObj.SetActive(true);
        if (targetItemsParent != null)
            handParent.transform.position = targetItemsParent.transform.GetChild(0).GetChild(0).position;
        handParent.SetActive(true);
        gameData.IsTeachStep = true;
        // The tip stays up for at most 2.9 s, or less if IsTeachStep is cleared elsewhere first.
        float pTime = Time.time + 2.9f;
        while (gameData.IsTeachStep && pTime > Time.time)
        {
            yield return new WaitForEndOfFrame();
        }
        gameData.IsTeachStep = false;
        secondTipObj.SetActive(false);
        handParent.SetActive(false);
    }
}
