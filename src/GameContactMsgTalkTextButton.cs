/*
 * A palette text button loaded from the msg_text prefab; it shows the localized message and
 * broadcasts its type when clicked.
 */
using ZenmeNia;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class GameContactMsgTalkTextButton : CocoUIButtonView
{
    [SerializeField] Text m_TalkText;

    ContactMsgTextType mMsgTextType;

    public static GameContactMsgTalkTextButton Create(ContactMsgTextType pText, Transform pTrans)
    {
        var tText = CCLoad.Load<GameContactMsgTalkTextButton>("ContactRecord/msg_text", pTrans);
        tText.Init(pText);
        return tText;
    }

    public void Init(ContactMsgTextType pText)
    {
        m_TalkText.text = pText.MsgTextLanguage();
        mMsgTextType = pText;
    }

    /// <summary>
    /// The press scale is applied to the label instead of the button and reset to one on release;
    /// the pressed state still goes to OnButtonPress, and a disabled button ignores both press and
    /// release.
    /// </summary>
    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!base.enableButton)
            return;
        
        if (base.handleClick && base.handleScale)
		{
			m_TalkText.transform.localScale = base.toScale;
		}

        OnButtonPress(true);
    }

    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!base.enableButton)
            return;
        
        if (base.handleClick && base.handleScale)
        {
			m_TalkText.transform.localScale = Vector3.one;
        }

        OnButtonPress(false);
    }    

    protected override void OnClick()
    {
        base.OnClick();
        CocoSignals.OnContactCallTalkTextButtonClick.Dispatch(mMsgTextType);
    }
}
