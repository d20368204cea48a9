/*
 * Plays the send animation of its GameContactSendControl once the popup's show transition ends,
 * then closes the popup itself. When it closes, it dispatches OnContactRoleTalkButtonClick with
 * msgtype.
 */
using System.Collections;
using UnityEngine;

namespace Game
{
    public class GameContactSceneMsgPopup : CocoPopupBase
    {
        [SerializeField]
        private GameContactSendControl m_SendControl;
        public ContactMsgEmojiType msgtype { get; set; }

        private bool mAnimPlaying = true;

        protected override void OnShowFinished()
        {
            base.OnShowFinished();

            StartCoroutine(StrartAnim());
        }

        private IEnumerator StrartAnim()
        {
            yield return m_SendControl.PlayAnim();
            mAnimPlaying = false;

            CloseBtnClick();
        }

        /// <summary>
        /// Close requests, including the close button, are ignored while mAnimPlaying is true, so
        /// the popup can't close partway through the animation.
        /// </summary>
        protected override void CloseBtnClick()
        {
            if (!mAnimPlaying)
                base.CloseBtnClick();
        }

        protected override void ClosePopup()
        {
            base.ClosePopup();

            // The dispatch comes after the base close and carries the msgtype the caller set right
            // after ShowPopup.
            CocoSignals.OnContactRoleTalkButtonClick.Dispatch(msgtype);
        }
    }
}
