/*
 * Drives one two-button timing prompt. setButtonPosition places both buttons, stretches and
 * rotates a flash bar between them and can lock input, while Init wires a pointer-down on each
 * button to Button1Down or Button2Down. A press grades timing by the x scale of that button's
 * background child, plays a rating effect and a particle that flies to the score position, then
 * dispatches the score through TallenorSignals. onButtonShowEnd handles the end of the show window
 * by sending zero scores and miss effects for unpressed buttons. The object destroys itself once
 * both buttons are resolved, or one second after a miss.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DanceSceneDoubleButton : TabTale.GameView
{
    private bool isClicked;
    /// <summary>
    /// Set by setButtonPosition; when false, both press handlers return at once and onButtonShowEnd
    /// sends two zero scores and destroys the object.
    /// </summary>
    private bool mIsCanClick;
    /// <summary>
    /// Last graded score, one of 50, 45, 40 or 0; showClickEffects picks the rating effect from
    /// this field.
    /// </summary>
    private int mOnceScore = 0;
    /// <summary>
    /// In these rating arrays, index 0 belongs to button 1 and index 1 to button 2, so each needs
    /// at least two elements.
    /// </summary>
    public GameObject[] mScorePerfect;
    public GameObject[] mScoreGood;
    public GameObject[] mScoreCool;
    public GameObject[] mScoreMiss;

    /// <summary>
    /// Index 0 serves button 1 and index 1 serves button 2; showTrailingBoom moves these to
    /// mScoreWorldPos, and showClickEffects skips them when it plays the other particles.
    /// </summary>
    public ParticleSystem[] mTralling;
    public ParticleSystem[] mBoom;

    /// <summary>
    /// World position that the trail and boom particles fly to, stored by setButtonPosition.
    /// </summary>
    private Vector3 mScoreWorldPos;

    public GameObject mButton1Obj;
    public GameObject mButton2Obj;

    public Sprite mNotCanClickSpr;

    [SerializeField]
    private GameObject mDanceButton1;

    [SerializeField]
    private GameObject mDanceButton2;

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    /// <summary>
    /// Button of the latest press; showClickEffects and showTrailingBoom compare it with
    /// mDanceButton1 to choose index 0 or 1.
    /// </summary>
    private GameObject mCurClickButton;
    [SerializeField]
    private GameObject mFlash;


    /// <summary>
    /// The pressed button's "Image - Button - BG" child, whose current x scale grades the press in
    /// onButtonPress.
    /// </summary>
    private GameObject mBtnScoreObj;

    /// <summary>
    /// The isButtonNClicked flags mean "pressed, effect still running" and the buttonNClicked flags
    /// mean "effect finished"; the end-of-window and press checks treat either one as already
    /// handled.
    /// </summary>
    private bool isButton1Clicked;
    private bool isButton2Clicked;

    private bool button1Clicked;
    private bool button2Clicked;

    /// <summary>
    /// Divisor for the flash bar's x scale: a distance of 479 between the buttons gives scale 1,
    /// and 958 gives scale 2.
    /// </summary>
    private float mFlashWidth = 479f;

    /// <summary>
    /// Set when both buttons were handled by the end of the window; later presses are then ignored.
    /// </summary>
    private bool mDanceEffectOver;

    Animation CircleAnim;

    protected override void Start()
    {
        base.Start();

        Init();
    }

    protected override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }
    public void SetAnimSpeed(float speed)
    {
        // Looks up the Animation component on each call; for example, speed 2 plays the effect
        // clip twice as fast.
        CircleAnim = gameObject.GetComponent<Animation>();
        CircleAnim["Dance_DoubleButtonEffect"].speed = speed;
    }
    /// <summary>
    /// 初始化：添加按钮点击后的事件
    /// </summary>
    public void Init()
    {
        // Assignment replaces any earlier onDown handler, so calling Init again does not stack
        // callbacks.
        EventTriggerListener.Get(mButton1Obj).onDown = Button1Down;
        EventTriggerListener.Get(mButton2Obj).onDown = Button2Down;
    }

    /// <summary>
    ///  获取按钮的坐标
    /// </summary>
    /// <param name="pButtonData"></param>
    public void setButtonPosition(TallenorDanceTwoButtonClickData pButtonData, bool canClick, Vector3 pScoreWorldPos)
    {
        // Only x and y come from the data; each button keeps its own z.
        Vector3 tmpButtonPos1 = new Vector3(pButtonData.Button1PosX, pButtonData.Button1PosY, mDanceButton1.transform.localPosition.z);
        mDanceButton1.transform.localPosition = tmpButtonPos1;

        Vector3 tmpButtonPos2 = new Vector3(pButtonData.Button2PosX, pButtonData.Button2PosY, mDanceButton2.transform.localPosition.z);
        mDanceButton2.transform.localPosition = tmpButtonPos2;

        mScoreWorldPos = pScoreWorldPos;

        Vector2 tmpPO = new Vector2(mDanceButton1.transform.localPosition.x, mDanceButton1.transform.localPosition.y);
        Vector2 tmpPT = new Vector2(mDanceButton2.transform.localPosition.x, mDanceButton2.transform.localPosition.y);
        // This is the straight-line distance between the buttons, for example (0,0) and (300,400)
        // give 500.
        float tmpLength = Mathf.Sqrt(Mathf.Abs(tmpPO.x - tmpPT.x) * Mathf.Abs(tmpPO.x - tmpPT.x) + Mathf.Abs(tmpPO.y - tmpPT.y) * Mathf.Abs(tmpPO.y - tmpPT.y));
        float tmpRotationValue;
        // A vertical pair would divide by zero, so it gets a fixed 90 degrees.
        if (tmpPT.x - tmpPO.x == 0)
        {
            tmpRotationValue = 90;
        }
        else
        {
            // Mathf.Atan returns radians in the range -90 to 90 degrees once converted, so
            // swapping the two buttons gives the same angle; (300,400) gives about 53.13 degrees.
            tmpRotationValue = 57.29578f * Mathf.Atan((tmpPT.y - tmpPO.y) / (tmpPT.x - tmpPO.x));
        }

        // The bar is centred at the midpoint, (150,200) in the example, and stretched to 500/479,
        // about 1.04.
        mFlash.transform.localPosition = new Vector3((tmpPO.x + tmpPT.x) / 2, (tmpPO.y + tmpPT.y) / 2, mFlash.transform.localPosition.z);
        // Rotate adds to the current rotation, so the resulting angle assumes the flash starts
        // unrotated.
        mFlash.transform.Rotate(new Vector3(0f, 0f, tmpRotationValue));
        mFlash.transform.localScale = new Vector3(tmpLength / mFlashWidth, mFlash.transform.localScale.y, mFlash.transform.localScale.z);

        mIsCanClick = canClick;
        // A locked prompt stops raycasts so presses never arrive, and it shows the disabled sprite
        // on both buttons.
        if (!mIsCanClick)
        {
            mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            mButton1Obj.GetComponent<Image>().sprite = mNotCanClickSpr;
            mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            mButton2Obj.GetComponent<Image>().sprite = mNotCanClickSpr;
        }
    }

    /// <summary>
    /// 按钮显示完成
    /// </summary>
    private void onButtonShowEnd()
    {
        if (!mIsCanClick)
        {
            mOnceScore = 0;
            TallenorSignals.GymShowSendScoreSignal.Dispatch(mOnceScore);
            TallenorSignals.GymShowSendScoreSignal.Dispatch(mOnceScore);
            Destroy(gameObject);
            return;
        }
        // The four branches are: neither button handled, only button 1 handled, only button 2
        // handled, or both. Each unhandled button is marked handled, gets a zero score and a miss
        // effect, and the object is destroyed after one second.
        if (!(isButton1Clicked || button1Clicked) && !(isButton2Clicked || button2Clicked))
        {
            isButton1Clicked = true;
            isButton2Clicked = true;
            mOnceScore = 0;
            TallenorSignals.GymShowSendScoreSignal.Dispatch(mOnceScore);
            // One zero score is sent per button, so a full miss sends two.
            TallenorSignals.GymShowSendScoreSignal.Dispatch(mOnceScore);
            mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            Image[] tSprites = transform.GetComponentsInChildren<Image>();
            for (int i = 0; i < tSprites.Length; i++)
            {
                tSprites[i].enabled = false;
            }
            mFlash.SetActive(false);
            // GymMissSignal is dispatched once per element of mScoreMiss.
            for (int i = 0; i < mScoreMiss.Length; i++)
            {
                mScoreMiss[i].SetActive(true);
                mScoreMiss[i].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
                TallenorSignals.GymMissSignal.Dispatch();
            }
            StartCoroutine(showMissEffect());
        }
        else if ((isButton1Clicked || button1Clicked) && !(isButton2Clicked || button2Clicked))
        {
            isButton2Clicked = true;
            mOnceScore = 0;
            TallenorSignals.GymShowSendScoreSignal.Dispatch(mOnceScore);
            mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            Image[] tSprites = mDanceButton2.transform.GetComponentsInChildren<Image>();
            for (int i = 0; i < tSprites.Length; i++)
            {
                tSprites[i].enabled = false;
            }
            mFlash.SetActive(false);
            mScoreMiss[1].SetActive(true);
            mScoreMiss[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            TallenorSignals.GymMissSignal.Dispatch();
            StartCoroutine(showMissEffect());
        }
        else if (!(isButton1Clicked || button1Clicked) && (isButton2Clicked || button2Clicked))
        {
            isButton1Clicked = true;
            mOnceScore = 0;
            TallenorSignals.GymShowSendScoreSignal.Dispatch(mOnceScore);
            mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
            Image[] tSprites = mDanceButton1.transform.GetComponentsInChildren<Image>();
            for (int i = 0; i < tSprites.Length; i++)
            {
                tSprites[i].enabled = false;
            }
            mFlash.SetActive(false);
            mScoreMiss[0].SetActive(true);
            mScoreMiss[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            TallenorSignals.GymMissSignal.Dispatch();
            StartCoroutine(showMissEffect());
        }
        else
        {
            // Both buttons are already handled, so destruction is left to showClickEffects, and
            // mDanceEffectOver blocks any further press.
            mDanceEffectOver = true;
        }
    }

    private IEnumerator showMissEffect()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    /// <summary>
    /// 按钮1按下
    /// </summary>
    /// <param name="pObj"></param>
    private void Button1Down(GameObject pObj)
    {
        // The press is ignored if input is locked, this button is pressed or finished, or the
        // window has closed.
        if (!mIsCanClick)
        {
            return;
        }
        if (button1Clicked)
        {
            return;
        }
        if (isButton1Clicked)
        {
            return;
        }
        if (mDanceEffectOver)
        {
            return;
        }
        // Raycasts are blocked at once, so a second touch on the same button cannot re-enter
        // before the flags settle.
        mButton1Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
        isButton1Clicked = true;
        mCurClickButton = mDanceButton1;
        // Transform.Find returns null when the child is missing, so the named child must exist
        // under the button.
        mBtnScoreObj = mDanceButton1.transform.Find("Image - Button - BG").gameObject;
        onButtonPress(pObj.transform.position);
    }
    /// <summary>
    /// 按钮2按下
    /// </summary>
    /// <param name="pObj"></param>
    private void Button2Down(GameObject pObj)
    {
        if (!mIsCanClick)
        {
            return;
        }
        if (button2Clicked)
        {
            return;
        }
        if (isButton2Clicked)
        {
            return;
        }
        if (mDanceEffectOver)
        {
            return;
        }
        mButton2Obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
        isButton2Clicked = true;
        mCurClickButton = mDanceButton2;
        mBtnScoreObj = mDanceButton2.transform.Find("Image - Button - BG").gameObject;
        onButtonPress(pObj.transform.position);
    }

    /// <summary>
    /// 按下按钮的管理
    /// </summary>
    /// <param name="pos"></param>
    private void onButtonPress(Vector3 pos)
    {
        soundManager.PlaySound(CustomSoundMapping.Map.GymButtonClick, TabTale.SoundLayer.Main);
        // The grading bands run from the largest scale downward. A scale of at least 1 gives 40,
        // at least 0.7 gives 45, at least 0.3 gives 50, at least 0.2 gives 45, at least 0 gives
        // 40, and a negative scale gives 0. For example, 0.5 scores 50, the only score that counts
        // as perfect.
        if (mBtnScoreObj.transform.localScale.x >= 1f)
        {
            mOnceScore = 40;
        }
        else if (mBtnScoreObj.transform.localScale.x >= 0.7f)
        {
            mOnceScore = 45;
        }
        else if (mBtnScoreObj.transform.localScale.x >= 0.3f)
        {
            mOnceScore = 50;
        }
        else if (mBtnScoreObj.transform.localScale.x >= 0.2f)
        {
            mOnceScore = 45;
        }
        else if (mBtnScoreObj.transform.localScale.x >= 0f)
        {
            mOnceScore = 40;
        }
        else
        {
            mOnceScore = 0;
        }
        StartCoroutine(showClickEffects(mOnceScore));
        // This signal carries the score and the press position at once, while
        // GymShowSendScoreSignal follows 0.5 s later from showTrailingBoom.
        TallenorSignals.GymClickButtonSignal.Dispatch(mOnceScore, pos);
    }

    /// <summary>
    /// 按下按钮后，生成动画效果
    /// </summary>
    /// <param name="pScore"></param>
    /// <returns></returns>
    private IEnumerator showClickEffects(int pScore)
    {
        // Hides every image under the pressed button and the flash, so only the rating effect and
        // particles remain visible.
        Image[] tSprites = mCurClickButton.transform.GetComponentsInChildren<Image>();
        for (int i = 0; i < tSprites.Length; i++)
        {
            tSprites[i].enabled = false;
        }
        mFlash.SetActive(false);
        if (mOnceScore == 50)
        {
            if (mCurClickButton == mDanceButton1)
            {
                mScorePerfect[0].SetActive(true);
                mScorePerfect[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
                TallenorSignals.GymClickPerfectSignal.Dispatch();
            }
            else
            {
                mScorePerfect[1].SetActive(true);
                mScorePerfect[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
                TallenorSignals.GymClickPerfectSignal.Dispatch();
            }
        }
        else if (mOnceScore == 45)
        {
            if (mCurClickButton == mDanceButton1)
            {
                mScoreCool[0].SetActive(true);
                mScoreCool[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            }
            else
            {
                mScoreCool[1].SetActive(true);
                mScoreCool[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            }
        }
        else if (mOnceScore == 40)
        {
            if (mCurClickButton == mDanceButton1)
            {
                mScoreGood[0].SetActive(true);
                mScoreGood[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            }
            else
            {
                mScoreGood[1].SetActive(true);
                mScoreGood[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            }
        }
        else
        {
            if (mCurClickButton == mDanceButton1)
            {
                mScoreMiss[0].SetActive(true);
                mScoreMiss[0].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            }
            else
            {
                mScoreMiss[1].SetActive(true);
                mScoreMiss[1].GetComponent<Animation>().Play("Dance_UI_Cool_Effect");
            }
        }
        // Plays the button's own particles; the trail and boom particles are excluded here because
        // showTrailingBoom starts them at the right moments.
        ParticleSystem[] tParticles = mCurClickButton.transform.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < tParticles.Length; i++)
        {
            if (tParticles[i] != mTralling[0] && tParticles[i] != mBoom[0] && tParticles[i] != mTralling[1] && tParticles[i] != mBoom[1])
            {
                tParticles[i].Play();
            }
        }
        StartCoroutine(showTrailingBoom(pScore));
        yield return new WaitForSeconds(1f);
        // After one second the press moves from pressed to finished. When both pressed flags are
        // set, the flags changed are those of the other button; otherwise they are the flags of
        // the clicked button.
        if (isButton1Clicked && isButton2Clicked)
        {
            if (mCurClickButton == mDanceButton1)
            {
                isButton2Clicked = false;
                button2Clicked = true;
            }
            else
            {
                isButton1Clicked = false;
                button1Clicked = true;
            }
        }
        else
        {
            
            if (mCurClickButton == mDanceButton1)
            {
                isButton1Clicked = false;
                button1Clicked = true;
            }
            else
            {
                isButton2Clicked = false;
                button2Clicked = true;
            }
        }
        // Only once both finished flags are set is the prompt destroyed.
        if (button1Clicked && button2Clicked)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 显示飞行粒子效果
    /// </summary>
    /// <param name="pScore"></param>
    /// <returns></returns>
    private IEnumerator showTrailingBoom(int pScore)
    {
        if (mCurClickButton == mDanceButton1)
        {
            // The trail plays while both particles tween to the score position over 0.5 s. The
            // boom then fires on arrival and the score is dispatched, well before the one-second
            // destroy in showClickEffects.
            mTralling[0].Play();
            LeanTween.move(mTralling[0].gameObject, mScoreWorldPos, 0.5f);
            LeanTween.move(mBoom[0].gameObject, mScoreWorldPos, 0.5f);
            yield return new WaitForSeconds(0.5f);
            mTralling[0].Stop();
            mBoom[0].Play();
            TallenorSignals.GymShowSendScoreSignal.Dispatch(pScore);
        }
        else
        {
            mTralling[1].Play();
            LeanTween.move(mTralling[1].gameObject, mScoreWorldPos, 0.5f);
            LeanTween.move(mBoom[1].gameObject, mScoreWorldPos, 0.5f);
            yield return new WaitForSeconds(0.5f);
            mTralling[1].Stop();
            mBoom[1].Play();
            TallenorSignals.GymShowSendScoreSignal.Dispatch(pScore);
        }
    }
}
