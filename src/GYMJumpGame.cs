/*
 * Runs the jump stage of the gym game, either with one character animator or, in double mode, with
 * a girl and a boy animator moving in step. LaunchGame shows a countdown and then opens play by
 * setting isGaming and gameData.isCanCreateGymBtn, the flag the scene manager's button loop reads.
 * Miss signals are counted, and Update turns the third miss into a failure sequence that plays a
 * fall and then resumes play. TerminateGame ends play with a win animation and clears both
 * animator references a frame later.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class GYMJumpGame : GameView
{
    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// Set once three misses have been counted; Update reads it to start the failure sequence, and
    /// EndGame clears it.
    /// </summary>
    protected bool willShowFail;

    protected int missCount;

    [HideInInspector]
    public Animator charaterAnimator;

    [HideInInspector]
    public Animator boyCharaterAnimator;

    public bool IsDouble = false;

    /// <summary>
    /// True while play is open; together with willShowFail it decides whether Update acts.
    /// </summary>
    private bool isGaming = false;

    private Coroutine jumpCoroutine;

    private Coroutine endCoroutine;

    public GameObject countDown;

    protected override void OnRegister()
    {
        base.OnRegister();
        CocoSignals.GymMissSignal.AddListener(OnMissHandler);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        CocoSignals.GymMissSignal.RemoveListener(OnMissHandler);
    }

    public void LaunchGame()
    {
        // Starts each run from zero misses, so misses from an earlier run do not cut it short.
        missCount = 0;
        StartCoroutine(OnBuildGame());
    }

    public void TerminateGame()
    {
        StartCoroutine(OverGame());
    }

    IEnumerator OnBuildGame()
    {
        countDown.SetActive(true);
        GYMCountDownView count = countDown.GetComponent<GYMCountDownView>();

        // No animation starts until the countdown's full length has passed.
        yield return new WaitForSeconds(count.totalTime);

        if (IsDouble)
        {
            charaterAnimator.Play("gym_jump_start", 0, 0f);
            boyCharaterAnimator.Play("gym_jump_start", 0, 0f);
            // The start clip gets half a second before the jump loop takes over.
            yield return new WaitForSeconds(0.5f);
            jumpCoroutine = StartCoroutine(PlayJump());
        }
        else
        {
            charaterAnimator.Play("gym_jump_start");
            StartCoroutine(StartGame());
        }
    }

    IEnumerator StartGame()
    {
        isGaming = true;
        gameData.isCanCreateGymBtn = true;
        yield return new WaitForEndOfFrame();
    }
    
    IEnumerator EndGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;

        if (IsDouble)
        {
            AnimatorStateInfo asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            // Polls each frame until the animator has entered the failed state set up by the
            // JumpFailed bool, so the 2.633 s wait is counted from that clip's start.
            while (!asi.IsName("gym_jump_failed"))
            {
                yield return new WaitForEndOfFrame ();
				// OverGame clears the animator a frame after the win is set, so the wait ends here
				// instead of reading a cleared reference.
				if (charaterAnimator == null) {
					yield break;
				}
                else
                {
                    asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
                }
            }
            // After the failed clip has played, the bools are cleared and the loop restarts;
            // PlayJump reopens play and also zeroes missCount.
            yield return new WaitForSeconds(2.633f);
            charaterAnimator.SetBool("JumpFailed", false);
            boyCharaterAnimator.SetBool("JumpFailed", false);
            jumpCoroutine = StartCoroutine(PlayJump());
            missCount = 0;
            willShowFail = false;
        }
        else
        {
            // Single mode plays the drop clip, plays the drop sound 1.1 s in, and reopens play
            // about 2.63 s after the drop began.
            charaterAnimator.Play("gym_jump_drop");
            yield return new WaitForSeconds(1.1f);
            soundManager.PlaySound(CustomSoundMapping.Map.GymPlayDrop, SoundLayer.Main, false);
            yield return new WaitForSeconds(1.53f);
            missCount = 0;
            willShowFail = false;
            StartCoroutine(StartGame());
        }
    }

    IEnumerator OverGame()
    {

		StopCoroutine (StartGame ());
		if (endCoroutine != null)
		{
			StopCoroutine (endCoroutine);
		}
        gameData.isCanCreateGymBtn = false;
        isGaming = false;
        isJumping = false;

        if (IsDouble)
        {
            StopCoroutine(jumpCoroutine);
            charaterAnimator.SetBool("JumpEnd", true);
            boyCharaterAnimator.SetBool("JumpEnd", true);
        }
        else
        {
            charaterAnimator.Play("gym_jump_win");
        }

        yield return new WaitForEndOfFrame ();
		// Cleared one frame after the win state is set; EndGame's wait checks for this.
		charaterAnimator = null;
		boyCharaterAnimator = null;

    }

    /// <summary>
    /// Each miss signal adds one. The third miss makes missCount 3 and sets willShowFail. Misses
    /// are counted whether or not play is open.
    /// </summary>
    private void OnMissHandler()
    {
        missCount++;
        if (missCount >= 3)
        {
            willShowFail = true;
        }
    }

    void Update()
    {
        // StartCoroutine runs EndGame up to its first yield straight away, and EndGame sets
        // isGaming false before that point, so one failure starts only one sequence.
        if (isGaming && willShowFail)
        {
            if (IsDouble)
            {
                if (isJumping)
                {
                    isJumping = false;
                    StopCoroutine(jumpCoroutine);
                    charaterAnimator.SetBool("JumpFailed", true);
                    boyCharaterAnimator.SetBool("JumpFailed", true);
                    endCoroutine = StartCoroutine(EndGame());
                }
            }
            else
            {
                // In single mode the failure waits until the character is in the gym_jump_ing
                // state.
                AnimatorStateInfo asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
                if (asi.IsName("gym_jump_ing"))
                {
                    endCoroutine = StartCoroutine(EndGame());
                }
            }
        }
    }

    bool isJumping = false;
    /// <summary>
    /// Restarts gym_jump_loop from its beginning on both animators every 1.3 s until Update or
    /// OverGame clears isJumping.
    /// </summary>
    IEnumerator PlayJump()
    {
        missCount = 0;
        isGaming = true;
        gameData.isCanCreateGymBtn = true;
        isJumping = true;

        while (isJumping)
        {
            charaterAnimator.Play("gym_jump_loop", 0, 0f);
            boyCharaterAnimator.Play("gym_jump_loop", 0, 0f);

            yield return new WaitForSeconds(1.3f);
        }
    }
}
