/*
 * Animates the drag hint. showGesture pivots the image near its top-left, sizes it natively and
 * tweens it to endPos over one second, repeating, and stopC cancels the tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMakeupGesture : MonoBehaviour
{

	void Start ()
    {

    }

    public void showGesture(Vector3 endPos)
    {
        Image _img = transform.GetComponent<Image>();
        _img.rectTransform.pivot = new Vector2(0.1f, 1);
        _img.SetNativeSize();
        LeanTween.move(gameObject, endPos, 1).setRepeat(int.MaxValue);
    }

    public void stopC()
    {
        LeanTween.cancel(gameObject);
    }


}
