/*
 * Groups the animators of one award scene (girl, boy, flower and two medals) so that one call
 * starts the same state on every animator that is assigned, skipping unassigned ones. It also
 * passes a country flag icon to the girl controller and, when present, to the boy's dress.
 */
using UnityEngine;

public class AwardEntity
{
    public bool isMain;
    public GameCharacterController girlCtrl;
    public RoleEntity boyEntity;
    public Animator girlAnim;
    public Animator boyAnim;
    public Animator flowerAnim;
    public Animator girlMedalAnim;
    public Animator boyMedalAnim;
    public int CupNum;

    public void PlayIdleAnim(int pIndex)
    {
        // An index of 0 is mapped to pose 3, so 0 plays "awards_pose03" and 2 plays
        // "awards_pose02"; each Play call restarts layer 0 at normalized time 0.
        if (pIndex == 0)
            pIndex = 3;
        if (girlAnim != null)
            girlAnim.Play(string.Format("awards_pose0{0}", pIndex), 0, 0);
        if (boyAnim != null)
            boyAnim.Play(string.Format("awards_pose0{0}", pIndex), 0, 0);
        if (flowerAnim != null)
            flowerAnim.Play(string.Format("awards_pose0{0}", pIndex), 0, 0);
        if (girlMedalAnim != null)
            girlMedalAnim.Play(string.Format("awards_pose0{0}", pIndex), 0, 0);
        if (boyMedalAnim != null)
            boyMedalAnim.Play(string.Format("awards_pose0{0}", pIndex), 0, 0);
    }

    public void PlayAward()
    {
        if (girlAnim != null)
            girlAnim.Play("awards", 0, 0);
        if (boyAnim != null)
            boyAnim.Play("awards", 0, 0);
        if (flowerAnim != null)
            flowerAnim.Play("awards", 0, 0);
        if (girlMedalAnim != null)
            girlMedalAnim.Play("awards", 0, 0);
        if (boyMedalAnim != null)
            boyMedalAnim.Play("awards", 0, 0);
    }

    public void SetCountryFlag(string tCountryIcon)
    {
        // Precondition: girlCtrl must be assigned, because only boyEntity is checked for null.
        this.girlCtrl.SetCountryFlag(tCountryIcon);
        if (this.boyEntity != null)
            this.boyEntity.dress.SetCountryFlag(tCountryIcon);
    }
}
