using System;
using System.Collections;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class GameContactCallCtrl : GameView
{
    public GameObject m_Root;
    [SerializeField]
    private Image m_AvatarImage;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private GameContactRoleItem m_GirlSeat;
    [SerializeField]
    private GameContactRoleItem m_BoySeat;
    [SerializeField]
    private GameTalkBoxControl m_GirlTalkBox;
    [SerializeField]
    private GameTalkBoxControl m_BoyTalkBox;

    [Inject]
    public SoundManager soundManager { get; set; }

    // Shows the call with the role, then for each index the girl's line and the boy's line (empty ones are skipped), then onFinish.
    public IEnumerator Call(ContactRoleData role, string[] girlMsgs, string[] boyMsgs, bool isCall, Action onFinish)
    {
        m_Root.SetActive(true);
        m_AvatarImage.SetSprite(string.Format("call_avatar/contacts_head_{0:D3}", (int)role.name), true);
        m_NameText.text = role.name.ToString();

        if (isCall)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.contactCalling, SoundLayer.Main);
            yield return new WaitForSeconds(1f);
        }

        for (int tIndex = 0; tIndex < Math.Max(girlMsgs.Length, boyMsgs.Length); tIndex++)
        {
            yield return Say(m_GirlTalkBox, m_GirlSeat, girlMsgs, tIndex);
            yield return Say(m_BoyTalkBox, m_BoySeat, boyMsgs, tIndex);
        }

        onFinish();
    }

    // A line stays until its bubble hides (after 3 s, or when tapped), and ends once the talk box's own hide has run to its end:
    // that hide finishes on the frame it sees the bubble inactive, so the line waits one frame more.
    private IEnumerator Say(GameTalkBoxControl pTalkBox, GameContactRoleItem pSeat, string[] pMsgs, int pIndex)
    {
        if (pIndex >= pMsgs.Length || string.IsNullOrEmpty(pMsgs[pIndex]))
            yield break;

        pTalkBox.Show(pSeat, pMsgs[pIndex]);
        yield return new WaitUntil(() => pTalkBox.getRootActive);
        yield return new WaitUntil(() => !pTalkBox.getRootActive);
        yield return null;
    }
}
