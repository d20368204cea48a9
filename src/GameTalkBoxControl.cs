/*
 * Talk bubble that follows a role card. Show restarts a coroutine that first hides any open
 * bubble, sets the text and reveals the root. The bubble then copies the card's position every
 * frame until it hides again after three seconds or on a click. Hide starts at most one hide
 * coroutine, tracked in mHide, which slides the root back to its local origin and deactivates it;
 * Show waits for mHide to clear before showing.
 */
using System;
using System.Collections;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameTalkBoxControl : CocoUIButtonView
{
    /////////////////////////////////
    //Zone Attribute
    [SerializeField]
    private GameObject m_Root;
    [SerializeField]
    private Text m_TalkText;
    /////////////////////////////////
    /////////////////////////////////
    //Zone Reference
    private Transform mFollowTrans;
    private bool mCanFollow;
    public bool getRootActive { get { return m_Root.activeSelf; } }

    private Coroutine mShow;
    private Coroutine mHide;

    protected override void OnClick()
    {
        base.OnClick();

        Hide();
    }

    public void Show(GameContactRoleItem pRoleButton, string tText)
    {
        if (mShow != null)
        { 
            // Only the latest Show runs; stopping an older one also cancels its pending auto-hide.
            StopCoroutine(mShow);
            mShow = null;
        }

        mShow = StartCoroutine(ShowRoleTalkBox(pRoleButton, tText));
    }

    public void Hide()
    {
        // While a hide is running, further calls do nothing.
        if (mHide == null)
        {
            mHide = StartCoroutine(HideRoleTalkBox());
        }
    }
    public bool isHiding { get; set; }

    private IEnumerator ShowRoleTalkBox(GameContactRoleItem pRoleButton, string tText)
    {
        Hide();

        yield return new WaitUntil(() => mHide == null);

        m_TalkText.text = tText;

        LeanTween.moveLocal(m_Root, Vector3.one, 0.3f);

        yield return new WaitForEndOfFrame();

        m_Root.SetActive(true);

        mFollowTrans = pRoleButton.transform;
        mCanFollow = true;

        yield return new WaitForSeconds(3f);

        Hide();
    }

    private IEnumerator HideRoleTalkBox()
    {
        if (!m_Root.activeSelf)
            yield break;

        LeanTween.cancel(m_Root);

        // Slide time scales with the root's local x; for example, x = 3 takes 0.3 s. Following
        // stops only when the slide completes.
        float tDis = m_Root.transform.localPosition.x;

        LeanTween.moveLocal(m_Root, Vector3.zero, tDis * 0.1f).onComplete = () =>
        {
            mCanFollow = false;
            m_Root.SetActive(false);
        };

        // Waits for the completion callback to deactivate the root before marking the hide as
        // done.
        yield return new WaitUntil(() => { return !m_Root.activeSelf; });

        mHide = null;
    }

    private void Update()
    {
        // Follows in world space, so the bubble stays on the card even if layouts move it.
        if (mCanFollow)
            transform.position = mFollowTrans.transform.position;
    }
}
