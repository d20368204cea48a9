/*
 * Plays the end-of-level star reward inside a popup and then closes that popup. On registration
 * the flying star takes the sprite of the scene's "statesIcon" object, the record model's star
 * count goes up by one (capped at its maximum), and the progress bar is drawn with the old count.
 * Start caches the icon's scale and the two cameras, then runs one coroutine. The coroutine drops
 * the star from the icon with a bounce, slides the bar in, and flies the star along a curve to
 * flyEndPos. When the star arrives the bar shows the new count, slides back out, OnAnimPlayOver is
 * invoked and the modal view is closed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ZenmeNia;
using TabTale;


public class GameFinishStarView : GameView
{
    /// <summary>
    /// The scene's "statesIcon" object, looked up by name in Start; the effect starts from its
    /// screen position.
    /// </summary>
    private GameObject starUI;
    private Camera uiCamera;
    private Camera popupUICamera;
    public GameObject flyStarUI;
    public GameObject flyEndPos;
    public GameObject progressBar;
    public Image starProgress;
    public Text startNum;
    public GameObject[] Lighteffects;
    /// <summary>
    /// The icon's local scale captured in Start and reapplied when the effect begins.
    /// </summary>
    private Vector3 recordScale;
    public Action OnAnimPlayOver;

    /// <summary>
    /// Star count before this reward; the bar shows it until the flying star lands.
    /// </summary>
    private int recordLastCoinNum;
    private Coroutine effectCoro;
    /// <summary>
    /// Whether the star was above local y 5 on the previous fall update, so the landing sound fires
    /// only when it crosses downward.
    /// </summary>
    private bool mStarIsUp;



    [Inject]
    public SoundManager soundManager { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public IModalityManager modalityManager { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public GameMainController mainController { get; set; }


    protected override void OnRegister()
    {
        base.OnRegister();

        Image flyStarImage = flyStarUI.GetComponent<Image>();
        flyStarImage.sprite = GameObject.Find("statesIcon").GetComponent<Image>().sprite;
        flyStarImage.SetNativeSize();
        // Starts high above the popup; the fall tween later brings local y down to 0.
        flyStarUI.transform.localPosition = new Vector3(0, 500, 0);

        //record state
        recordLastCoinNum = recordStateModel.currentStar;
        // Increment, then clamp: with currentStar 5 and maxStar 5 it becomes 6 and then 5 again,
        // so the bar reads 5/5 both before and after.
        recordStateModel.currentStar++;
        recordStateModel.currentStar = Mathf.Min(recordStateModel.currentStar, recordStateModel.maxStar);

        UpdateProgressbar(recordLastCoinNum);
    }

    private void UpdateProgressbar(int coinNum)
    {
        // The fill is a fraction of maxStar; for example 3 of 10 gives 0.3 and the text "3/10".
        starProgress.fillAmount = (float)coinNum / (float)recordStateModel.maxStar;
        startNum.text = string.Format("{0}/{1}", coinNum, recordStateModel.maxStar);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();

    }

    private void Start()
    {
        starUI = GameObject.Find("statesIcon");
        recordScale = starUI.transform.localScale;
        // The icon and this popup may be drawn by different cameras, so both are needed to map one
        // position into the other.
        uiCamera = starUI.GetComponentInParent<Camera>();
        popupUICamera = GetComponentInParent<Camera>();

        ShowStarEffect();
    }

    private void ShowStarEffect()
    {
        effectCoro = StartCoroutine(ProcessEffect());
    }


    private IEnumerator ProcessEffect()
    {
        starUI.transform.localScale = recordScale;

        // World to screen through the icon's camera, then screen to world through the popup's
        // camera, so the star appears exactly over the icon.
        Vector3 pStartPos = uiCamera.WorldToScreenPoint(starUI.transform.position);
        pStartPos = popupUICamera.ScreenToWorldPoint(pStartPos);

        flyStarUI.transform.position = pStartPos;
        // The shine particle is optional; without it neither the particles nor the fly sound play
        // here.
        Transform pShineParticleTrans = flyStarUI.transform.Find("Particle System - Star");
        ParticleSystem pShineParticle = pShineParticleTrans == null ? null : pShineParticleTrans.GetComponent<ParticleSystem>();
        if (pShineParticle != null)
        {
            pShineParticle.Play();
            soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main);
        }

        // This child is required, because its scale is set on the next line without a null check.
        Transform pLightTrans = flyStarUI.transform.Find("GiftLighting");
        pLightTrans.localScale = Vector3.zero;

        // Spin direction depends on the start x; the star turns 72 * 2 = 144 degrees during the 1
        // second fall.
        float pDir = flyStarUI.transform.localPosition.x > -100 ? 1 : -1;
        float pFallTime = 1;
        LeanTween.rotateAroundLocal(flyStarUI.GetComponent<RectTransform>(), Vector3.forward, 72 * 2 * pDir, pFallTime);
        // The bounce ease makes the star cross y 5 several times, and onStarFallUpdate plays a
        // sound on each downward crossing.
        LeanTween.moveLocalY(flyStarUI, 0, pFallTime).setEase(LeanTweenType.easeOutBounce).setOnUpdate(onStarFallUpdate);
        LeanTween.moveLocalX(flyStarUI, -30, pFallTime);
        LeanTween.scale(flyStarUI, Vector3.one * 1.5f, pFallTime * 0.66f);
        float pShowLightTime = 0.1f;
        yield return new WaitForSeconds(pShowLightTime);
		LeanTween.scale(pLightTrans.gameObject, Vector3.one, 0.3f);

        // Waits 1 - 0.1 - 0.2 = 0.7 s, so the bar starts sliding in at 0.8 s, 0.2 s before the
        // fall finishes.
        yield return new WaitForSeconds(pFallTime - pShowLightTime - 0.2f);

        LeanTween.moveLocalX(progressBar, 130, 0.3f).setEase(LeanTweenType.easeOutBack);

        // The 0.35 s wait outlasts the 0.3 s bar slide before the flight starts.
        yield return new WaitForSeconds(0.35f);
        float pFlyTime = 0.65f;
		LeanTween.scale(pLightTrans.gameObject, Vector3.zero, pFlyTime * 0.8f);
        LeanTween.rotateAroundLocal(flyStarUI.GetComponent<RectTransform>(), Vector3.forward, 72 * 2, pFlyTime);
        LeanTween.scale(flyStarUI, Vector3.one * 0.5f, pFlyTime);
        // The path begins at the parent's world position, not at the star's own offset position.
        Vector3 pFirstPos = flyStarUI.transform.parent.position;
        Vector3 pEndPos = flyEndPos.transform.position;


        List<Vector3> pPath = new List<Vector3>();
        pPath.Add(pFirstPos);
        // Control points for example (0,0) to (10,10): (3.3,-4) and (6.6,-3), so the star dips
        // below its start before rising to the end.
        float pX = pFirstPos.x + (pEndPos.x - pFirstPos.x) * 0.33f;
        float pY = pFirstPos.y - (pEndPos.y - pFirstPos.y) * 0.4f;
        Vector3 pTempPos = new Vector3(pX, pY, pFirstPos.z);
        pPath.Add(pTempPos);
        pX = pFirstPos.x + (pEndPos.x - pFirstPos.x) * 0.66f;
        pY = pFirstPos.y - (pEndPos.y - pFirstPos.y) * 0.3f;
        pTempPos = new Vector3(pX, pY, pFirstPos.z);
        pPath.Add(pTempPos);
        pPath.Add(pEndPos);

        LeanTween.move(flyStarUI, pPath.ToArray(), pFlyTime);

        yield return new WaitForSeconds(pFlyTime);
        flyStarUI.SetActive(false);
        // The bar must contain a ParticleSystem, because it is played without a null check.
        ParticleSystem pParticle = progressBar.GetComponentInChildren<ParticleSystem>();
        pParticle.Play();
        // The bar now jumps to the clamped new count.
        UpdateProgressbar(recordStateModel.currentStar);

        soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main);

        yield return new WaitForSeconds(0.3f);
        LeanTween.moveLocalX(progressBar, -110, 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.3f);
        if (OnAnimPlayOver != null)
        {
            OnAnimPlayOver();
        }

        // Needs an AppModalView on this same object; closing it ends the popup.
        GetComponent<AppModalView>().Close();
    }



    private void onStarClicked()
    {
        // Removes the star's Button, if present, so it no longer takes clicks.
        Button button = flyStarUI.GetComponent<Button>();
        if (button != null)
        {
            Destroy(button);
        }
    }

    private void onStarFallUpdate(float pValue)
    {
        // For example, y 12 then 3 plays the sound once, while 3 then 1 plays nothing.
        bool tWasUp = mStarIsUp;
        mStarIsUp = flyStarUI.transform.localPosition.y > 5;
        if (mStarIsUp || !tWasUp)
        {
            return;
        }
        soundManager.PlaySound(CustomSoundMapping.Map.GoldDown, SoundLayer.Main);
    }

    private void onIconFallUpdate(float pValue)
    {
        // Plays the landing sound on every call, with no crossing check.
        soundManager.PlaySound(CustomSoundMapping.Map.GoldDown, SoundLayer.Main);
    }

}
