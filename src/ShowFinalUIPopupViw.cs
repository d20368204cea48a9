/*
 * Drives one popup whose content depends on targetDanceStep. InitUIs runs on register and picks a
 * branch: star progress at the start, the recorded preview flying into the corner, the counted-up
 * final score with one to three awarded stars, a random preview video, or the earned medal set up
 * for dragging. The final-score branch writes getStarNum into gameData, and the medal branch reads
 * it for the sprite and position. The medal branch closes itself when the "MeddalDragFinished"
 * name arrives from the drag view. Step changes and popup closing go out through TallenorSignals.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class ShowFinalUIPopupViw : GameView
{
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    public DanceStep targetDanceStep;
    public GameObject videoCaptureImage;
    public GameObject videoCaptureFlyImage;
    public GameObject topLeftParent;
    public ParticleSystem flashParticle;
    public GameObject[] yellowStars;

    [SerializeField]
    private TallenorUIButtonView m_CloseButton;
    [SerializeField]
    private Text totalScoreText;
    [SerializeField]
    private GameObject m_PartnerGameObject;

    //final scoring
    [SerializeField]
    private Image m_StyleProcressImage;
    [SerializeField]
    private Image m_FitnessProcressImage;
    [SerializeField]
    private Image m_SkatingProcressImage;
    [SerializeField]
    private Image m_PartnerProcresssImage;
    [SerializeField]
    private Text m_StyleScroeText;
    [SerializeField]
    private Text m_FitnessScoreText;
    [SerializeField]
    private Text m_SkatingScoreText;
    [SerializeField]
    private Text m_PartnerScoreText;

    private int totalScore;
    

    public Text needStarText;

    public Image percentFillImage;

    public RawImage previewVideoImage;
    public GameObject tipShieldParent;
    public GameObject tipHandEffect;
    public Text votingFansText;

    public GameObject grayBgUI;
    public Image medalImage;
    public Image medalImage1;
    public GameObject plateUI;
    public GameObject centerPoint;
    public GameObject moveParent;

	[SerializeField]
	private GameObject storeUIPanel;
	[SerializeField]
	private GameObject effectPanel;
	[SerializeField]
	private GameObject scorePanel;
	[SerializeField]
	private GameObject centerpos;
	[SerializeField]
	private Image m_BoyAvatar;

    protected override void OnRegister()
    {
        base.OnRegister();

        TallenorSignals.refreshButtonRvSignal.AddListener(this.RefreshRvEvent);
        this.InitUIs();
    }

    protected override void OnUnRegister()
    {
		// OnButtonClickEvent is only subscribed at the end of StartMedalEffect, not in OnRegister.
		if(targetDanceStep == DanceStep.ShowFinalScore)
		{
				TallenorSignals.tallenorUIButtonNameSignal.Dispatch("ShowFinalScoreClose");
		}
		TallenorSignals.refreshButtonRvSignal.RemoveListener(this.RefreshRvEvent);
		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(this.OnButtonClickEvent);
        this.videoCaptureImage = null;
        this.videoCaptureFlyImage = null;
        this.topLeftParent = null;
        this.flashParticle = null;
        this.gameData.curRandomVideoData = null;
        base.OnUnRegister();
    }

    private void ProcessStarPercentValue(float pPercent)
    {
    }

    private void InitUIs()
    {

		// Any type other than Couple hides the partner section. For couples, the avatar path pads
		// the role name's enum value to three digits, e.g. 7 gives
		// "call_avatar/contacts_head_007".
		if (this.gameData.curSkatingType != SkatingType.Couple)
		{
            if (m_PartnerGameObject != null)
            {
                m_PartnerGameObject.SetActive(false);
            }
		}
        else if(m_BoyAvatar != null)
        {
            string pImagePath = string.Format("call_avatar/contacts_head_{0:D3}", (int)GameContactData.Instance.curRoleData.name);
            TallenorPlay.TallenorSprite.SetSprite(m_BoyAvatar, pImagePath, true);
        }

        switch (this.targetDanceStep)
        {
            case DanceStep.Start:
                this.needStarText.text = this.recordStateModel.currentStar.ToString() + "/" + this.recordStateModel.maxStar.ToString();
                // The float cast avoids integer division: 3 of 10 stars gives fill 0.3 instead of
                // 0.
                this.percentFillImage.fillAmount = (float)this.recordStateModel.currentStar / this.recordStateModel.maxStar;
                break;
            case DanceStep.Finished:
                StartCoroutine(this.StartProcessCaptureUI());
                break;
            case DanceStep.ShowFinalScore:
                // The back button stays off while scoring runs; StartProcessScore subscribes it
                // again after the final effects, so the popup cannot be backed out of before the
                // medals are given.
                this.m_CloseButton.UnSubscribeFromBackButtonEvent();

				if(GameMainController.Instance.IsPurchased(GameProductId.FullVersion))
				{
					this.storeUIPanel.SetActive(false);

					// With the full version owned, the store panel is hidden and the score panel
					// moves to centerpos, while the effect panel keeps its previous offset from
					// the score panel.
					Vector3 effectToScoreDistance = this.effectPanel.transform.position - this.scorePanel.transform.position;

					this.scorePanel.transform.position = this.centerpos.transform.position;
					this.effectPanel.transform.position = centerpos.transform.position + effectToScoreDistance;

				}

				
                // totalScore is not yet computed here; StartProcessScore sets it and then counts
                // the text up from 0.
                this.totalScoreText.text = this.totalScore.ToString();
                StartCoroutine(this.StartProcessScore());
                StartCoroutine(this.StartProcessSingleSocres());
                break;
            case DanceStep.ViewVideo:

                // Random.Range with ints excludes the maximum, so votes run from 2000 to 5900 and
                // the index from 1 to 5, loading curtain_01 to curtain_05.
                this.votingFansText.text = UnityEngine.Random.Range(2000, 5901).ToString();
                this.gameData.curRandomVideoIndex = UnityEngine.Random.Range(1, 6);
                Texture pBackgroundTexture = Resources.Load("curtain_0" + this.gameData.curRandomVideoIndex.ToString(), typeof(Texture)) as Texture;
                this.previewVideoImage.texture = pBackgroundTexture;
                RectTransform pTextureRect = this.previewVideoImage.GetComponent<RectTransform>();
                // Fills the rect without stretching by cropping uvRect on the overflowing axis.
                // Example: a 400x300 rect (ratio 0.75) and a 1000x1000 texture (ratio 1) gives
                // pShowWidth 400, height 300/400 = 0.75 and y 0.125, showing the middle 75%
                // vertically.
                bool pBaseWeightOrHeight = (float)pBackgroundTexture.height / (float)pBackgroundTexture.width > (pTextureRect.GetHeight() / pTextureRect.GetWidth());
                Rect pRealRect = this.previewVideoImage.GetComponent<RawImage>().uvRect;
                if (pBaseWeightOrHeight)
                {
                    float pShowWidth = pTextureRect.GetWidth() / pBackgroundTexture.width * pBackgroundTexture.height;
                    pRealRect.height = pTextureRect.GetHeight() / pShowWidth;
                    pRealRect.y = Mathf.Abs(1 - pRealRect.height) / 2;
                }
                else
                {
                    float pShowHeight = pTextureRect.GetHeight() / pBackgroundTexture.height * pBackgroundTexture.width;
                    pRealRect.width = pTextureRect.GetWidth() / pShowHeight;
                    pRealRect.x = Mathf.Abs(1 - pRealRect.width) / 2;
                }
                this.previewVideoImage.GetComponent<RawImage>().uvRect = pRealRect;
                this.EnableTeachTip(true);
                break;
            case DanceStep.ShowMedal:

                // Three stars give gold and two give silver; any other count gives bronze.
                string pMedalSpriteStr = this.gameData.getStarNum == 3 ? "medal_gold" : this.gameData.getStarNum == 2 ? "medal_silver" : "medal_bronze";
                if (this.gameData.curSkatingType == SkatingType.Sole)
                {
                    this.medalImage.sprite = Resources.Load<Sprite>(pMedalSpriteStr);
                    this.medalImage.SetNativeSize();
                    this.medalImage.transform.localPosition = Vector3.zero;
                    this.medalImage1.gameObject.SetActive(false);
                }
                else if (this.gameData.curSkatingType == SkatingType.Couple)
                {
                    this.medalImage.sprite = Resources.Load<Sprite>(pMedalSpriteStr);
                    this.medalImage.SetNativeSize();
                    this.medalImage1.sprite = Resources.Load<Sprite>(pMedalSpriteStr);
                    this.medalImage1.SetNativeSize();
                }

                Vector3 pMedalPos = this.centerPoint.transform.localPosition;
                // The medal's x follows the same count: 3 gives 0, 2 gives -245, anything else
                // gives 245.
                pMedalPos.x = this.gameData.getStarNum == 3 ? 0 : this.gameData.getStarNum == 2 ? -245 : 245;
                this.centerPoint.transform.localPosition = pMedalPos;

                Vector3 pMedalMoveToRightPos = this.plateUI.transform.localPosition;
                // The plate starts at -450; StartMedalEffect slides it in to -138.
                pMedalMoveToRightPos.x = -450f;
                this.plateUI.transform.localPosition = pMedalMoveToRightPos;

                StartCoroutine(this.StartMedalEffect());
                break;
            default:
                break;
        }
    }

    private void RefreshRvEvent()
    {
        // Closes the store popup once the full version is owned while on the store step.
        if (this.targetDanceStep == DanceStep.ShowStorePack && GameMainController.Instance.IsPurchased(GameProductId.FullVersion))
        {
            TallenorSignals.tallenorUIButtonHandleNameSignal.Dispatch("ShowStoreClose");
        }
    }

    private IEnumerator StartProcessCaptureUI()
    {
        // Loads the recorded preview from the plugin's persistent path as a file URL.
        string pTexturePath = pluginManager.GetTexturePersistentDataPath(this.gameData.curRecordVideoData.preViewTexturePath);
        string pHeaderPath = Application.platform == RuntimePlatform.Android ? "file://" : "file://";
        pTexturePath = pHeaderPath + pTexturePath;
        Texture2D pPreViewTexture = null;
        using (WWW www = new WWW (pTexturePath))
        {
            yield return www;
            // On a load error the popup still closes and ViewVideo is still dispatched, so the
            // dance-step flow moves on without the preview.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                if (gameObject.GetComponent<TallenorUIPopupView>() != null)
                    gameObject.GetComponent<TallenorUIPopupView>().DisappearPopupView();
                TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.ViewVideo);
                yield break;
            }
            pPreViewTexture = www.texture;
        }
        this.videoCaptureImage.GetComponent<RawImage>().texture = pPreViewTexture;
        this.videoCaptureFlyImage.GetComponent<RawImage>().texture = pPreViewTexture;

        RectTransform pRect = this.videoCaptureImage.GetComponent<RectTransform>();
        // Applies the same crop as the ViewVideo branch, to both the still and the flying copy, so
        // the two match.
        bool pBaseWeightOrHeight = (float)pPreViewTexture.height / (float)pPreViewTexture.width > (pRect.GetHeight() / pRect.GetWidth());

        Rect pRealRect = this.videoCaptureImage.GetComponent<RawImage>().uvRect;
        if (pBaseWeightOrHeight)
        {
            float pShowWidth = pRect.GetWidth() / pPreViewTexture.width * pPreViewTexture.height;
            pRealRect.height = pRect.GetHeight() / pShowWidth;
            pRealRect.y = Mathf.Abs(1 - pRealRect.height) / 2;
        }
        else
        {
            float pShowHeight = pRect.GetHeight() / pPreViewTexture.height * pPreViewTexture.width;
            pRealRect.width = pRect.GetWidth() / pShowHeight;
            pRealRect.x = Mathf.Abs(1 - pRealRect.width) / 2;
        }
        this.videoCaptureImage.GetComponent<RawImage>().uvRect = pRealRect;
        this.videoCaptureFlyImage.GetComponent<RawImage>().uvRect = pRealRect;
        // Timeline: wait 1 s, flash and wait 0.2 s before the shutter sound, wait 0.3 s, fly and
        // shrink to the top-left over 0.5 s, then close after 0.6 s. Without flashParticle, both
        // the flash and the sound are skipped.
        yield return new WaitForSeconds(1);
        if (this.flashParticle != null)
        {
            this.flashParticle.Play();
            yield return new WaitForSeconds(0.2f);
            soundManager.PlaySound(CustomSoundMapping.Map.CommonScreenShot , SoundLayer.Main,false);
        }

        yield return new WaitForSeconds(0.3f);
        LeanTween.move(this.videoCaptureFlyImage, this.topLeftParent.transform.position, 0.5f);
        LeanTween.scale(this.videoCaptureFlyImage, Vector3.zero, 0.5f);

        yield return new WaitForSeconds(0.6f);
        TallenorUIPopupView temp = gameObject.GetComponent<TallenorUIPopupView>();
        if (temp != null)
        {
            temp.DisappearPopupView();
        }
        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.ViewVideo);

        yield return new WaitForEndOfFrame();
    }

    private IEnumerator StartProcessScore()
    {
        //总分数
        if (this.gameData.curSkatingType == SkatingType.Couple)
        {
            // Only couples add partnerScore to the total.
            totalScore = this.gameData.styleScore + this.gameData.fitnessScore + this.gameData.danceScore + this.gameData.partnerScore;
        }
        else
        {
            totalScore = this.gameData.styleScore + this.gameData.fitnessScore + this.gameData.danceScore;
        }

        yield return new WaitForSeconds(0.3f);

        // Counts the displayed total from 0 to totalScore over 1 s while the looping score sound
        // plays for that same second.
        LeanTween.value(this.gameObject, 0, totalScore, 1).setOnUpdate(ProcessAddTotalScore);
        
        soundManager.PlaySound(CustomSoundMapping.Map.ShowScoreEffect , SoundLayer.Main,true);
        yield return new WaitForSeconds(1);
        soundManager.StopSound(CustomSoundMapping.Map.ShowScoreEffect, SoundLayer.Main);
        // The default of 2 is kept only for skating types that are neither Sole nor Couple.
        int pCupsNum = 2;
        int tRV = this.gameData.isRVorIAPUsed ? 1 : 0;
        if (this.gameData.curSkatingType == SkatingType.Sole)
        {
            // Sole example: total 250 with no RV or IAP gives pFirst 25. A roll of 0..24 gives 3,
            // 25..65 gives 2 and 66..99 gives 1. Having used RV or IAP raises pFirst by 20.
            pCupsNum = RandomCupNumber(20 * tRV + totalScore / 10, 40, 60 - totalScore / 10 - 20 * tRV);
        }
        else if (this.gameData.curSkatingType == SkatingType.Couple)
        {
            pCupsNum = RandomCupNumber(20 * tRV + totalScore / 12, 40, 60 - totalScore / 12 - 20 * tRV);
        }
        if (this.gameData.curSkatingType == SkatingType.Couple)
        {
            // A couple's first and second completions get a fixed 1 and then 2 stars; later ones
            // keep the random result.
            switch (recordStateModel.ShowCompleteCoupleTimes)
            {
                case 1:
                    pCupsNum = 1;
                    break;
                case 2:
                    pCupsNum = 2;
                    break;

            }
        }
        if (this.gameData.curSkatingType == SkatingType.Sole)
        {
            // A solo's first and second completions get a fixed 2 and then 3 stars.
            switch (recordStateModel.ShowCompleteSoleTimes)
            {
                case 1:
                    pCupsNum = 2;
                    break;
                case 2:
                    pCupsNum = 3;
                    break;

            }
        }

        // Later steps and the "ChangeMedalPos" listeners read the result from gameData.
        this.gameData.getStarNum = pCupsNum;
        this.gameData.getStarNumFinish = true;

        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("ChangeMedalPos");

        if (!GameMainController.Instance.isGuideOver)
        {
            pluginManager.LogEvent("FirstTimeFlow_27_Competition_Dance_Result", "Total", pCupsNum.ToString());
        }

        // yellowStars needs at least pCupsNum entries (up to 3); the stars pop in 0.2 s apart.
        for (int i = 0; i < pCupsNum; i++)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.ShowStarEffect , SoundLayer.Main,false);
            LeanTween.scale(this.yellowStars[i], Vector3.one, 0.5f).setEase(LeanTweenType.easeOutElastic);
            yield return new WaitForSeconds(0.2f);
        }
        ParticleSystem[] pEffects = this.effectPanel.GetComponentsInChildren<ParticleSystem>();
        // Plays every particle system under effectPanel once the stars are shown.
        pEffects.ForEach(delegate(ParticleSystem item)
        {
            item.playOnAwake = false;
            item.Play();
        });

        soundManager.PlaySound(CustomSoundMapping.Map.fireworkEffect , SoundLayer.Main,false);
        soundManager.PlaySound(CustomSoundMapping.Map.ShowEndEffect , SoundLayer.Main,false);

        yield return new WaitForSeconds(1);
        this.m_CloseButton.SubscribeToBackButtonEvent();

    }

    /// <summary>
    /// The roll is 0..99: below pFirst gives 3, above pFirst + pSecond gives 1, and everything else
    /// gives 2. A roll exactly equal to pFirst + pSecond therefore gives 2.
    /// </summary>
    public int RandomCupNumber(int pFirst, int pSecond, int pThird)
    {
        int pRandomValue = UnityEngine.Random.Range(0, 100);
        if (pRandomValue < pFirst)
        {
            return 3;
        }
        else if (pRandomValue > pFirst + pSecond)
        {
            return 1;
        }
        else
            return 2;
    }

    private void ProcessAddTotalScore(float pScore)
    {
        string pReturn = string.Empty;
        // The cast truncates, so 149.8 shows as 149.
        this.totalScoreText.text = pReturn + ((int)pScore).ToString();
    }

    private IEnumerator StartProcessSingleSocres()
    {
        yield return new WaitForSeconds(0.3f);

        // Bars and texts are cleared first, then each fills over 1 s. The fill is score/100, so 73
        // gives 0.73. The partner bar animates even for solos, where its section is hidden.
        m_StyleProcressImage.fillAmount = 0.0f;
        m_FitnessProcressImage.fillAmount = 0.0f;
        m_SkatingProcressImage.fillAmount = 0.0f;
        m_PartnerProcresssImage.fillAmount = 0.0f;

        m_StyleScroeText.text = string.Empty;
        m_FitnessScoreText.text = string.Empty;
        m_SkatingScoreText.text = string.Empty;
        m_PartnerScoreText.text = string.Empty;

        LeanTween.value(m_StyleProcressImage.gameObject,
            delegate(float pScore)
        {
            m_StyleScroeText.text = Mathf.RoundToInt(pScore).ToString();
            m_StyleProcressImage.fillAmount = pScore / 100f;
        }, 0.0f, gameData.styleScore, 1.0f);

        LeanTween.value(m_FitnessProcressImage.gameObject,
           delegate(float pScore)
           {
               m_FitnessScoreText.text = Mathf.RoundToInt(pScore).ToString();
               m_FitnessProcressImage.fillAmount = pScore / 100f;
           }, 0.0f, gameData.fitnessScore, 1.0f);

        LeanTween.value(m_SkatingProcressImage.gameObject,
            delegate(float pScore)
            {
                m_SkatingScoreText.text = Mathf.RoundToInt(pScore).ToString();
                m_SkatingProcressImage.fillAmount = pScore / 100f;
            }, 0.0f, gameData.danceScore, 1.0f);

        LeanTween.value(m_PartnerProcresssImage.gameObject,
            delegate(float pScore)
            {
                m_PartnerScoreText.text = Mathf.RoundToInt(pScore).ToString();
                m_PartnerProcresssImage.fillAmount = pScore / 100f;
            }, 0.0f, gameData.partnerScore, 1.0f);
    }

    private IEnumerator StartMedalEffect()
    {
        // The medal container ignores raycasts during the animation, so it cannot take pointer
        // input until it reaches the plate.
        this.medalImage.transform.parent.GetComponent<Image>().raycastTarget = false;
        yield return new WaitForSeconds(0.8f);
        LeanTween.moveLocalX(this.plateUI, -138f, 0.3f);
        yield return new WaitForSeconds(0.3f);

        //移动
        Vector3 pPlatePos = this.plateUI.transform.GetChild(0).position;
        // Hides the gray backdrop by making its colour fully transparent.
        this.grayBgUI.GetComponent<Image>().color = Color.clear;

        this.moveParent.transform.localPosition = this.medalImage.transform.parent.localPosition;
        // Reparenting under moveParent lets a single move tween carry the container to the plate's
        // first child while it shrinks to 0.3.
        this.medalImage.transform.parent.SetParent(this.moveParent.transform);
        LeanTween.move(this.moveParent, pPlatePos, 0.3f);
        LeanTween.scale(this.medalImage.transform.parent.gameObject, Vector3.one * 0.3f, 0.3f);

        yield return new WaitForSeconds(0.4f);
        this.medalImage.transform.parent.GetComponent<Image>().raycastTarget = true;
        // Shows a hint hand from the plate to the centerPoint. The button listener is added only
        // now, so a drag that finishes earlier is ignored.
        this.gameData.showFeedTipHandSignal.Dispatch(100, false, new Vector3[] { this.plateUI.transform.GetChild(0).position, this.centerPoint.transform.position });

        TallenorSignals.tallenorUIButtonNameSignal.AddListener(this.OnButtonClickEvent);
    }

    private void OnButtonClickEvent(string pName)
    {
        // A finished drag closes the medal popup and slides the plate back out to -450.
        if (pName == "MeddalDragFinished")
        {
            TallenorSignals.tallenorUIButtonHandleNameSignal.Dispatch("ShowMedalClose");
            LeanTween.moveLocalX(this.plateUI, -450f, 0.3f);
        }
    }

    private void EnableTeachTip(bool pEnable)
    {
        // The teaching tip appears only when ShowVideoTotalNum is exactly 1 and pEnable is true;
        // otherwise the shield is hidden by zero scale.
        if (this.recordStateModel.ShowVideoTotalNum == 1 && pEnable)
        {
            this.tipShieldParent.transform.localScale = Vector3.one;
            this.tipHandEffect.SetActive(true);
            return;
        }
        this.tipShieldParent.transform.localScale = Vector3.zero;
        this.tipHandEffect.SetActive(false);
    }
}
