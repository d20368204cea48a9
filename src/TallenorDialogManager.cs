using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TallenorDialogManager : MonoBehaviour
{
    public static TallenorDialogManager Instance;

    public GameObject introDialogLeft;
    public GameObject introDialogRight;
    public GameObject mentorDialogLeft;
    // a dialog is open until this time
    public float timeCount;

    void Awake()
    {
        Instance = this;
    }

    public void SetTxtContent(GameObject pDialog, string pText)
    {
        pDialog.GetComponentInChildren<Text>().text = pText;
    }

    public IEnumerator ShowDialogByMove(GameObject pDialog, bool pIsLeft)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator HideDialogByMove(GameObject pDialog, bool pIsLeft)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator ShowAutoCloseDialog(GameObject pDialog, float pTime, bool pIsLeft)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator ShowAutoCloseDialogAfterMove(GameObject pDialog, float pTime, bool pIsLeft, string pText, bool pHide)
    {
        throw new System.NotImplementedException();
    }
}
