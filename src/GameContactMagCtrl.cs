/*
 * Hands a contact role to both the talk palette and the chat log on Init and clears both together
 * on Clear.
 */
using ZenmeNia;
using TabTale;
using UnityEngine;
public class GameContactMagCtrl : GameView
{
	[SerializeField] GameContactMsgTalkCtrl m_MsgSendCtrl;
	[SerializeField] GameContactMsgRecordCtrl m_MsgRecordCtrl;

	public void Init(ContactRoleData pRole)
	{
		m_MsgSendCtrl.Init(pRole);
		m_MsgRecordCtrl.Init(pRole);
	}

	public void Clear()
	{
		m_MsgSendCtrl.Clear();
		m_MsgRecordCtrl.Clear();
	}
}
