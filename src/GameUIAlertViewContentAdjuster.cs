/*
 * Fills an alert's title, message and button labels and lays the buttons out: with a null or empty
 * second label, button two's parent is hidden and button one is centred at x 0; otherwise the
 * parents sit at -buttonOffsetX and +buttonOffsetX, e.g. -112 and 112 by default, both using
 * button one's y and z.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIAlertViewContentAdjuster : MonoBehaviour
{
    public Text title;
    public Text message;

    public Text buttonOne;
    public Text buttonTwo;

    public float buttonOffsetX = 112f;

    public void UpdateContent (string pTitle, string pMessage, string pButtonOne, string pButtonTwo)
    {
        title.text = pTitle;
        message.text = pMessage;
        buttonOne.text = pButtonOne;
        buttonTwo.text = pButtonTwo;

        Transform buttonOneParent = buttonOne.transform.parent;
        Transform buttonTwoParent = buttonTwo.transform.parent;

        if (string.IsNullOrEmpty (pButtonTwo)) {
            buttonTwoParent.gameObject.SetActive (false);
            Vector3 correctAxis = buttonOneParent.localPosition;
            correctAxis.x = 0;
            buttonOneParent.localPosition = correctAxis;
        } else {
            buttonTwoParent.gameObject.SetActive (true);
            Vector3 oneAxis = buttonOneParent.localPosition;
            oneAxis.x = -buttonOffsetX;
            buttonOneParent.localPosition = oneAxis;

            oneAxis.x = buttonOffsetX;
            buttonTwoParent.localPosition = oneAxis;
        }
    }
}
