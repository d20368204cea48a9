/*
 * Shows a popup progress menu for the clinic items. Button-id signals open or close the popup, and
 * each opening recounts item completion from GameData to fill a bar and a percentage text.
 * Inspector lists pair items with icons by index, and the back button closes the popup while it is
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using strange.extensions.mediation.impl;
using TabTale;

public class ClinicSceneMenuControl : GameView, IBackButtonListener
{

    #region Public or Inspector visible fields
    [SerializeField]
    private GameObject m_PopupAll;
    [SerializeField]
    private GameObject m_Popup;
    [SerializeField]
    private Image m_ProcressBar;
    [SerializeField]
    private Text m_ProcressBarText;
    /// <summary>
    /// Paired with m_ItemValue by index; entries beyond the shorter list are ignored.
    /// </summary>
    [SerializeField]
    private List<GameClinicItemId> m_ItemKey;
    [SerializeField]
    private List<GameObject> m_ItemValue;
    #endregion

    #region Inject
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public IBackButtonService backButtonService { get; set; }
    #endregion

    /// <summary>
    /// True while a scale tween is running; any show or hide request during that time is ignored.
    /// </summary>
    private bool activestate = false;
    private Dictionary<GameClinicItemId, GameObject> m_IconState;

    /// <summary>
    /// Builds the item-to-icon map and hides every icon. A key repeated in m_ItemKey would make Add
    /// throw.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(OnButtonClickById);

        m_IconState = new Dictionary<GameClinicItemId, GameObject>();
        int min_count = Mathf.Min(m_ItemKey.Count, m_ItemValue.Count);
        for (int i = 0; i < min_count; i++)
        {
            m_IconState.Add(m_ItemKey[i], m_ItemValue[i]);
        }
        if (m_IconState != null && m_IconState.Count > 0)
        {
            foreach (var item in m_IconState.Values)
            {
                item.SetActive(false);
            }
        }
        if (m_ProcressBarText != null)
        {
            m_ProcressBarText.text = string.Empty;
        }
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(OnButtonClickById);
        UnSubscribeFromBackButtonEvent();
        base.OnUnRegister();
    }

    /// <summary>
    /// Scales the popup from zero to full size over 0.3 s, refreshing progress first and listening
    /// for the back button.
    /// </summary>
    public void ShowPopup()
    {
        if (activestate)
        {
            return;
        }
        activestate = true;
        m_PopupAll.SetActive(true);
        m_Popup.transform.localScale = Vector3.zero;
        UpdateProcressBarState();
        SubscribeToBackButtonEvent();
        LeanTween.scale(m_Popup, Vector3.one, 0.3f).onComplete = () => { activestate = false; };
    }

    /// <summary>
    /// Shrinks the popup over 0.3 s and deactivates the whole popup when the tween ends.
    /// </summary>
    public void HidePopup()
    {
        if (activestate)
        {
            return;
        }
        activestate = true;
        UnSubscribeFromBackButtonEvent();
        LeanTween.scale(m_Popup, Vector3.zero, 0.3f).onComplete = () => { activestate = false; m_PopupAll.SetActive(false); };
    }

    private bool ItemFinishState(GameClinicItemId pItem)
    {
        bool iState = gameData.GetClinicItemState(pItem);
        return iState;
    }

    /// <summary>
    /// Only finished items have their icon switched on; unfinished icons keep their state. For
    /// example, 3 of 8 finished gives a fill of 0.375 and "37%", because the int cast truncates.
    /// With no icons it returns before touching the bar.
    /// </summary>
    private void UpdateProcressBarState()
    {
        float mMax = 0;
        float mCurrent = 0;
        if (m_IconState != null && m_IconState.Count > 0)
        {
            mMax = m_IconState.Count;
            foreach (var item in m_IconState)
            {
                if (ItemFinishState(item.Key))
                {
                    mCurrent++;
                    item.Value.SetActive(ItemFinishState(item.Key));
                }
            }
        }
        if (mMax == 0) return;
        if (m_ProcressBar != null)
        {
            m_ProcressBar.fillAmount = mCurrent / mMax;
        }
        if (m_ProcressBarText != null)
            m_ProcressBarText.text = string.Format("{0}%", (int)(100.0f * mCurrent / mMax));

    }

    protected virtual void OnButtonClickById(TallenorUIButtonId pId)
    {
        switch (pId)
        {
            case TallenorUIButtonId.Clinic_OpenMenu:
                ShowPopup();
                break;
            case TallenorUIButtonId.Clinic_CloseMenu:
                HidePopup();
                break;
            default:
                break;
        }
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    #region IBackButtonListener interface
    /// <summary>
    /// Always closes the popup and returns true.
    /// </summary>
    public bool HandleBackButtonPress()
    {
        HidePopup();
        return true;
    }
    #endregion

}
