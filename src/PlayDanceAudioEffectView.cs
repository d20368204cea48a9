/*
 * Plays a dance item's sound when the selected item name equals this object's name during the
 * target dance step. Unless a recording is being replayed, it also logs the selection for replay.
 * The category prefix comes from the object name, and the guard flag is static, so it is shared by
 * every instance. As a result, only one of these sounds starts at a time until the clip length
 * elapses. Stop and pause signals act on the child AudioSource directly.
 */
using UnityEngine;
using UnityEngine.Events;
using TabTale;
using System;

public class PlayDanceAudioEffectView : GameView
{
    [Inject]
    public GameData gameData { set; get; }

    [Inject]
    public SoundManager soundManager { set; get; }

    [Inject]
    public GameRecordStateModel recordStateModel { set; get; }

    [Inject]
    public GamePluginManager pluginManager { set; get; }

    [SerializeField]
    DanceStep targetDanceStep;
    string selfCategoryName = string.Empty;

    AudioSource audioSource;
    /// <summary>
    /// Static, so every instance reads and writes the same flag; each register and unregister
    /// resets it for all of them.
    /// </summary>
    static bool isPlaying = false;

    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.stopPlayDanceEffectSignal.AddListener(onStopEffectEvent);
        gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
        gameData.pauseGameSignal.AddListener(PauseGameSignalEvent);
        // The name must contain "_", or LastIndexOf returns -1 and Substring throws; "Clap_2"
        // gives the category "Clap".
        int index = transform.name.LastIndexOf("_");
        selfCategoryName = transform.name.Substring(0, index);
        audioSource = GetComponentInChildren<AudioSource>();
        isPlaying = false;
    }

    protected override void OnUnRegister()
    {
        isPlaying = false;
        // Cancels any pending StopEffect so it cannot fire after the listeners are removed.
        CancelInvoke();
        gameData.stopPlayDanceEffectSignal.RemoveListener(onStopEffectEvent);
        gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
        gameData.pauseGameSignal.RemoveListener(PauseGameSignalEvent);
        base.OnUnRegister();
    }

    void ProcessDanceItemSelectEvent(DanceStep pStep, string pName)
    {
        if (!gameData.canPlayDanceEffect)
            return;
        if (soundManager.IsLayerMuted(SoundLayer.Music))
            return;

        if (pStep != targetDanceStep ||
            string.IsNullOrEmpty(pName) ||
            !pName.Contains(selfCategoryName))
            return;

        // The category check alone would accept siblings like "Clap_3"; only the exact name
        // passes.
        if (pName != transform.name)
            return;
        if (audioSource == null)
            return;
        // Precondition: the object must have at least three ancestors; the sound is skipped while
        // the third ancestor is inactive.
        if (!transform.parent.parent.parent.gameObject.activeSelf)
            return;
        if (isPlaying)
            return;
        isPlaying = true;
        if (!gameData.isPlayingRecord)
        {
            // Entries have the form "timeIndex,name", for example "12,Clap_2"; the teach step
            // advances only the first time a name is recorded.
            string flag = gameData.curTimeIndex.ToString() + "," + pName;
            gameData.curRecordVideoData.danceEffectData.Add(flag);
            if (!gameData.listRecordDanceEffect.Contains(transform.name))
            {
                gameData.listRecordDanceEffect.Add(transform.name);
                recordStateModel.ShowTeachStep++;
            }
        }
        audioSource.Play();
        // With no clip, StopEffect is never scheduled, so the shared flag stays set until the next
        // register or unregister.
        if (audioSource.clip != null)
            Invoke("StopEffect", audioSource.clip.length);
    }

    void StopEffect()
    {
        isPlaying = false;
    }

    void PauseGameSignalEvent(bool pIsPause)
    {
        if (soundManager.IsLayerMuted(SoundLayer.Music))
            return;
        AudioSource tAudio = transform.GetComponentInChildren<AudioSource>();
        if (tAudio == null)
            return;
        if (pIsPause)
        {
            tAudio.Pause();
        } else
        {
            tAudio.UnPause();
        }
    }

    void onStopEffectEvent()
    {
        AudioSource tAudio = transform.GetComponentInChildren<AudioSource>();
        if (tAudio == null)
            return;
        tAudio.Stop();
    }
}
