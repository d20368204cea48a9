/*
 * One segment of a segmented heart bar; its sibling index picks the 10-point band it covers, so
 * index 0 covers 0–10, index 1 covers 10–20 and so on. Init sets the fill from a heart value
 * without animation. UpdateHeartItem tweens the fill up to the new value, at a per-point time
 * supplied by GameContactRoleHeartCtrl.
 */
using TabTale;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class GameContactRoleHeartItemCtrl : GameView
{
    /////////////////////////////////////
    //Zone Attribute
    [SerializeField]
    private Image m_Item;
    /////////////////////////////////////
    //Zone Attribute
    /////////////////////////////////////

    private float mMin;
    private float mMax;
    /// <summary>
    /// Heart points per segment; it is also the divisor that turns a value into a fill amount.
    /// </summary>
    private float mItemSpacing = 10;
    private float mSpeed = 1f;

    /////////////////////////////////////
    /////////////Zone Setter
    /////////////////////////////////////
    [Inject]
    public SoundManager soundManager { get; set; }

    /////////////////////////////////////
    /////////////Zone init and proporty
    /////////////////////////////////////

    public void Init(float pHeart)
    {
        m_Item.fillAmount = 0;

        // The band is recomputed from the current sibling order on each Init, so reordering the
        // children changes which band an item shows.
        mMin = transform.GetSiblingIndex() * mItemSpacing;
        mMax = (transform.GetSiblingIndex() + 1) * mItemSpacing;

        // At or below the band's start, the fill image is hidden. The partial branch below doesn't
        // change whether the image is shown.
        if (pHeart <= mMin)
        {
            m_Item.gameObject.SetActive(false);
        }
        else if (pHeart >= mMax)
        {
            m_Item.gameObject.SetActive(true);
            m_Item.fillAmount = 1f;
        }
        else
        {
            // Partial fill is the remainder within the band: for example, 34 in band 30–40 gives
            // 4/10 = 0.4.
            float tAmount = (float)(pHeart % mItemSpacing) / mItemSpacing;
            m_Item.fillAmount = tAmount;
        }
    }

    /////////////////////////////
    ////////////Zone Method
    ////////////////////////////

    public IEnumerator UpdateHeartItem(float pHeart, float pPreTime)
    {
        float tCurfillAmount = m_Item.fillAmount;
        float tTargetfillAmount = 1f;
        if (pHeart <= mMin)
        {
            yield break;
        }
        else if (pHeart >= mMax)
        {
            tTargetfillAmount = 1f;
        }
        else
        {
            tTargetfillAmount = (float)(pHeart % mItemSpacing) / mItemSpacing;
        }

        if (tCurfillAmount == tTargetfillAmount)
        {
            yield break;
        }

        // Duration is fill change × points per item × seconds per point; for example, fill 0.4 to
        // 1 with pPreTime 0.05 gives 0.6 × 10 × 0.05 = 0.3 s. A decrease gives a non-positive
        // time, and the method exits.
        float tTime = (tTargetfillAmount - tCurfillAmount) * mItemSpacing * pPreTime;

        if (tTime <= 0)
            yield break;

        // Pulses the item, shows its image and plays the heart sound before the fill tween; the
        // coroutine then waits out the tween's length.
        LeanTween.scale(gameObject, Vector3.one * 1.5f, 0.15f).setLoopPingPong().setRepeat(2);
        m_Item.gameObject.SetActive(true);
        soundManager.PlaySound(CustomSoundMapping.Map.contactHeart, SoundLayer.Main, false);

        LeanTween.value(tCurfillAmount, tTargetfillAmount, tTime).setOnUpdate((pAmount) =>
        {
            m_Item.fillAmount = pAmount;
        });
        yield return new WaitForSeconds(tTime);
    }
}
