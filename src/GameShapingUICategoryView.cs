/*
 * A category tab button. Clicking it plays a sound and dispatches its selfName on the press and
 * selection signals of GameData. Every instance listens to the selection signal: each one whose
 * selfName matches switches to its selected sprites, and every other one switches back to the
 * sprites it had at registration. A separate UI category signal resets each instance to
 * unselected. The sprites are read in OnRegister, so those signals must not reach the button
 * before it registers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

public class GameShapingUICategoryView : GameView,IPointerClickHandler
{
	[Inject]
	public GameData gameData { get; set; }

	[Inject]
	public SoundManager soundManager { get; set; }


	[UnityEngine.SerializeField]
	private DanceStep targetDanceStep;

	/// <summary>
	/// Sprite captured from the Image in OnRegister and restored whenever the button is unselected.
	/// </summary>
	private Sprite recordSprite;
	public Sprite selectSprite;

	private Image targetImage;
	private bool isSelect;

	[UnityEngine.SerializeField]
	private string selfName = string.Empty;

	private Image contentImage;

	private Sprite recordContentSprite;
	public Sprite selectContentSprite;

	/// <summary>
	/// Expects an Image on this object and an Image on its first child; GetChild(0) throws if the
	/// object has no children.
	/// </summary>
	protected override void OnRegister ()
	{
		base.OnRegister ();
		gameData.curShapingCategorySelectSignal.AddListener (OnButtonSelectedEvent);
		CocoSignals.UICategoryButtonSelectSignal.AddListener (CategoryButtonSelectEvent);

		// Capturing the starting sprites here is the only record of the unselected look, so it
		// must happen before any select or deselect.
		targetImage = GetComponent<Image> ();
		recordSprite = targetImage.sprite;

		contentImage = this.transform.GetChild (0).GetComponent<Image> ();
		recordContentSprite = contentImage.sprite;
	}

	protected override void OnUnRegister ()
	{
		gameData.curShapingCategorySelectSignal.RemoveListener (OnButtonSelectedEvent);
		CocoSignals.UICategoryButtonSelectSignal.RemoveListener (CategoryButtonSelectEvent);
		base.OnUnRegister ();
	}

    public void OnPointerClick (PointerEventData eventData)
	{
		OnClick ();
	}

    public bool enableClick = true;

    /// <summary>
    /// Returns early when clicks are disabled or the button is already selected, so clicking the
    /// active tab neither replays the sound nor re-dispatches. The press signal is sent before the
    /// selection signal.
    /// </summary>
    public void OnClick()
    {
        if (!enableClick)
        {
            return;
        }

        if (isSelect)
        {
            return;
        }

		soundManager.PlaySound (CustomSoundMapping.Map.CategoryButtonClick, SoundLayer.Main);

        gameData.curDanceButtonUIPressSignal.Dispatch(selfName);

        gameData.curShapingCategorySelectSignal.Dispatch (selfName);
    }

	/// <summary>
	/// Null or empty names leave the state untouched; otherwise every listening instance recomputes
	/// isSelect, so a previous selection is cleared as soon as another name arrives.
	/// </summary>
	private void OnButtonSelectedEvent(string pTargetName)
	{
		if (string.IsNullOrEmpty (pTargetName)) {
			return;
		}
		isSelect = (pTargetName == selfName);
		SetSelectStatus (isSelect);
	}

	/// <summary>
	/// Any UI category selection unselects this button, whatever data it carries.
	/// </summary>
	private void CategoryButtonSelectEvent(CocoUICategoryData pTargetData){
		isSelect = false;
		SetSelectStatus(isSelect);
	}

	/// <summary>
	/// SetNativeSize resizes each Image to its new sprite. The content child is shifted to local x
	/// 5 when selected and 13 when not.
	/// </summary>
	private void SetSelectStatus(bool isNewSelect){
		targetImage.sprite = isNewSelect ? selectSprite : recordSprite;
		targetImage.SetNativeSize ();
		var pLocalVec = targetImage.transform.localPosition;
		pLocalVec.x = isNewSelect ? 0 : 0;
		targetImage.transform.localPosition = pLocalVec;

		contentImage.sprite = isNewSelect ? selectContentSprite : recordContentSprite;
		contentImage.SetNativeSize ();

		var pContentLocalVec = contentImage.transform.localPosition;
		pContentLocalVec.x = isNewSelect ? 5 : 13;
		contentImage.transform.localPosition = pContentLocalVec;
	}
}
