/*
 * Runs the rotate stage of the gym game, either with one character animator or, in double mode,
 * with a girl and a boy animator in step. LaunchGame starts play after one frame, with no
 * countdown. In double mode, play only opens after a start clip, and the loop clip is then
 * restarted every 0.6 s. Misses that arrive while play is open are counted, and on the third one
 * Update begins a failure sequence that plays a fall and then resumes. TerminateGame stops the
 * loop, sets the win state and clears both animators a frame later.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class GYMRotateGame : GameView
{
    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// Set on the third miss; EndGame clears it when the failure sequence finishes.
    /// </summary>
    protected bool willShowFail;

    protected int missCount;

    private Coroutine rotateCoroutine;

    private Coroutine endCoroutine;

    [HideInInspector]
    public Animator charaterAnimator;

    [HideInInspector]
    public Animator boyCharaterAnimator;

    public bool IsDouble = false;

    private bool isGaming = false;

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
        StartCoroutine(OnBuildGame());
    }

    public void TerminateGame()
    {
        StartCoroutine(OverGame());
    }

    IEnumerator OnBuildGame()
    {
        // Waits one frame before starting; unlike the jump stage there is no countdown.
        yield return new WaitForEndOfFrame();

        if (IsDouble)
        {
            rotateCoroutine = StartCoroutine(PlayRotate());
        }
        else
        {
            charaterAnimator.Play("gym_rotate_start");
            StartCoroutine(StartGame());
        }
    }

    IEnumerator StartGame()
    {
        // Misses are reset every time play opens, so a resumed round begins clean.
        missCount = 0;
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
            // Polls each frame until the animator is in gym_rotate_failed, then lets that clip run
            // 2.867 s before clearing RotateFailed.
            while (!asi.IsName("gym_rotate_failed"))
            {
                yield return new WaitForEndOfFrame();
                asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            }
            yield return new WaitForSeconds(2.867f);
            charaterAnimator.SetBool("RotateFailed", false);
            boyCharaterAnimator.SetBool("RotateFailed", false);
            // PlayRotate replays the start clip and only reopens play 1.367 s later.
            rotateCoroutine = StartCoroutine(PlayRotate());
        }
        else
        {
            // Single mode plays the drop clip, plays the drop sound 0.5 s in, and reopens play
            // 2.867 s after the drop began.
            charaterAnimator.Play("gym_rotate_drop");
            yield return new WaitForSeconds(0.5f);

            soundManager.PlaySound(CustomSoundMapping.Map.GymPlayDrop, SoundLayer.Main, false);
            yield return new WaitForSeconds(2.367f);
            StartCoroutine(StartGame());
        }

        // Runs after either branch. In double mode PlayRotate is still in its first wait here, so
        // this reset happens before play reopens.
        missCount = 0;
        willShowFail = false;
    }

    IEnumerator OverGame()
    {
        StopCoroutine(StartGame());
        if (endCoroutine != null)
        {
            StopCoroutine(endCoroutine);
        }
        gameData.isCanCreateGymBtn = false;
        isGaming = false;
        isRotate = false;

        // In single mode rotateCoroutine is never assigned, so it is checked before being stopped.
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
        }
        if (IsDouble)
        {
            charaterAnimator.SetBool("RotateEnd", true);
            boyCharaterAnimator.SetBool("RotateEnd", true);
        }
        else { 
            charaterAnimator.Play("gym_rotate_win");
        }

        yield return new WaitForEndOfFrame ();
		charaterAnimator = null;
		boyCharaterAnimator = null;

    }

    private void OnMissHandler()
    {
        // Misses outside open play, such as during the fall or the start clip, are ignored.
        if (!isGaming)
        {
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
        if (isGaming && willShowFail)
        {
            if (IsDouble)
            {
                if (isRotate)
                {
                    isRotate = false;
                    if (rotateCoroutine != null)
                    {
                        StopCoroutine(rotateCoroutine);
                    }
                    charaterAnimator.SetBool("RotateFailed", true);
                    boyCharaterAnimator.SetBool("RotateFailed", true);
                     endCoroutine = StartCoroutine(EndGame());
                }
            }
            else
            {
                // In single mode the failure waits until the character is in the gym_rotate_ing
                // state.
                AnimatorStateInfo asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);
                if (asi.IsName("gym_rotate_ing"))
                {
                    endCoroutine = StartCoroutine(EndGame());
                }
            }
        }
    }

    bool isRotate = false;
    /// <summary>
    /// Plays the start clip on both animators, waits 1.367 s, then opens play and restarts
    /// gym_rotate_loop every 0.6 s until Update or OverGame clears isRotate.
    /// </summary>
    IEnumerator PlayRotate()
    {
        charaterAnimator.Play("gym_rotate_start", 0, 0f);
        boyCharaterAnimator.Play("gym_rotate_start", 0, 0f);
        yield return new WaitForSeconds(1.367f);

        missCount = 0;
        isGaming = true;
        gameData.isCanCreateGymBtn = true;
        isRotate = true;
        while (isRotate)
        {
            charaterAnimator.Play("gym_rotate_loop", 0, 0f);
            boyCharaterAnimator.Play("gym_rotate_loop", 0, 0f);
            yield return new WaitForSeconds(0.6f);
        }
    }
}
