/*
 * Shows scene-loading progress with a fill bar that eases toward the value sent on
 * SceneLoadProgress. Once the bar is nearly full, it dispatches SceneLoadProgressFinish a single
 * time, while a snow image spins endlessly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using UnityEngine.UI;

public class GameLoadingManager : GameView
{
    [SerializeField]
    private Image m_ProcressBarImage;

    [SerializeField]
    private Image m_BigSnowImage;

    [SerializeField]
    private Image m_EffectSnowImage;

    private float mProcressBar;

    private bool mFinished;

    protected override void AddListeners()
    {
        base.AddListeners();

        m_ProcressBarImage.fillAmount = 1;

        TallenorSignals.SceneLoadProgress.AddListener(LoadProgress);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        TallenorSignals.SceneLoadProgress.RemoveListener(LoadProgress);
    }

    private void Start()
    {
        BigSnow();
    }


    private void LoadProgress(float tProcress)
    {
        // The first report resets the bar from its initial full fill to empty.
        if (mProcressBar == 0)
        {
            m_ProcressBarImage.fillAmount = 0;
        }
        mProcressBar = tProcress;
    }

    private void Update()
    {
        // Each frame the fill closes deltaTime * 5 of the gap; for example, fill 0.5 toward 1 with
        // deltaTime 0.02 becomes 0.55. Because the fill only approaches the target, finishing uses
        // a 0.01 margin, and mFinished keeps the dispatch to one.
        if (mProcressBar != 0 && m_ProcressBarImage.fillAmount <= mProcressBar && !mFinished)
        {
            m_ProcressBarImage.fillAmount = Mathf.Lerp(m_ProcressBarImage.fillAmount, mProcressBar, Time.deltaTime * 5);
            if (mProcressBar >= 1f && mProcressBar - m_ProcressBarImage.fillAmount < .01f)
            {
                mFinished = true;
                TallenorSignals.SceneLoadProgressFinish.Dispatch(true);
            }
        }
    }

    private void BigSnow()
    {
        LeanTween.rotateLocal(m_BigSnowImage.gameObject, new Vector3(0, 0, 180), 1f).setRepeat(int.MaxValue);
    }

    private IEnumerator  PlaySnowEffect()
    {
        while (true) {
            yield return StartCoroutine(EffectSnow());
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Starts the flake at x 80 with a random height and scale, then slides it to x -40 over one
    /// second.
    /// </summary>
    private IEnumerator EffectSnow() {
        float tTime = 1;
        LeanTween.cancel(m_EffectSnowImage.gameObject);
        RandonwEffectSnowState();
        LeanTween.moveLocalX(m_EffectSnowImage.gameObject, -40, tTime);
        yield return new WaitForSeconds(tTime);
    }
    private void RandonwEffectSnowState() {
        Vector3 tPos = Vector3.zero;
        tPos.x = 80;
        tPos.y = Random.Range(10f, 20f);

        Vector3 tScle = Vector3.one * Random.Range(.6f, 1.5f);

        m_EffectSnowImage.transform.localPosition = tPos;
        m_EffectSnowImage.transform.localScale = tScle;

        m_EffectSnowImage.SetNativeSize();
    }
}
