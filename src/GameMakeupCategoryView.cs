/*
 * Runs one category tab in the makeup UI. At registration it caches the original sprites of its
 * own Image and of its first child's Image, then subscribes to the global category signals. A
 * click broadcasts the tab's category data, and every registered tab, this one included, compares
 * that data with its own category name and switches to either the selected sprites or the cached
 * ones. Selecting by name goes through the same click path, while a shaping-category selection
 * deselects the tab.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine.EventSystems;

public class GameMakeupCategoryView : GameView, IPointerClickHandler
{
	/// <summary>
	/// Background sprite captured at registration and put back whenever the tab is deselected.
	/// </summary>
	private Sprite recordSprite;
	public Sprite selectSprite;

	private	Image targetImage;

	[Inject]
	public TallenorUICategoryData selfCategoryData { get; set; } //UICateGory自身数据

    [Inject]
    public GameData gameData { get; set; }

	[Inject]
	public TabTale.SoundManager soundManager { get; set; }

	[Inject]
	public GamePlayerDressController dressController { get; set; }

	/// <summary>
	/// Set only by the signal handlers; while true, OnClick returns early, so clicking the selected
	/// tab neither replays the sound nor redispatches the signal.
	/// </summary>
	private bool isSelect = false;
	private Image contentImage;
	private Sprite recordContentSprite;
	public Sprite selectContentSprite;

	public GameMakeupCategoryView()
	{
		
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		targetImage = this.transform.GetComponent<Image>();
		recordSprite = targetImage.sprite;
		// Registration expects an Image on child 0 as well as on this object.
		contentImage = this.transform.GetChild (0).GetComponent<Image> ();
		recordContentSprite = contentImage.sprite;
        TallenorSignals.InitUICategoryButtonSignal.AddListener (GetCategoryData);
		TallenorSignals.UICategoryButtonSelectSignal.AddListener (CategoryButtonSelectEvent);
		TallenorSignals.UICategoryButtonSelectByNameSignal.AddListener (SelectByNameEvent);
        gameData.curShapingCategorySelectSignal.AddListener(ShapingUISelectEvent);
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister ();
        TallenorSignals.InitUICategoryButtonSignal.RemoveListener (GetCategoryData);
		TallenorSignals.UICategoryButtonSelectSignal.RemoveListener (CategoryButtonSelectEvent);
		TallenorSignals.UICategoryButtonSelectByNameSignal.RemoveListener (SelectByNameEvent);
        gameData.curShapingCategorySelectSignal.RemoveListener(ShapingUISelectEvent);
	}

	#region Interface Realization

	public void OnPointerClick (PointerEventData eventData)
	{
		OnClick();
	}
	#endregion

	public void OnClick() {
		if (isSelect) {
			return;
		}
		soundManager.PlaySound(CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main,false);
		dressController.mCharacterController.MakeCharacterFaceToCamera();
		// This tab receives its own dispatch through CategoryButtonSelectEvent, and that handler
		// is what marks it selected; OnClick never sets isSelect directly.
		TallenorSignals.UICategoryButtonSelectSignal.Dispatch(selfCategoryData);
		// Only tabs that target the MakeUp scene move the main camera, tweening it over 0.3
		// seconds.
		if (selfCategoryData.targetSceneId == GameSceneID.MakeUp) {
			LeanTween.moveLocal(Camera.main.gameObject,new Vector3(-0.08f,1.18f,0.65f),0.3f).setEase(LeanTweenType.easeOutQuad);
		}
	}

    /// <summary>
    /// 接受初始化静态数据
    /// </summary>
    /// <param name="pTargetData"></param>
    public void GetCategoryData(TallenorUICategoryData pTargetData)
    {
        selfCategoryData = pTargetData;
		// The listener removes itself, so each tab keeps the first payload dispatched after it
		// registered and ignores later init dispatches.
		TallenorSignals.InitUICategoryButtonSignal.RemoveListener (GetCategoryData);
    }

	#region EventHandle

	/// <summary>
	/// 在点击到某UI按钮时，所有UI状态需要改变
	/// </summary>
    /// <param name="pTargetData"></param>
	private void CategoryButtonSelectEvent(TallenorUICategoryData pTargetData) {
		// Matching is by name. If "Eye" is dispatched, a tab named "Eye" becomes selected and a
		// tab named "Lip" is deselected.
		bool tBool = pTargetData.categoryName == selfCategoryData.categoryName;
		isSelect = tBool;
		SetSelectStatus(isSelect);
	}

	private void SelectByNameEvent(string pName) {
		// Routed through OnClick, so the sound and dispatch are skipped when this tab is already
		// selected.
		if (pName == selfCategoryData.categoryName)
			OnClick();
	}

    private void ShapingUISelectEvent(string name)
    {
        // Any shaping selection clears this tab, whatever name it carries.
        isSelect = false;
        SetSelectStatus(isSelect);
    }
		
	private void SetSelectStatus(bool isNewSelect) {
        
		targetImage.sprite = isNewSelect ? selectSprite : recordSprite;
		// SetNativeSize resizes the RectTransform to the new sprite, so selected and normal
		// sprites may differ in size.
		targetImage.SetNativeSize ();
		Vector3 pos =  targetImage.transform.localPosition;
		pos.x = isNewSelect ? 0 : 0;
		targetImage.transform.localPosition = pos;
		contentImage.sprite = isNewSelect ? selectContentSprite : recordContentSprite;
		contentImage.SetNativeSize ();
		pos = contentImage.transform.localPosition;
		// The content icon sits at x 5 when selected and x 13 otherwise; y and z are kept.
		pos.x =isNewSelect ? 5 : 13;
		contentImage.transform.localPosition = pos;
	}
	#endregion

}
