/*
 * A Unity view for the dance-design screen that reacts to dance-step signals by sliding the skill
 * list, buttons, dance list and progress panels between shown and hidden heights with LeanTween.
 * Entering the design step rebuilds the skill list from a Resources prefab, logs scene-start
 * analytics once per visit, and may run a drag tutorial coroutine. Dropped items are animated by
 * tweening a clone of the source transform to its target, then dispatching initDanceListItemSignal
 * and rechecking completion. The completion check compares filled design slots with available
 * items to switch the next button on or off. Listeners added in OnRegister are removed in
 * OnUnRegister.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using TabTale;
public class DesignDanceManagerView : GameView
{
	public GameObject danceListParent;
	public GameObject skillListParent;
	public GameObject buttonsParent;
	public GameObject processParent;

	private List<DanceSkillData> listDanceSkillDatas;

	public GameObject secondStep;
	
	public GameObject secondHandParent;
	public GameObject tipShield;

	public GameObject effectParent;
	
	public GameObject particleEffect;
	public GameObject topLeftAnchor;
	public GameObject topRightAnchor;
	public GameObject backButton;
	public GameObject nextButton;
	/// <summary>
	/// Second child of the next button's parent, looked up in OnRegister; it is scaled to zero or
	/// one opposite the enabled state in CheckDesignDanceOverEvent.
	/// </summary>
	GameObject disableNextButton;
	/// <summary>
	/// Assigned only by CreateSkillUIs, so the arrow handlers need a design step to have run first.
	/// </summary>
	ScrollRect skillScrollRect;

	/// <summary>
	/// Pairs the scene start and end duration logs: start is logged only when false, end only when
	/// true.
	/// </summary>
	private bool isProcessingFlurry;

	/// <summary>
	/// Local Y targets for the panel tweens; the skill list uses the negated values, so it moves to
	/// -325 shown and -450 hidden.
	/// </summary>
	public float showPosY = 325f;
	public float hidePosY = 450f;

	[Inject]
	public GameData gameData
	{
		get;
		set;
	}

	[Inject]
	public GameRecordStateModel recordStateModel
	{
		get;
		set;
	}

	[Inject]
	public GamePluginManager pluginManager
	{
		get;
		set;
	}

	[Inject]
	public TabTale.SoundManager soundManager
	{
		get;
		set;
	}

	[Inject]
	public GameMainController mainController
	{
		get;
		set;
	}
	/// <summary>
	/// True only while the current step is DesignDance; it also decides whether a finished drop
	/// effect triggers the completion check.
	/// </summary>
	bool isSelfStep
	{
		get;
		set;
	}

	protected override void OnRegister ()
	{
		base.OnRegister();
		secondStep.SetActive(false);
		CocoSignals.processDanceStepSignal.AddListener(ProcessDanceStepEvent);
		gameData.checkDesignDanceOverSignal.AddListener(CheckDesignDanceOverEvent);
		gameData.initDanceListItemDataSignal.AddListener(ProcessInitDanceListItemData);
		CocoSignals.updatePriceSignal.AddListener(CheckDesignDanceOverEvent);
		listDanceSkillDatas = new List<DanceSkillData>();

		gameData.curDanceListIndex = 0;

		// Placing the dance list at the hidden height means the first step event tweens it in from
		// off screen.
		danceListParent.transform.localPosition = new Vector3(danceListParent.transform.localPosition.x,
			hidePosY,0);

		disableNextButton = nextButton.transform.parent.GetChild(1).gameObject;
	}

	protected override void Start()
	{
		base.Start();
		// Point 75 units right of the top-left anchor in its local space; only its X is copied, so
		// the back button follows the left edge at any screen width.
		Vector3 pos = topLeftAnchor.transform.TransformPoint(Vector3.right * 75f);
		backButton.transform.position = new Vector3(pos.x, backButton.transform.position.y,
			backButton.transform.position.z);
		// The back button stays invisible until at least one completed show is recorded.
		if(recordStateModel.ShowCompleteTimes < 1){
			backButton.transform.localScale = Vector3.zero;
		}		
		pos = topRightAnchor.transform.TransformPoint(Vector3.left * 80f);
		nextButton.transform.parent.position = new Vector3(pos.x, nextButton.transform.parent.position.y, 
			nextButton.transform.parent.position.z);
		// None counts as neither design nor play, so this hides every panel, removes any skill
		// list and clears the teach flag.
		ProcessDanceStepEvent(DanceStep.None);
	}

	protected override void OnUnRegister ()
	{
		gameData.initDanceListItemDataSignal.RemoveListener(ProcessInitDanceListItemData);
		CocoSignals.processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);
		CocoSignals.updatePriceSignal.RemoveListener(CheckDesignDanceOverEvent);
		gameData.checkDesignDanceOverSignal.RemoveListener(CheckDesignDanceOverEvent);

		base.OnUnRegister();
	}

	private void ProcessDanceStepEvent(DanceStep pStep)
	{
		isSelfStep = pStep == DanceStep.DesignDance;

		if(isSelfStep){ 
			// Must run before the tweens below, because CreateSkillUIs replaces skillListParent
			// with a new instance that the tween has to target.
			CreateSkillUIs();
		}

		float posY;
		posY = isSelfStep ? showPosY : hidePosY;
		LeanTween.moveLocalY(skillListParent, -posY, 0.2f);
		LeanTween.moveLocalY(buttonsParent, posY, 0.2f);
		LeanTween.moveLocalY(danceListParent, posY, 0.2f);

		// The progress panel is shown only for PlayDance; every other step hides it.
		posY = pStep == DanceStep.PlayDance ? showPosY : hidePosY;
		LeanTween.moveLocalY(processParent, posY, 0.2f);
		if(isSelfStep) {
			if (!isProcessingFlurry) {
				// The old-user event is logged only when the recorded app version differs from the
				// current one and the NEW completion flag is unset.
				if (recordStateModel.AppVersion != gameData.version) {
					if (!recordStateModel.showSceneCompleteNEW) {
						pluginManager.LogEvent ("Old_Users_FirstTimeFlow_Competition_Design_Completed");
					}

				}

				pluginManager.ShowSceneStartDurationFlurry ("Competition_Dance_Design", false);
				GamePluginManager.Instance.SceneEntryRecord("Competition_Dance_Design", false);
				GamePluginManager.Instance.StartSceneEntryFlurry (gameData.ClickEnteySceneType, false, "Competition_Dance_Design");
				isProcessingFlurry = true;
			}

			// Dispatching -1 clears the selected skill on entry.
			gameData.curDanceSkillSelectSignal.Dispatch(-1);
			ScrollRect scrollRect = skillListParent.GetComponentInChildren<ScrollRect>();
			scrollRect.horizontalNormalizedPosition = 0;

			// The tutorial runs only while the recorded teach step is still zero.
			if(recordStateModel.ShowTeachStep == 0){
					StartCoroutine(StartShowDragTip());
			}
		}
		else
		{
			RemoveSkillUIs();
			gameData.hideFeedTipHandSignal.Dispatch(3);
			if (isProcessingFlurry) {
				pluginManager.ShowSceneEndDurationFlurry ("Competition_Dance_Design", false);
				isProcessingFlurry = false;
			}
			gameData.IsTeachStep = false;
			if(pStep==DanceStep.PlayDance) {
				// Stores -100 as the current skill index and broadcasts it when play begins.
				gameData.curDanceSkillIndex = -100;
				gameData.curDanceSkillSelectSignal.Dispatch(gameData.curDanceSkillIndex);
			}
		}

	}

	/// <summary>
	/// Counts slots holding a value of zero or more; for example [2, -1, 0] gives 2, which enables
	/// the next button only if exactly two dance items are available.
	/// </summary>
	private void CheckDesignDanceOverEvent()
	{
		int total = 0;
		for(int i = 0; i < gameData.designDanceDataArray.Length; i++)
		{
			if(gameData.designDanceDataArray[i] >= 0)
			{
				total++;
			}

		}

		if(total == gameData.listAvailableDanceItem.Count)
		{

			nextButton.GetComponent<Image>().raycastTarget = true;

			// Scaled to zero so the elastic tween below pops it up to full size, after which
			// PingpongAnim loops it between 1 and 1.1.
			nextButton.transform.localScale = Vector3.zero;
			disableNextButton.transform.localScale = Vector3.zero;

			GameObject go = GameObject.Instantiate(particleEffect) as GameObject;
			go.layer = nextButton.layer;
			go.transform.localScale = Vector3.one * 2;
			go.transform.position = nextButton.transform.GetChild(0).position;
			// Both hand positions are the button's own, so the tip hand points at the button
			// without moving.
			gameData.showFeedTipHandSignal.Dispatch(3, false, new Vector3[2]{nextButton.transform.position,nextButton.transform.position});

			LeanTween.scale(nextButton, Vector3.one * 1.0f, 1.0f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
			soundManager.PlaySound(CustomSoundMapping.Map.EffectToComplete, SoundLayer.Main,false);
			if(!mainController.isGuideOver){
				pluginManager.LogEvent("FirstTimeFlow_14_Competition_Dance_Design_V_Enabled");
			}
		}
		else
		{
			// Cancelling first stops the ping-pong loop, which would otherwise overwrite the scale
			// set just after.
			LeanTween.cancel(nextButton);
			nextButton.GetComponent<Image>().raycastTarget = false;
			nextButton.transform.localScale = Vector3.one;
			disableNextButton.transform.localScale = Vector3.one;
			gameData.hideFeedTipHandSignal.Dispatch(3);
		}

	}

	private void PingpongAnim()
	{
		LeanTween.scale(nextButton, Vector3.one * 1.1f, 1.0f).setLoopPingPong();
	}

	private void ProcessInitDanceListItemData(DesignDanceEffectData pData)
	{
		if(pData.fromTrans == null || pData.toTrans == null) return;

		// The clone, not the source item, flies to the target; fromTrans is repointed so the
		// coroutine moves and then destroys the clone.
		GameObject curItem = GameObject.Instantiate(pData.fromTrans.gameObject) as GameObject;
		curItem.transform.SetParent(effectParent.transform);
		curItem.transform.localScale = Vector3.one;
		curItem.transform.position = pData.fromTrans.position;
		pData.fromTrans = curItem.transform;
		StartCoroutine(ProcessEffectFinished(pData));
	}

	private IEnumerator ProcessEffectFinished(DesignDanceEffectData pTargetData)
	{
		LeanTween.move(pTargetData.fromTrans.gameObject, pTargetData.toTrans.position, 0.3f);
		// Waits for the 0.3 s move tween to finish before the target slot is filled.
		yield return new WaitForSeconds(0.3f);
		gameData.initDanceListItemSignal.Dispatch(pTargetData.targetIndex, pTargetData.targetImage, pTargetData.targetAnimIndex, pTargetData.isAdvanced);

		GameObject.Destroy(pTargetData.fromTrans.gameObject);
		pTargetData = null;

		// Drops that finish after leaving the design step do not re-enable the next button.
		if(isSelfStep == true)
		{
			gameData.checkDesignDanceOverSignal.Dispatch();
		}
	}

	/// <summary>
	/// Blocks input with the shield, shows a hand over the first skill cell, and waits until the
	/// recorded teach step is changed by other code.
	/// </summary>
	private IEnumerator StartShowDragTip()
	{
		gameData.IsTeachStep = true;
		tipShield.SetActive(true);
		yield return new WaitForSeconds(0.3f);

		GridLayoutGroup pGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
		// Raycasts on the grid are off for the whole tutorial and turned back on only at its end.
		pGrid.GetComponent<Image>().raycastTarget = false;
		secondStep.SetActive(true);

		secondHandParent.transform.position = pGrid.transform.GetChild(0).position;
		secondHandParent.SetActive(true);

		float pHandTimeDuration = 0;
		while(recordStateModel.ShowTeachStep == 0)
		{
			yield return new WaitForEndOfFrame();
			if(pHandTimeDuration < Time.time)
			{
				pHandTimeDuration = Time.time + 1.0f;
			}
		}
		secondHandParent.SetActive(false);
		secondStep.SetActive(false);
		// The shield is brought to the front for one frame before it is hidden.
		tipShield.transform.SetAsLastSibling();
		yield return new WaitForEndOfFrame();
		tipShield.SetActive(false);

		gameData.IsTeachStep = false;
		pGrid.GetComponent<Image>().raycastTarget = true;
	}

	public void ArrawLeftButtonClicked()
	{
		// Subtracting a full 1 and clamping always lands on 0, so this jumps straight to the start
		// of the list; the right arrow likewise jumps to the end.
		skillScrollRect.horizontalNormalizedPosition = Mathf.Clamp(skillScrollRect.horizontalNormalizedPosition - 1f, 0, 1);
	}

	public void ArrawRighttButtonClicked()
	{
		skillScrollRect.horizontalNormalizedPosition = Mathf.Clamp(skillScrollRect.horizontalNormalizedPosition + 1f, 0, 1);
	}

	private void CreateSkillUIs()
	{
		RemoveSkillUIs();

		// The loaded prefab's skill items get the current skating type before instantiation, so
		// the instance copies that value.
		skillListParent = Resources.Load<GameObject>("UIPrefabs/skillListParent");

		List<DesignDanceSkillItemView> skillItemList = new List<DesignDanceSkillItemView>(skillListParent.GetComponentsInChildren<DesignDanceSkillItemView>());
		skillItemList.ForEach(item => {
			item.skatingType = gameData.curSkatingType;
		});

		skillListParent = GameObject.Instantiate<GameObject>(skillListParent);
		skillListParent.transform.SetParent(transform);
		skillListParent.transform.SetSiblingIndex(4);
		// Starts at the hidden height so the step tween slides it up into view.
		skillListParent.transform.localPosition = new Vector3(0, -hidePosY, 0);
		skillListParent.transform.localScale = Vector3.one;

		var skillListCanvusScaler = skillListParent.GetComponentInParent<CanvasScaler>();
		var skillListAreaWidth = skillListCanvusScaler.GetComponent<RectTransform>().GetWidth();

		var skillListScorllRect = skillListParent.GetComponentInChildren<ScrollRect>();
		skillListScorllRect.GetComponent<RectTransform>().SetWidth(skillListAreaWidth);

		var gridGroup = skillListParent.GetComponentInChildren<GridLayoutGroup>();
		// Content width is cells times cell width, plus spacing between cells, plus 20 padding per
		// side; five 200-wide cells with spacing 20 give 1000 + 80 + 40 = 1120.
		var listContentWidth = gridGroup.cellSize.x * gridGroup.transform.childCount + gridGroup.spacing.x * (gridGroup.transform.childCount - 1) + 2 * 20;
		gridGroup.GetComponent<RectTransform>().SetWidth(listContentWidth);
		gridGroup.GetComponent<RectTransform>().localPosition = Vector3.right * listContentWidth;
		
		skillListScorllRect.horizontalNormalizedPosition = 0;
		skillScrollRect = skillListScorllRect;
	}

	private void RemoveSkillUIs()
	{
		if(skillListParent != null)
		{
			// Destroy takes effect at the end of the frame, so the old list can briefly coexist
			// with a new one.
			GameObject.Destroy(skillListParent);
		}
	}

	/// <summary>
	/// Holds a screen position, a texture and an animation index for one skill; instances go into
	/// listDanceSkillDatas.
	/// </summary>
	class DanceSkillData
	{
		public Vector2 targetScreenPos;
		public Texture2D targetUITexture;
		public int targetAnimIndex;
		public DanceSkillData(Vector2 pPos, Texture2D pTexture,int pIndex)
		{
			this.targetScreenPos = pPos;
			this.targetUITexture = pTexture;
			this.targetAnimIndex = pIndex;
		}
	}
}
