/*
 * Gathers its GameContactRoleSkillItemCtrl children once, inactive ones included, and passes the
 * same skill level to each. Every item then decides from its own position whether it shows empty,
 * half or full.
 */
using TabTale;
using UnityEngine;

public class GameContactRoleSkillCtrl : MonoBehaviour
{
    private GameContactRoleSkillItemCtrl[] mContrls;

    public void Init(float pSkillLevel)
    {
        if (mContrls == null)
        {
            mContrls = transform.GetComponentsInChildren<GameContactRoleSkillItemCtrl>(true);
        }

        if (mContrls != null)
        {
            for (int tTimes = 0; tTimes < mContrls.Length; tTimes++)
            {
                mContrls[tTimes].Init(pSkillLevel);
            }
        }
    }
}
