/*
 * Runs an age-gate popup with a looping vertical wheel of age items built from a prefab; the item
 * nearest the centre becomes the chosen age. Each item's GameAgeGateDragView, and the
 * background's, relay pointer events here. Drags move every item directly, while clicks, arrow
 * buttons and drag release offset the dragRolerTrans marker; Update glides the marker back to rest
 * and moves all items by the same amount. CheckoutItemPos wraps items to the other end, and
 * SetCurAge reads the centred item's targetAge into curAge. The OK signal or the back key stores
 * the age through SetAge, which records it, logs it and scales the popup away.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using TabTale.Plugins.PSDK; 
using TabTale;


public class GameAgeGateManagerView : GameView, IBackButtonListener
{
	[Inject]
	public GameRecordStateModel 	recordStateModel { get; set;}	

	[Inject]
	public GameMainController			mainController				{ get; set; }

	/// <summary>
	/// These are the wheel's bounds and default; curAge also holds the live selection, is set to -1
	/// while building, and is then read from the centred item.
	/// </summary>
	public int 			maxAge = 99;
	public int 			minAge;
	public int 			curAge = 26;

	public float 		itemSizeY = 60;
	public float 		clickScrollSpeed = 15f;
	public float 		dragScrollSpeed = 15f;
	public GameObject 	scaleParent;
	public GameObject 	scrollRect;
	public GameObject 	itemPrefab;
	private Transform 	itemUIParent;
	public Transform 	dragRolerTrans;
	public GameObject 	disableOkButton;
	public GameObject 	imageBgUI;
	
	private List<GameObject> ageGateItemList = new List<GameObject>();

	private float 		limitPosY;
	private float 		totalLengthY;
	private Camera 		uiCamera;
	private Vector3 	recrodPos = Vector2.zero;
	private Vector2 	startDragPos = Vector3.zero;
	
	private AudioSource m_DragAudio;	
	
	public float		dragFactor = 10;


	[Inject]
	public BackButtonService	backButtonService					{ get; set; }

	[Inject]
	public SoundManager			soundManager						{ get; set; }

	[Inject] 
	public GamePluginManager 		pluginManager 						{ get; set; }

	private bool 		setDefaultAge;
	private bool 		isDragItems;
	private bool 		clickToScrollItems;
	private bool 		dragToScrollitems;
	private float 		dragEndSpeed;
	private float 		startTime;
	private float 		distance;


	protected override void OnRegister ()
	{
		base.OnRegister();

		SubscribeToBackButtonEvent();

		TallenorSignals.tallenorUIButtonNameSignal.AddListener (ProcessNameButtonClick);

		if (scaleParent == null)
		{
			scaleParent  = gameObject;
		}
		itemUIParent = scrollRect.transform;
		m_DragAudio = gameObject.AddComponent<AudioSource> ();
		m_DragAudio.playOnAwake = false;
		m_DragAudio.clip = Resources.Load<AudioClip> ("Sounds/roll");
		m_DragAudio.loop = false;

		InitAgeItems ();
		AppearView ();

		pluginManager.LogEvent("Age_Gate_Impression");
	}

	protected override void OnUnRegister ()
	{
		itemPrefab = null;
		scrollRect = null;
		scaleParent = null;

		for (int i = 0; i < ageGateItemList.Count; i++ )
		{
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onClickSignal.RemoveListener (onClickEvent);
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onBeginDragSignal.RemoveListener (onBeginDragEvent);
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onDragSignal.RemoveListener (onDragEvent);
			ageGateItemList[i].GetComponent<GameAgeGateDragView>().onEndDragSignal.RemoveListener (onEndDragEvent);
		}
		imageBgUI.GetComponent<GameAgeGateDragView>().onBeginDragSignal.RemoveListener (onBeginDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onDragSignal.RemoveListener (onDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onEndDragSignal.RemoveListener (onEndDragEvent);

		UnSubscribeFromBackButtonEvent();

		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener (ProcessNameButtonClick);
		
		base.OnUnRegister ();
	}

		

	void Start ()
	{
		uiCamera = GetComponentInParent<Camera> ();
		// The background relays drags but not clicks, so dragging empty space also scrolls the
		// wheel.
		imageBgUI.GetComponent<GameAgeGateDragView>().onBeginDragSignal.AddListener (onBeginDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onDragSignal.AddListener (onDragEvent);
		imageBgUI.GetComponent<GameAgeGateDragView>().onEndDragSignal.AddListener (onEndDragEvent);
	}

	private void ProcessNameButtonClick(string pName)
	{
		switch (pName) 
		{
			case "AgeGateOK":
				SetAge (curAge);
				break;
		
			case "AgeGateUp":
				onClickArrawButton (false);
				break;

			case "AgeGateDown":
				onClickArrawButton (true);
				break;
		case "skip":
			// Skip records a fixed age of 11 instead of the wheel's value.
			SetAge (11);
			break;
		}
	}

	
	private void SetAge(int pAge)
	{
		recordStateModel.SetData(mainController.AgeGateAgeKey, pAge);
		recordStateModel.SetData(mainController.AgeGatePopupKey, mainController.AgeGatePopupKey);
		// The birth year is the current year minus the age, so age 26 gives a year 26 years before
		// the current one.
		PSDKMgr.Instance.GetAudience().SetBirthYear(DateTime.Now.Year - pAge);

		pluginManager.LogEvent("Age", "Age", pAge.ToString());
		if (pAge <= 13)
		{
			pluginManager.LogEvent("Age_less_than_or_equal_13");
		}
		else
		{
			pluginManager.LogEvent("Age_more_than_13");
		}

		DisappearView();
	}

	private void AppearView()
	{
		scaleParent.transform.localScale = Vector3.zero;
		LeanTween.scale (scaleParent, Vector3.one, 0.4f).setIgnoreTimeScale (true).setEase (LeanTweenType.easeOutBack);
	}

	public void DisappearView()
	{
		// Scales to zero over 0.4 s regardless of time scale, then closes the modal through its
		// AppModalView.
		LeanTween.scale(scaleParent, Vector3.zero, 0.4f).setIgnoreTimeScale (true).setEase (LeanTweenType.easeInBack).setOnComplete(GetComponent<AppModalView>().Close);
	}

	private void InitAgeItems()
	{
		// Keeps the requested default, then marks curAge unset until SetCurAge reads the centred
		// item.
		int realCurAge = curAge;
		curAge = -1;
        for (int i = minAge; i <= maxAge; i++)
        {
        	GameObject newItem = Instantiate(itemPrefab) as GameObject;
        	newItem.name = itemPrefab.name + "_" + i;
			newItem.transform.SetParent(itemUIParent);
        	newItem.transform.localScale = Vector3.one;
			newItem.GetComponent<RectTransform>().SetHeight(itemSizeY);
			ageGateItemList.Add(newItem);
			int age = i;
            // Items are placed from the running count: with curAge 26 and itemSizeY 60, the first
            // item sits at y 1500 and each later one 60 lower.
            newItem.transform.localPosition = Vector3.up * itemSizeY * (realCurAge - ageGateItemList.Count);
			// On the first build limitPosY and totalLengthY are still zero, so this call only
			// styles the item; the pass after the limits are set does the wrapping.
			CheckoutItemPos(newItem);
			Text ageText = newItem.GetComponentInChildren<Text> ();
			ageText.text = age.ToString();
			// The item reached at the default age becomes a "--" placeholder with targetAge -1,
			// and i-- makes the next pass create that real age; the flag allows only one
			// placeholder.
			if (!setDefaultAge && i == realCurAge)
			{
				age = -1;
				ageText.text = "--";
				i--;
				setDefaultAge = true;
			}
			newItem.GetComponent<GameAgeGateDragView>().targetAge = age;
			newItem.GetComponent<GameAgeGateDragView>().onClickSignal.AddListener (onClickEvent);
			newItem.GetComponent<GameAgeGateDragView>().onBeginDragSignal.AddListener (onBeginDragEvent);
			newItem.GetComponent<GameAgeGateDragView>().onDragSignal.AddListener (onDragEvent);
			newItem.GetComponent<GameAgeGateDragView>().onEndDragSignal.AddListener (onEndDragEvent);

			// Creation stops after age 81, whose label becomes "80+" while its targetAge stays 81,
			// so maxAge only matters when it is below that.
			if (i > 80)
			{
				ageText.text = "80+";
				break;
			}
        }
		// These are the wrap limits: with default fields the loop makes 83 items, which gives
		// limitPosY (83+2)*60*0.5 = 2550 and a loop length of 83*60+1 = 4981.
		limitPosY = (ageGateItemList.Count + 2) * itemSizeY * .5f;
		totalLengthY = ageGateItemList.Count * itemSizeY + 1;
		dragRolerTrans.localPosition = Vector3.zero;
		SetCurAge ();
		
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			CheckoutItemPos(ageGateItemList[i]);
		}
    }

	public void SaveAgeGate()
	{

	}

	void Update () 
	{
		if (clickToScrollItems)
		{
			Vector3 pastPos = dragRolerTrans.position;
			// A lerp factor of deltaTime*speed moves the marker a fraction of its remaining offset
			// each frame, for example 0.016*15 = 0.24, and it snaps to zero once within 0.05.
			dragRolerTrans.localPosition = Vector3.Lerp(dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * clickScrollSpeed);
			if (Mathf.Abs(dragRolerTrans.localPosition.y) < .05f)
			{
				dragRolerTrans.localPosition = Vector3.zero;
				clickToScrollItems = false;
			}

			// Items shift by the marker's world movement this frame, so the item the marker was
			// placed on ends where the marker comes to rest.
			float dragDis = dragRolerTrans.position.y - pastPos.y;
			for (int i = 0; i < ageGateItemList.Count; i++)
			{
				ageGateItemList[i].transform.position += Vector3.up * dragDis;
				CheckoutItemPos(ageGateItemList[i]);
			}
			SetCurAge ();
		}
		if (dragToScrollitems)
		{
			Vector3 pastPos = dragRolerTrans.position;
			dragRolerTrans.localPosition = Vector3.Lerp(dragRolerTrans.localPosition, Vector3.zero, Time.deltaTime * dragScrollSpeed);
			if (Mathf.Abs(dragRolerTrans.localPosition.y) < .05f)
			{
				dragRolerTrans.localPosition = Vector3.zero;
				dragToScrollitems = false;
			}
			float dragDis = dragRolerTrans.position.y - pastPos.y;
			for (int i = 0; i < ageGateItemList.Count; i++)
			{
				ageGateItemList[i].transform.position += Vector3.up * dragDis;
				CheckoutItemPos(ageGateItemList[i]);
			}
			SetCurAge ();
		}
	}


	private void onClickArrawButton(bool pIsUp)
	{
		// With pIsUp true the marker is offset one slot down; as Update returns it to zero, every
		// item rises by itemSizeY, which is 60 by default.
		Vector3 dragEndTarPos = pIsUp ? Vector3.down * itemSizeY : Vector3.up * itemSizeY;
		dragRolerTrans.localPosition += dragEndTarPos;
		dragToScrollitems = false;
		clickToScrollItems = true;
	}

	private void onClickEvent(GameObject pSelectItem)
	{
		dragToScrollitems = false;
		// An item already at y 0 needs no glide; any other clicked item gets the marker placed on
		// it, so Update brings that item to the centre.
		clickToScrollItems = (pSelectItem.transform.localPosition.y == 0 ? false : true);
		dragRolerTrans.position = pSelectItem.transform.position;
	}

	private void onBeginDragEvent(PointerEventData eventData)
	{
		dragToScrollitems = false;
		isDragItems = true;
		recrodPos = eventData.position;
		startDragPos = eventData.position;
		startTime = Time.time;
		clickToScrollItems = false;
	}
	
	private void onDragEvent(PointerEventData eventData)
	{
		// Both points go through the UI camera, so the vertical world distance, not pixels, is
		// added to every item.
		Vector3 pastPosition = uiCamera.ScreenToWorldPoint (recrodPos);
		Vector3 curPosition = uiCamera.ScreenToWorldPoint (eventData.position);
		
		Vector3 DisDraggedPos =  Vector3.up * (curPosition.y - pastPosition.y);
		
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			ageGateItemList[i].transform.position += DisDraggedPos;
			CheckoutItemPos(ageGateItemList[i]);
			SetItemScaleAndColor (ageGateItemList[i]);
		}
		recrodPos = eventData.position;
	}
	
	private void onEndDragEvent(PointerEventData eventData)
	{
		isDragItems = false;
		// A fling sets the marker offset to the last frame's vertical pointer delta times
		// dragFactor, so a delta of 8 with factor 10 puts the marker at y -80.
		dragEndSpeed = eventData.delta.y * dragFactor;
		Vector3 dragEndTarPos = Vector3.down *  dragEndSpeed;
		dragRolerTrans.localPosition = dragEndTarPos;

		float dis = float.MaxValue;
		Transform targetTrans = null;
		// The marker is then snapped to the item nearest it in world y, so the glide lands on a
		// whole item.
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			float curdis = Mathf.Abs(ageGateItemList[i].transform.position.y - dragRolerTrans.position.y);
			if (curdis < dis)
			{
				dis = curdis;
				targetTrans = ageGateItemList[i].transform;
			}
		}
		dragRolerTrans.position = targetTrans.position;
		dragToScrollitems = true;
	}

	private void CheckoutItemPos(GameObject pItem)
	{
		// Items beyond plus or minus limitPosY jump by the loop length to the opposite end, which
		// turns the list into a ring.
		if (pItem.transform.localPosition.y < -limitPosY)
		{
			pItem.transform.localPosition += Vector3.up * totalLengthY;
		}
		else if (pItem.transform.localPosition.y > limitPosY)
		{
			pItem.transform.localPosition -= Vector3.up * totalLengthY;
		}
		
		SetItemScaleAndColor (pItem);
	}

	private void SetItemScaleAndColor(GameObject pItem)
	{
		Vector3 minScale = Vector3.one * 1.2f;
		Vector3 MaxScale = Vector3.one;
		// The factor runs from 0 at the centre to 1 at one slot away: y 30 with itemSizeY 60 gives
		// 0.5, a text scale of 1.1 and a colour halfway from white to the blue.
		float   factor   = Mathf.Clamp(Mathf.Abs(pItem.transform.localPosition.y) / itemSizeY, 0f, 1f);
		Vector3 curScale = minScale - (minScale - MaxScale) * factor;
		pItem.GetComponentInChildren<Text>().transform.localScale = curScale;

		Color minColor = Color.white;
		Color MaxColor = new Color(.24528302f, .796875f, 1f, 1f);
		Color curColor = minColor - (minColor - MaxColor) * factor;
		pItem.GetComponentInChildren<Text>().color = curColor;
	}

	private void SetCurAge()
	{
		float dis = float.MaxValue;
		GameObject disGO = null;
		for (int i = 0; i < ageGateItemList.Count; i++)
		{
			float curdis = Mathf.Abs(ageGateItemList[i].transform.localPosition.y);
			if (curdis < dis)
			{
				dis = curdis;
				disGO = ageGateItemList[i];
			}
		}
		if (disGO == null)
			return;
		curAge = disGO.GetComponent<GameAgeGateDragView>().targetAge;
		// The placeholder's -1 activates disableOkButton.
		disableOkButton.SetActive(curAge < 0);
	}

	private void PlayAudio()
	{
		if (soundManager.IsLayerMuted (SoundLayer.Music) || m_DragAudio == null || m_DragAudio.isPlaying)
			return;
		m_DragAudio.Play ();
	}
	
	private void StopAudio()
	{
		m_DragAudio.Stop ();
	}

	public void SubscribeToBackButtonEvent () 
	{
		backButtonService.AddListener (this);
	}
	
	public void UnSubscribeFromBackButtonEvent () 
	{
		backButtonService.RemoveListener (this);
	}

	public bool HandleBackButtonPress() 
	{
		// Ages above 12 confirm through the same OK signal path and return true; otherwise it
		// returns false and leaves the press unhandled by this view.
		if(curAge > 12)
		{
			TallenorSignals.tallenorUIButtonNameSignal.Dispatch ("AgeGateOK");
			DisappearView();

			return true;
		}
		else
		{
			return false;
		}
	}
}
