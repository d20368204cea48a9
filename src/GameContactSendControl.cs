/*
 * Plays a three-stage send animation by growing three images' widths from zero, one after another.
 * Start collapses the widths. PlayAnim waits half a second, then chains the tweens through
 * completion callbacks, so each bar starts only when the one before it ends.
 */
using System.Collections;
using TabTale;
using UnityEngine;

public class GameContactSendControl : GameView
{
    /////////////////////////////////////////////
    //Attribute Zone
    [SerializeField]
    private RectTransform m_Img001;
    [SerializeField]
    private RectTransform m_Img002;
    [SerializeField]
    private RectTransform m_Img003;
    //Attribute Zone
    ////////////////////////////////////////////

    protected override void Start()
    {
        base.Start();

        m_Img001.SetSize(new Vector2(0, m_Img001.GetSize().y));
        m_Img002.SetSize(new Vector2(0, m_Img002.GetSize().y));
        m_Img003.SetSize(new Vector2(0, m_Img003.GetSize().y));
    }

    public IEnumerator PlayAnim()
    {
        yield return new WaitForSeconds(0.5f);
        // Widths grow to 68, 106 and 140 over one second each.
        LeanTween.value(m_Img001.gameObject, (val) =>
        {
            m_Img001.SetSize(new Vector2(val, m_Img001.GetSize().y));
        }, 0f, 68f, 1f).setOnComplete(() =>
        {
            LeanTween.value(m_Img002.gameObject, (val) =>
            {
                m_Img002.SetSize(new Vector2(val, m_Img002.GetSize().y));
            }, 0f, 106f, 1f).setOnComplete(() =>
            {
                LeanTween.value(m_Img003.gameObject, (val) =>
                {
                    m_Img003.SetSize(new Vector2(val, m_Img003.GetSize().y));
                }, 0f, 140f, 1f);
            });
        });

        // This fixed 3 s wait is what callers yield on; it doesn't track the tweens, but with the
        // earlier 0.5 s wait it ends about when the last bar finishes.
        yield return new WaitForSeconds(3f);
    }
}
