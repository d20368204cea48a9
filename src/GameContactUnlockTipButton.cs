/*
 * Tip button that stays only if some role in the record has hadActivity set; otherwise it destroys
 * its own game object when registered. While kept, it pulses between 1x and 1.1x without end,
 * stopping while held and restarting on release.
 */
using System.Collections.Generic;
using TabTale.Zenmenia;
using UnityEngine;

public class GameContactUnlockTipButton : CocoUIButtonView
{
    private bool mHadNewUnlock = false;

    protected override void OnRegister()
    {
        base.OnRegister();
        Init();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
    }

    private void CheckHadNewUnlock()
    {
        List<ContactRoleData> tRoleDatas = GameContactData.Instance.recordModel.RoleList;
        // One role with hadActivity true is enough to keep the button; an empty list leads to its
        // destruction.
        ContactRoleData tHadNewUnLock = tRoleDatas.Find((role) => role.hadActivity == true);

        if (tHadNewUnLock != null)
        {
            mHadNewUnlock = true;
        }
    }

    private void Init()
    {
        CheckHadNewUnlock();

        if (!mHadNewUnlock)
        {
            Destroy(gameObject);
        }
        else
        {
            PlayAnim();
        }
    }

    private void PlayAnim()
    {
        LeanTween.scale(gameObject, Vector3.one * 1.1f, 1f).setLoopPingPong().setRepeat(int.MaxValue);

    }

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);

        if (press)
        {
            // Cancelling leaves the scale wherever the pulse was at the press; release starts a
            // new pulse from that scale.
            LeanTween.cancel(gameObject);
        }
        else
        {
            PlayAnim();
        }
    }
}
