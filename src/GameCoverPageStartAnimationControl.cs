/*
 * Pulses an object's scale between m_MaxScale and 1 with an endless ping-pong tween, stopping
 * while it is pressed and restarting on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameCoverPageStartAnimationControl : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    [SerializeField]
    private float m_MaxScale = 1.2f;
    private float mScaleTime = 1f;


    private void Start()
    {
        transform.localScale = Vector3.one * m_MaxScale;
        Aimation();
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        LeanTween.cancel(gameObject);
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Aimation();

    }

    private void Aimation()
    {
        LeanTween.cancel(gameObject);
        // Cancelling first keeps tweens from stacking.
        LeanTween.scale(gameObject, Vector3.one, mScaleTime).setRepeat(int.MaxValue).setLoopPingPong();
    }



}
