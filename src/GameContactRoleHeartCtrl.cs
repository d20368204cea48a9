/*
 * Drives a role's heart meter on a 0–100 scale. Init sets the fill bar and the "n/100" label
 * directly. UpdateHeart first spawns a burst of heart effects that fly to an end point, then
 * pulses the heart icon and tweens the bar and label from the stored value to the new one.
 * mCurHeart holds the last shown value and is where later tweens start, so Init must run before
 * UpdateHeart. ProcressUp instead fills the child GameContactRoleHeartItemCtrl pieces one after
 * another.
 */
using TabTale;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameContactRoleHeartCtrl : GameView
{
    [SerializeField]
    private Transform m_EffectStartTrans;
    [SerializeField]
    private Transform m_EffectMiddleTrans;
    [SerializeField]
    private Transform m_EffectEndTrans;
    [SerializeField]
    private GameObject m_HeartEffectGameObject;
    [SerializeField]
    private GameObject m_HeartIconGameObject;
    [SerializeField]
    private Image m_HeartProcressImage;
    [SerializeField]
    private Text m_HeartProcressText;

    /////////////////////////////////////
    //////////////Zone Setter
    /////////////////////////////////////
    [Inject]
    public SoundManager soundManager { get; set; }

    //////////////////////////////////////
    //////Zone init and proporty
    //////////////////////////////////////

    private GameContactRoleHeartItemCtrl[] mHeartItemCtrls;
    /// <summary>
    /// Last heart value shown; ProcressUpNew tweens from it and overwrites it before the tween
    /// starts.
    /// </summary>
    private float mCurHeart;
    public void Init(float pHeart)
    {
        // Child items are gathered once, inactive ones included, and cached for ProcressUp.
        if (mHeartItemCtrls == null)
        {
            mHeartItemCtrls = transform.GetComponentsInChildren<GameContactRoleHeartItemCtrl>(true);
        }

        // The value is a 0–100 score: for example, 45 gives fillAmount 0.45 and the text "45/100".
        m_HeartProcressImage.fillAmount = pHeart / 100;

        m_HeartProcressText.text = string.Format("{0}/{1}", pHeart, 100);

        mCurHeart = pHeart;
    }

    /////////////////////////////////////
    ////////////Zone Method
    /////////////////////////////////////
    public IEnumerator UpdateHeart(float pHeart)
    {
        yield return ShowEffect();

        // The pulse is not awaited, so the icon grows to 1.5x and back twice while the bar tween
        // below runs.
        LeanTween.scale(m_HeartIconGameObject, Vector3.one * 1.5f, 0.2f).setLoopPingPong().setRepeat(2);

        yield return ProcressUpNew(pHeart);
    }

    private IEnumerator ProcressUpNew(float pHeart)
    {
        // Nothing is tweened when the value is unchanged, so UpdateHeart ends right after the
        // effects.
        if (pHeart == mCurHeart)
            yield break;

        float tStart = mCurHeart;
        float tTarget = pHeart;
        // mCurHeart is updated before tweening, so a following call starts from the new target
        // even while this tween is still running.
        mCurHeart = pHeart;
        // The tween is bound to the heart icon object. The label rounds the tweened value: for
        // example, 37.6 shows "38/100".
        LeanTween.value(m_HeartIconGameObject, tStart, tTarget, 1f).setOnUpdate((val) =>
        {
            m_HeartProcressImage.fillAmount = val / 100f;
            m_HeartProcressText.text = string.Format("{0}/{1}", Mathf.RoundToInt(val), 100);
        });

        // Waits out the tween's 1 s length, so callers resume after the bar has settled.
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator ProcressUp(float pHeart)
    {
        // Only increases are animated. tPre is seconds per heart point: for example, going from 30
        // to 50 gives tDis 20 and tPre 0.05.
        float tDis = pHeart - mCurHeart;
        if (tDis <= 0)
            yield break;

        mCurHeart = pHeart;
        float tAllTime = 1f;
        float tPre = tAllTime / tDis;
        int tCount = mHeartItemCtrls.Length;
        for (int tTimes = 0; tTimes < tCount; tTimes++)
        {
            // Items run one after another and each receives the new total. Items whose band sits
            // above the value or that are already at target return at once.
            yield return StartCoroutine(mHeartItemCtrls[tTimes].UpdateHeartItem(pHeart, tPre));

            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator ShowEffect()
    {
        // The integer Random.Range excludes its upper bound, so 5 to 9 effects spawn, 0.1 s apart.
        int tEffectNumber = Random.Range(5, 10);
        List<GameObject> tEffectGameObject = new List<GameObject>();

        while (tEffectNumber > 0)
        {
            tEffectNumber--;

            tEffectGameObject.Add(CreateEffectGameObject());

            yield return new WaitForSeconds(0.1f);
        }

        // The effects hold for a second after the last spawn. Each then flies to the end point
        // while shrinking and is destroyed when its shrink completes.
        yield return new WaitForSeconds(1f);

        tEffectGameObject.ForEach(effect =>
        {
            var tTime = Random.Range(0.4f, 0.7f);
            LeanTween.moveLocal(effect, m_EffectEndTrans.localPosition, tTime).setEase(LeanTweenType.easeInQuad);
            LeanTween.scale(effect, Vector3.zero, tTime).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                Destroy(effect);
            });
        });

        // Returns after 0.5 s, while the slower effects (up to 0.7 s) may still be flying.
        yield return new WaitForSeconds(0.5f);
    }

    private GameObject CreateEffectGameObject()
    {
        // The effect is parented to the start transform's parent, so its local position shares
        // that space.
        GameObject tEffect = CCLoad.LoadGameObject(m_HeartEffectGameObject, m_EffectStartTrans.parent, Vector3.zero);
        tEffect.transform.localScale = Vector3.zero;
        // The offset lies within radius 50; each axis is floored, doubled, then shifted by (150,
        // 250). For example, (12.7, -30.2) becomes (24, -62) and then (174, 188).
        Vector2 tOffset = UnityEngine.Random.insideUnitCircle * 50f;
        tOffset.x = Mathf.FloorToInt(tOffset.x) * 2;
        tOffset.y = Mathf.FloorToInt(tOffset.y) * 2;
        tOffset.x += 150f;
        tOffset.y += 250f;
        tEffect.transform.localPosition = tOffset;

        soundManager.PlaySound(CustomSoundMapping.Map.contactHeart, SoundLayer.Main, false);

        // Each effect grows from zero to a random 1.7–2x scale with an overshooting ease.
        LeanTween.scale(tEffect, Vector3.one * Random.Range(1.7f, 2f), 0.5f).setEase(LeanTweenType.easeOutBack);

        return tEffect;
    }
}
