/*
 * Places a tap target at the position in its button data. When the target is pressed, it scores
 * the tap by how far the ring has shrunk and plays effects that travel to the score position.
 * Results are reported through TallenorSignals. Whichever comes first, the tap (ButtonDown) or the
 * ring's end event (onButtonShowEnd), settles the target, and the shared isButtonClicked flag
 * makes the other return at once. A target set as not clickable ignores taps and is destroyed as
 * soon as its ring ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// The single tap target: one shrinking ring, scored like each button of DanceSceneDoubleButton.
public class DanceSceneButton : TabTale.GameView
{
    private bool isButtonClicked;
    private bool mIsCanClick;
    private int mOnceScore = 0;
    public GameObject mScorePerfect;
    public GameObject mScoreGood;
    public GameObject mScoreCool;
    public GameObject mScoreMiss;

    public ParticleSystem mTralling;
    public ParticleSystem mBoom;

    private Vector3 mScoreWorldPos;

    public GameObject mButtonObj;

    public Sprite mNotCanClickSpr;

    [SerializeField]
    private GameObject mDanceButton;

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    Animation CircleAnim;

    protected override void Start()
    {
        base.Start();
        EventTriggerListener.Get(mButtonObj).onDown = ButtonDown;
    }

    public void SetButtonPosition(TallenorDanceOneButtonClickData pButtonData, bool canClick, Vector3 pScoreWorldPos)
    {
        mDanceButton.transform.localPosition = new Vector3(pButtonData.ButtonPosX, pButtonData.ButtonPosY, mDanceButton.transform.localPosition.z);
        mScoreWorldPos = pScoreWorldPos;
        mIsCanClick = canClick;
        if (!mIsCanClick)
        {
            // Clicking is only ever turned off here, never back on, and the disabled sprite shows
            // the target cannot be tapped.
            mButtonObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            mButtonObj.GetComponent<Image>().sprite = mNotCanClickSpr;
        }
    }

    public void SetAnimSpeed(float speed)
    {
        CircleAnim = gameObject.GetComponent<Animation>();
        // The speed scales the ring clip, so a higher value brings the end event, and the miss,
        // sooner.
        CircleAnim["Dance_ButtonEffect"].speed = speed;
    }

    /// <summary>
    /// Animation event at the end of the ring: a target left untapped is a miss
    /// </summary>
    private void onButtonShowEnd()
    {
        if (isButtonClicked)
        {
            return;
        }
        isButtonClicked = true;
        // A score of 0 is sent even for a non-clickable target, but only a clickable one shows
        // Miss and raises the miss signal.
        TallenorSignals.GymShowSendScoreSignal.Dispatch(0);
        if (mIsCanClick)
        {
            mButtonObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            ShowMark(mScoreMiss);
            TallenorSignals.GymMissSignal.Dispatch();
        }
        // A clickable target stays 1 s so its Miss mark can play.
        Destroy(gameObject, mIsCanClick ? 1f : 0f);
    }

    private void ButtonDown(GameObject pObj)
    {
        if (!mIsCanClick || isButtonClicked)
        {
            return;
        }
        isButtonClicked = true;
        mButtonObj.GetComponent<CanvasGroup>().blocksRaycasts = false;
        soundManager.PlaySound(CustomSoundMapping.Map.GymButtonClick, TabTale.SoundLayer.Main);
        float tScale = mDanceButton.transform.Find("Image - Button - BG").localScale.x;
        // The background's scale picks the score: 0.5 gives 50, 0.8 or 0.25 give 45, and 1.2 or
        // 0.1 give 40.
        mOnceScore = tScale >= 1f ? 40 : tScale >= 0.7f ? 45 : tScale >= 0.3f ? 50 : tScale >= 0.2f ? 45 : 40;
        StartCoroutine(showClickEffects(mOnceScore));
        // The tap is reported at once with its score and position; the score signal only follows
        // once the effects arrive.
        TallenorSignals.GymClickButtonSignal.Dispatch(mOnceScore, pObj.transform.position);
    }

    private IEnumerator showClickEffects(int pScore)
    {
        // A score of 50 shows Perfect, 45 shows Cool, and any other score shows Good.
        ShowMark(pScore == 50 ? mScorePerfect : pScore == 45 ? mScoreCool : mScoreGood);
        if (pScore == 50)
        {
            TallenorSignals.GymClickPerfectSignal.Dispatch();
        }
        foreach (ParticleSystem tParticle in mDanceButton.GetComponentsInChildren<ParticleSystem>())
        {
            // The trail and the boom are left out here, because the trail starts on its own and
            // the boom plays only on arrival.
            if (tParticle != mTralling && tParticle != mBoom)
            {
                tParticle.Play();
            }
        }
        mTralling.Play();
        LeanTween.move(mTralling.gameObject, mScoreWorldPos, 0.5f);
        LeanTween.move(mBoom.gameObject, mScoreWorldPos, 0.5f);
        // Both effects take 0.5 s to reach the score position; the score is sent on arrival and
        // the object is destroyed 0.5 s later.
        yield return new WaitForSeconds(0.5f);
        mTralling.Stop();
        mBoom.Play();
        TallenorSignals.GymShowSendScoreSignal.Dispatch(pScore);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }

    // hides the ring and the button, and shows the mark of the result
    private void ShowMark(GameObject pMark)
    {
        foreach (Image tImage in mDanceButton.GetComponentsInChildren<Image>())
        {
            tImage.enabled = false;
        }
        pMark.SetActive(true);
        pMark.GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
    }
}
