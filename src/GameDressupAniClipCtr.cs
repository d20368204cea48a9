/*
 * Each time an attached Animator state exits, bool "AB" is set to true or false with even odds.
 */
using UnityEngine;

public class GameDressupAniClipCtr : StateMachineBehaviour
{

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("AB", (Random.value < 0.5f));
    }
};
