using System.Collections;
using System.Collections.Generic;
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

    private const float mMoveTime = 0.5f;
    // where each dialog rests, taken before its first move
    private Dictionary<GameObject, float> mRestX = new Dictionary<GameObject, float>();

    void Awake()
    {
        Instance = this;
    }

    public void SetTxtContent(GameObject pDialog, string pText)
    {
        pDialog.GetComponentInChildren<Text>().text = pText;
    }

    // slides the dialog in from its side to where it rests
    public IEnumerator ShowDialogByMove(GameObject pDialog, bool pIsLeft)
    {
        float tRestX = GetRestX(pDialog);
        Vector3 tPos = pDialog.transform.localPosition;
        pDialog.transform.localPosition = new Vector3(tRestX + (pIsLeft ? -Screen.width : Screen.width), tPos.y, tPos.z);
        pDialog.SetActive(true);
        LeanTween.moveLocalX(pDialog, tRestX, mMoveTime).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(mMoveTime);
    }

    // slides the dialog out to its side
    public IEnumerator HideDialogByMove(GameObject pDialog, bool pIsLeft)
    {
        LeanTween.moveLocalX(pDialog, GetRestX(pDialog) + (pIsLeft ? -Screen.width : Screen.width), mMoveTime).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(mMoveTime);
    }

    // keeps the dialog up for that time, or until the back key ends it (timeCount set to 0), then slides it out
    public IEnumerator ShowAutoCloseDialog(GameObject pDialog, float pTime, bool pIsLeft)
    {
        timeCount = Time.time + pTime;
        while (Time.time < timeCount)
            yield return null;
        yield return HideDialogByMove(pDialog, pIsLeft);
    }

    public IEnumerator ShowAutoCloseDialogAfterMove(GameObject pDialog, float pTime, bool pIsLeft, string pText, bool pHide)
    {
        pDialog.SetActive(true);
        if (pText != null)
            SetTxtContent(pDialog, pText);
        yield return ShowDialogByMove(pDialog, pIsLeft);
        yield return ShowAutoCloseDialog(pDialog, pTime, pIsLeft);
        if (pHide)
            pDialog.SetActive(false);
    }

    private float GetRestX(GameObject pDialog)
    {
        if (!mRestX.ContainsKey(pDialog))
            mRestX[pDialog] = pDialog.transform.localPosition.x;
        return mRestX[pDialog];
    }
}
