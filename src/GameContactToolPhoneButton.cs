/*
 * Phone button that rings while GameContactData reports a new unlock. ShowAnimAndSound shows the
 * tip, rocks the icon between +5 and −5 degrees and loops the phone sound. StopAnimAndSound stops
 * the sound, cancels the rocking and turns the icon back to 0. The check reruns each time the rank
 * popup closes, and a click stops everything before the base click handling runs.
 */
using TabTale.Zenmenia;
using UnityEngine;

public class GameContactToolPhoneButton : CocoUIButtonView
{
    ////////////////////////////////
    /////////Instance Zone
    ////////////////////////////////

    [SerializeField]
    private GameObject m_TipGameObject;
    [SerializeField]
    private GameObject m_AnimGameObject;

    ////////////////////////////////
    ////////////Setter Zone
    ////////////////////////////////
    [TabTale.Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    protected override void AddListeners()
    {
        CocoSignals.OnRankPopupClose.AddListener(OnRankPopupClose);
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        CocoSignals.OnRankPopupClose.RemoveListener(OnRankPopupClose);
        base.RemoveListeners();
    }

    public void ShowAnimAndSound()
    {
        bool tHadNewUnLock = GameContactData.Instance.HadNewUnLock();

        m_TipGameObject.SetActive(tHadNewUnLock);

        // Any running rotation is cancelled first, so repeated calls don't stack tweens.
        LeanTween.cancel(m_AnimGameObject);

        if (tHadNewUnLock)
        {
            // The icon starts at +5, so the ping-pong swings evenly around zero.
            m_AnimGameObject.transform.localEulerAngles = new Vector3(0, 0, 5f);
            // With int.MaxValue repeats, it keeps rocking until cancelled.
            LeanTween.rotateZ(m_AnimGameObject, -5, 0.5f).setRepeat(int.MaxValue).setLoopPingPong();

            soundManager.PlaySound(CustomSoundMapping.Map.contactPhone, TabTale.SoundLayer.Main, true);
        }
    }

    public void StopAnimAndSound()
    {
        soundManager.StopSound(CustomSoundMapping.Map.contactPhone, TabTale.SoundLayer.Main);

        LeanTween.cancel(m_AnimGameObject);
        LeanTween.rotateZ(m_AnimGameObject, 0f, 0.1f);
        m_TipGameObject.SetActive(false);
    }

    protected override void OnClick()
    {
        StopAnimAndSound();

        base.OnClick();
    }

    private void OnRankPopupClose()
    {
        ShowAnimAndSound();
    }
}
