/*
 * Lets the user drag a UI medal onto a target. Pressing enlarges it, releasing shrinks it, and
 * dragging moves it to the pointer plus an offset. Once it enters a box around targetPoint, it is
 * hidden and a "MeddalDragFinished" button-name signal is dispatched. Ending a drag snaps it back
 * to its local origin.
 */
using UnityEngine;
using TabTale;
using UnityEngine.EventSystems;

public class ShowDragMedalUIView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	[Inject]
	public GameData gameData{ get; set; }

	public Transform targetPoint;
	/// <summary>
	/// Full width and height of the trigger box in targetPoint's local space; half of each is
	/// compared, so (350, 400) means inside when |x| &lt; 175 and |y| &lt; 200.
	/// </summary>
	public Vector2 triggerVec  = new Vector2 (350f, 400f);
	public Vector3 offsetPos = new Vector3(-50f, 50f, 0f);

	private Camera uiCamera;
	private EventSystem uiEventSystem;
	private Vector3 recordPos = Vector3.zero;

	protected override void Start()
	{
		base.Start();
		this.uiCamera = this.GetComponentInParent<Camera>();
		this.uiEventSystem = EventSystem.current;

	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister ();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.transform.localScale = Vector3.one * 0.4f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		this.transform.localScale = Vector3.one * 0.3f;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
		this.transform.position = this.uiCamera.ScreenToWorldPoint(eventData.position);
		// offsetPos is taken in the medal's own local space, so the medal's rotation and scale
		// also apply to the shift.
		this.transform.position = this.transform.TransformPoint(this.offsetPos);
		Vector3 distanceVec = this.targetPoint.InverseTransformPoint(this.transform.position);
		if(Mathf.Abs(distanceVec.x) < Mathf.Abs(this.triggerVec.x * 0.5f) 
			&& Mathf.Abs(distanceVec.y) < Mathf.Abs(this.triggerVec.y * 0.5f))
		{
			// This runs on every drag event while the medal is inside the box, so the signal can
			// be sent more than once per drag.
			this.uiEventSystem.enabled = false;
			this.transform.localScale = Vector3.zero;
			this.uiEventSystem.enabled = true;
			TallenorSignals.tallenorUIButtonNameSignal.Dispatch("MeddalDragFinished");
		}
	}
		
	public void OnEndDrag(PointerEventData eventData)
	{
		this.transform.localPosition = Vector3.zero;
	}
		

	
}
