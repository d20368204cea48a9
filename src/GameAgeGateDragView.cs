/*
 * Relays clicks and drags on one age-gate element through four signals, and holds the targetAge
 * that the wheel manager assigns and reads back. A drag sets a flag so that a click arriving after
 * it is swallowed, and enableClick can switch clicks off. All signal listeners are removed when
 * the view unregisters.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
using TabTale;

public class GameAgeGateDragView : GameView, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public bool		enableClick = true;
	public int		targetAge;
	
	private bool	haveDraged;

	public Signal<GameObject>			onClickSignal = new Signal<GameObject> ();
	public Signal<PointerEventData>		onBeginDragSignal = new Signal<PointerEventData> ();
	public Signal<PointerEventData>		onDragSignal = new Signal<PointerEventData> ();
	public Signal<PointerEventData>		onEndDragSignal = new Signal<PointerEventData> ();

	protected override void OnRegister ()
	{
		base.OnRegister ();
	}

	protected override void OnUnRegister ()
	{
		onClickSignal.RemoveAllListeners ();
		onBeginDragSignal.RemoveAllListeners ();
		onDragSignal.RemoveAllListeners ();
		onEndDragSignal.RemoveAllListeners ();
		base.OnUnRegister ();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// A drag leaves this flag set, so the next click is ignored once and the flag is cleared
		// for later clicks.
		if (haveDraged)
		{
			haveDraged = false;
			return;
		}
		if (!enableClick)
			return;
		onClickSignal.Dispatch (gameObject);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		haveDraged = true;
		onBeginDragSignal.Dispatch (eventData);
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		onDragSignal.Dispatch (eventData);
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		onEndDragSignal.Dispatch (eventData);
	}
}
