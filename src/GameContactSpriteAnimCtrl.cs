/*
 * Plays a confirmation sequence. A mask turns on and a sprite sequence runs frame by frame with a
 * sound; then the image goes transparent and a check mark fills in before everything hides again.
 * InitImage puts the green, white and check images back in their hidden starting state. It runs in
 * Start and at the top of every PlayAnim, so the sequence can be replayed.
 */
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class GameContactSpriteAnimCtrl : GameView
{
    /////////////////////////////////////
    //Zone Attribute
    [SerializeField]
    private Sprite[] m_AnimSprite;
    [SerializeField]
    private Image m_AnimImage;
    [SerializeField]
    private Image m_MaskImage;
    [SerializeField]
    private Image m_GreenImage;
    [SerializeField]
    private Image m_WhiteImage;
    [SerializeField]
    private Image m_VImage;
    [SerializeField]
    private GameObject m_Root;

    [SerializeField]
    private float m_PreSpirteTime = 0.25f;
    //Zone Attribute
    /////////////////////////////////////

    /////////////////////////////////////
    ///////////Zone Setter
    /////////////////////////////////////
    [Inject]
    public SoundManager soundManager { get; set; }

    //Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        InitImage();

        // The mask is shown only while PlayAnim runs.
        m_MaskImage.enabled = false;

        // The first frame is shown up front when frames are assigned; an empty array leaves the
        // image's current sprite.
        if (m_AnimSprite.Length > 0)
        {
            m_AnimImage.sprite = m_AnimSprite[0];
        }
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlayAnim()
    {
        InitImage();

        m_MaskImage.enabled = true;
        yield return new WaitForSeconds(0.5f);

        //播放序列帧图片
        int tCount = m_AnimSprite.Length;
        int tTimes = 0;
        CCTool.SetImageOpacity(m_AnimImage, 1f);
        m_Root.SetActive(true);
        soundManager.PlaySound(CustomSoundMapping.Map.contactCar, SoundLayer.Main, false);

        // Each frame is shown for m_PreSpirteTime; for example, 8 frames at the default 0.25 s
        // take 2 s.
        while (tTimes < tCount)
        {
            m_AnimImage.sprite = m_AnimSprite[tTimes];
            tTimes++;
            yield return new WaitForSeconds(m_PreSpirteTime);
        }

        CCTool.SetImageOpacity(m_AnimImage, 0f);
        //绿圈扩张
        m_GreenImage.enabled = true;

        float tTime = 0.4f;

        //勾勾出现
        m_VImage.enabled = true;

        // The check mark fills over 0.5 s, and the 0.85 s wait below leaves it on screen briefly
        // before the root hides.
        LeanTween.value(m_VImage.gameObject, (tPro) =>
        {
            m_VImage.fillAmount = tPro;
        }, 0f, 1f, 0.5f);

        yield return new WaitForSeconds(0.85f);

        // The root and the mask hide, but the anim image stays fully transparent until the next
        // PlayAnim sets its opacity back to 1.
        m_Root.SetActive(false);

        m_MaskImage.enabled = false;
    }

    private void InitImage()
    {
        m_GreenImage.enabled = false;
        m_GreenImage.fillAmount = 1f;
        m_WhiteImage.enabled = false;
        m_WhiteImage.fillAmount = 0f;
        m_WhiteImage.transform.localScale = Vector3.one * 0.8f;
        m_VImage.enabled = false;
        m_VImage.fillAmount = 0f;
    }
}
