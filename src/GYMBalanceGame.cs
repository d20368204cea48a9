/*
 * Runs the balance phase of the gym game in single mode with one animator or double mode with two.
 * LaunchGame starts the intro coroutine and subscribes to GymMissSignal; while isGaming is true,
 * each miss counts and the third sets willShowFail. Update then starts EndGame, which plays the
 * fall, resets the counters and restarts play. TerminateGame stops the coroutines and plays the
 * ending. gameData.isCanCreateGymBtn is raised when play opens and lowered in EndGame and
 * OverGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GYMBalanceGame : TabTale.GameView
{
    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

	/// <summary>
	/// Set by the third miss and read in Update to start EndGame.
	/// </summary>
	protected bool willShowFail;
	
	//miss次数
	protected int missCount;

	/// <summary>
	/// Public but hidden in the Inspector, so these must be assigned by other code before
	/// LaunchGame.
	/// </summary>
	[HideInInspector]
	public Animator charaterAnimator;
	[HideInInspector]
	public Animator boyCharaterAnimator;
    public bool IsDouble = false;

    /// <summary>
    /// Coroutine handles are kept so OverGame and Update can stop the specific running instance.
    /// </summary>
    private Coroutine balanceCoroutine;
    private Coroutine buildCoroutine;
    private Coroutine endCoroutine;
    private bool isGaming = false;
    /// <summary>
    /// True while the double-mode hold loop runs; Update clears it to end the loop exactly once.
    /// </summary>
    private bool isBalancing = false;

    protected override void OnRegister()
    {
        base.OnRegister();
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        // Removes the miss listener that LaunchGame added.
        TallenorSignals.GymMissSignal.RemoveListener(OnMissHandler);
    }

    public void LaunchGame()
    {
        buildCoroutine = StartCoroutine(OnBuildGame());
        TallenorSignals.GymMissSignal.AddListener(OnMissHandler);
    }

    public void TerminateGame()
    {
        StartCoroutine(OverGame());
    }

    private System.Collections.IEnumerator OnBuildGame()
	{
        // Waits until the end of the frame before starting the intro animations. In double mode,
        // both animators restart the hold intro from time 0 and the loop follows after a fixed
        // delay.
        yield return new WaitForEndOfFrame();
        if (IsDouble)
        {
            charaterAnimator.Play("gym_hold_start", 0, 0f);
            boyCharaterAnimator.Play("gym_hold_start", 0, 0f);

            yield return new WaitForSeconds(1.067f);
            balanceCoroutine = StartCoroutine(PlayBalance());
        }
        else
        {
            charaterAnimator.Play("gym_balance_start");

            StartCoroutine(StartGame());
        }

    }

    private System.Collections.IEnumerator StartGame()
    {
        missCount = 0;
        isGaming = true;
        gameData.isCanCreateGymBtn = true;

        yield return new WaitForEndOfFrame();
    }

    private System.Collections.IEnumerator EndGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;

        if (IsDouble)
        {
            AnimatorStateInfo asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            // Polls each frame until the main animator has entered the fail state, then waits
            // before clearing BalanceFailed on both and resuming the loop.
            while (!asi.IsName("gym_hold_fail"))
            {
                yield return new WaitForEndOfFrame();
                asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            }

            yield return new WaitForSeconds(3.467f);
            
            charaterAnimator.SetBool("BalanceFailed", false);
            boyCharaterAnimator.SetBool("BalanceFailed", false);

            balanceCoroutine = StartCoroutine(PlayBalance());
        }
        else
        {
            charaterAnimator.Play("gym_balance_drop");

            // The drop sound plays 2.1 s in, and play restarts 2.467 s later with the miss count
            // and fail flag reset.
            yield return new WaitForSeconds(2.1f);
            
            soundManager.PlaySound(CustomSoundMapping.Map.GymPlayDrop, TabTale.SoundLayer.Main);

            yield return new WaitForSeconds(2.467f);

            missCount = 0;
            willShowFail = false;

            StartCoroutine(StartGame());//again
        }
    }

    private System.Collections.IEnumerator OverGame()
    {
        StopCoroutine(StartGame());
        // Stopping a pending EndGame keeps it from restarting play after the game has been
        // terminated.
        if (endCoroutine != null)
        {
            StopCoroutine(endCoroutine);
        }

        gameData.isCanCreateGymBtn = false;
        isGaming = false;
        isBalancing = false;

        if (IsDouble)
        {
            StopCoroutine(buildCoroutine);
            if (balanceCoroutine != null)
            {
                StopCoroutine(balanceCoroutine);
            }
            charaterAnimator.SetBool("BalanceEnd", true);
            boyCharaterAnimator.SetBool("BalanceEnd", true);
        }
        else
        {
            charaterAnimator.Play("gym_balance_win");
        }

        yield return new WaitForEndOfFrame();
        charaterAnimator = null;
	}

	/// <summary>
	/// 监听miss事件
	/// </summary>
	private void OnMissHandler()
	{
		// Misses outside live play are ignored; for example, after the third miss willShowFail
		// stays true until a reset.
		if(!isGaming){
			return;
		}

		missCount++;
		if (missCount >= 3)
		{
			willShowFail = true;
		}
	}

    void Update()
    {
        // StartCoroutine runs EndGame synchronously up to its first yield, so isGaming is false
        // before the next frame and the end is started only once. In double mode, isBalancing
        // serves the same purpose.
        if (isGaming && willShowFail)
        {
            if (IsDouble)
            {
                if (isBalancing)
                {
                    isBalancing = false;
                    StopCoroutine(balanceCoroutine);
                    charaterAnimator.SetBool("BalanceFailed", true);
                    boyCharaterAnimator.SetBool("BalanceFailed", true);
                    endCoroutine = StartCoroutine(EndGame());
                }
            }
            else if (charaterAnimator.GetCurrentAnimatorStateInfo(0).IsName("gym_balance_ing"))
            {
                endCoroutine = StartCoroutine(EndGame());
            }
        }
    }

    private IEnumerator PlayBalance()
    {
        charaterAnimator.Play("gym_hold_start_to_loop", 0, 0f);
        boyCharaterAnimator.Play("gym_hold_start_to_loop", 0, 0f);

        // Play opens only after the intro-to-loop delay; the counters are reset here, so misses
        // during the intro do not count.
        yield return new WaitForSeconds(2.833f);

        isGaming = true;
        gameData.isCanCreateGymBtn = true;

        isBalancing = true;
        missCount = 0;
        willShowFail = false;
        // The hold loop restarts from time 0 every 2 s until Update clears isBalancing or the
        // coroutine is stopped.
        while (isBalancing)
        {
            charaterAnimator.Play("gym_hold_loop", 0, 0f);
            boyCharaterAnimator.Play("gym_hold_loop", 0, 0f);

            yield return new WaitForSeconds(2f);
        }
    }
}
