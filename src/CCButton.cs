/*
 * A UI button that sends pointer press and release to an overridable hook, and sends a completed
 * click to the onClick callback with itself as the argument. Its ID is set in the inspector and is
 * read-only in code. Subclasses override Start and OnButtonPress, which do nothing here.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CCButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    [SerializeField]
    private GameButtonID m_ButtonID;
    public Action<CCButton> onClick;

    public GameButtonID ButtonID
    {
        get { return m_ButtonID; }
    }

    protected virtual void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnButtonPress(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnButtonPress(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
            onClick(this);
    }

    protected virtual void OnButtonPress(bool press)
    {
    }
}
