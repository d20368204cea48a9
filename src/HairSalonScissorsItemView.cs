/*
 * Lets the player drag a scissors icon over the character to cut four hair regions. Beginning a
 * drag hides the icon, stops the idle animations and loads the 3D scissors once. Each drag event
 * places the scissors on a fixed world plane under the pointer. Entering a region not yet cut
 * dispatches its number through putDownHairSignal and replays the snip animation. When the snip
 * that completes all four regions ends, dragging is disabled, the scene manager is told the step
 * is done, and the model is removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;


public class HairSalonScissorsItemView : GameView, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Camera UICamera;

    public Transform itemObjParent;

    [Inject]
    public HairSalonPutdownHairSignal putDownHairSignal { get; set; }
    
    [Inject]
    public SoundManager soundManager { get; set; }

    [SerializeField]
    private Vector3 m_Offset = Vector3.zero;

    private GameObject itemObj;

    /// <summary>
    /// Cleared after all four cuts, making later begin-drag and drag events do nothing.
    /// </summary>
    public bool isCanDrag=true;

    /// <summary>
    /// Names of regions already cut, so each region dispatches only once; a count of 4 means the
    /// step is finished.
    /// </summary>
    private List<string> cutHairList=new List<string>();

    private Animation scissorsAnim;
    private Coroutine scissorsAnimCoroutine;
    
    protected override void Start()
    {
        base.Start();
        UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
    }

    protected override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isCanDrag)
        {
            return;
        }
        // Dispatching false makes the scene manager snap to Idle and stop its idle loop while
        // cutting.
        TallenorSignals.SalonPlayIdleAniSignal.Dispatch(false);
        Load3DItem();
        transform.GetComponent<UnityEngine.UI.Image>().enabled = false;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isCanDrag)
        {
            return;
        }
        if (itemObj != null)
        {
            itemObj.SetActive(true);
        }
        MoveTransform(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (itemObj != null)
        {
            itemObj.SetActive(false);
        }
        transform.GetComponent<UnityEngine.UI.Image>().enabled = true;
    }

    /// <summary>
    /// Loads the scissors prefab on the first drag only and reuses it after that. It stays hidden
    /// until the first OnDrag activates it.
    /// </summary>
    private void Load3DItem()
    {
        if (itemObj == null)
        {
            itemObj=CCLoad.LoadGameObject("salon_scissors",itemObjParent);
            scissorsAnim = itemObj.GetComponent<Animation>();
            itemObj.SetActive(false);
        }
        else
        {
            itemObj.SetActive(false);
        }
    }

    

    /// <summary>
    /// Intersects the pointer ray with the plane z = -0.23. For an origin at z = -2 with direction
    /// z of 1, the distance is 1.77, which lands the point on the plane. The point is then raised
    /// to y 0.15 if lower, and m_Offset shifts only the model. Region tests use the point without
    /// the offset.
    /// </summary>
    private void MoveTransform(PointerEventData eventData)
    {
        Ray theRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        float z = (-0.23f - theRay.origin.z) / theRay.direction.z;
        Vector3 pos = theRay.GetPoint(z) ;
        if (pos.y < 0.15f)
        {
            pos.y = 0.15f;
        }
        itemObj.transform.position = pos;
        itemObj.transform.position += m_Offset;

        //头发1
        if (pos.x > -0.03f && pos.x < 0f && 
            pos.y >1.03f && pos.y <1.075f && !cutHairList.Contains("hair_01"))
        {
            // Each hit stops any snip still running and restarts it, so the four-cut check runs
            // after the snip that follows the last hit.
            putDownHairSignal.Dispatch(1);
            cutHairList.Add("hair_01");
            if (scissorsAnimCoroutine!=null)
            {
                scissorsAnim.Stop();
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine=StartCoroutine(PlayScissorsAnim(eventData));
        }
        
        //头发2
        if (pos.x > -0.03f && pos.x < 0.00f && 
            pos.y >0.96f && pos.y <1.02f && !cutHairList.Contains("hair_02"))
        {
            putDownHairSignal.Dispatch(2);
            cutHairList.Add("hair_02");
            if (scissorsAnimCoroutine!=null)
            {
                scissorsAnim.Stop();
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine=StartCoroutine(PlayScissorsAnim(eventData));

        }
        
        //头发3
        if (pos.x > 0.086f && pos.x < 0.12f && 
            pos.y >0.98f && pos.y <1.024f && !cutHairList.Contains("hair_03"))
        {
            
            putDownHairSignal.Dispatch(3);
            cutHairList.Add("hair_03");
            if (scissorsAnimCoroutine!=null)
            {
                scissorsAnim.Stop();
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine=StartCoroutine(PlayScissorsAnim(eventData));

        }
        
        //头发4
        if (pos.x > 0.03f && pos.x < 0.066f && 
            pos.y >0.92f && pos.y <1.07f && !cutHairList.Contains("hair_04"))
        {
            putDownHairSignal.Dispatch(4);
            cutHairList.Add("hair_04");
            if (scissorsAnimCoroutine!=null)
            {
                scissorsAnim.Stop();
                StopCoroutine(scissorsAnimCoroutine);
            }
            scissorsAnimCoroutine=StartCoroutine(PlayScissorsAnim(eventData));

        }
    }

    /// <summary>
    /// Plays the scissors animation and its sound, waits until the scissors clip stops, then stops
    /// the sound.
    /// </summary>
    private IEnumerator PlayScissorsAnim(PointerEventData eventData)
    {
        scissorsAnim.Play();
        soundManager.PlaySound(new List<string>(){"hair_scissors1"},SoundLayer.Main,true);
        while (scissorsAnim.IsPlaying("scissors"))
        {
             yield return new WaitForEndOfFrame();
        }
        soundManager.StopSound(new List<string>(){"hair_scissors1"},SoundLayer.Main);
        // After the fourth region, this dispatches the pay-item signal, which the scene manager
        // handles in ChangeChangeNextItem(true). OnEndDrag is called here to show the icon again.
        if (cutHairList.Count == 4)
        {
            isCanDrag = false;
            TallenorSignals.SalonPayItemAnimationSignal.Dispatch(true);
            Object.Destroy(itemObj);
            OnEndDrag(eventData);
        }
    }
}
