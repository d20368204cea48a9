/*
 * Button that shows a background only while it is held down. On click, it opens the masked
 * GameContactSendMsgPopup and passes its ContactMsgEmojiType to the popup, which dispatches that
 * type when it closes.
 */
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

namespace Game
{
    public class GameContactTalkButton : CocoUIButtonView
    {
        [SerializeField]
        private ContactMsgEmojiType m_Type;

        [SerializeField]
        private GameObject m_Bg;

        protected override void AddListeners()
        {
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
        }

        protected override void Start()
        {
            base.Start();

            // The background starts hidden, so it appears only during a press.
            if (m_Bg != null) m_Bg.SetActive(false);
        }

        protected virtual void Init()
        {
        }

        protected override void OnButtonPress(bool press)
        {
            base.OnButtonPress(press);
            if (m_Bg != null) m_Bg.SetActive(press);
        }

        protected override void OnClick()
        {
            base.OnClick();

            GameContactSceneMsgPopup tPopup = GameMainController.Instance.ShowPopup<GameContactSceneMsgPopup>("GameContactSendMsgPopup", IModalMaskType.Masked);
            // msgtype is set after ShowPopup returns; the popup reads it only when closing, so the
            // late assignment is in time.
            tPopup.msgtype = m_Type;
        }
    }
}
