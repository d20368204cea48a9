/*
 * A palette emoji button that, after the base click handling, broadcasts its inspector-set emoji
 * type to the chat log.
 */
using ZenmeNia;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameContactMsgTalkEmojiButton : CocoUIButtonView
{
    [SerializeField] ContactMsgEmojiType m_Type;

    protected override void OnClick()
    {
        base.OnClick();
        CocoSignals.OnContactCallTalkEmojiButtonClick.Dispatch(m_Type);
    }
}
