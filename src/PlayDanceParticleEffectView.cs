/*
 * Plays a child particle system, and its sound unless music is muted, for workTime seconds when
 * this item is selected in the target step. Selecting another item of the same category stops it.
 * When it follows a character node, it either copies that node's position plus an offset every
 * frame (isFollowPos) or is reparented onto the node. Outside replay, each selection is logged,
 * and the first selection of a name adds 40 to the effects score while repeats add 0.
 */
using UnityEngine;
using UnityEngine.Events;
using TabTale;
using System;
using LinqTools;

public class PlayDanceParticleEffectView : GameView
{
    [Inject]
    public GameData gameData { set; get; }

    [Inject]
    public SoundManager soundManager {set;get;}

    [Inject]
    public GameRecordStateModel recordStateModel { set; get; }

    [Inject]
    public GamePluginManager pluginManager { set; get; }

    [SerializeField]
    DanceStep targetDanceStep;

    bool isPlaying;
    ParticleSystem particles;
    public bool isFollowPlayer;
    public GameObject followParent;
    Transform recordParent;
    public Vector3 offSetPos;
    /// <summary>
    /// Score added for a first selection of this name; addScorePlayed is added on later selections.
    /// </summary>
    int addScoreNotPlayed = 40;
    int addScorePlayed = 0;
    public float workTime = 5;

    [SerializeField]
    int targetRoleIndex = 0;
    [SerializeField]
    string targetFollowName = string.Empty;
    bool hasFollowTrans;
    string selfCategoryName = string.Empty;
    public bool isFollowPos = true;

    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.stopPlayDanceEffectSignal.AddListener(onStopEffectEvent);
        gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
        particles = GetComponentInChildren<ParticleSystem>();
        // Remembered so the object can return here after being reparented onto a character node.
        recordParent = transform.parent;
        gameData.pauseGameSignal.AddListener(PauseGameSignalEvent);
        // Parked 10 units below its parent until an effect positions it.
        transform.localPosition = Vector3.down * 10;
        int index = transform.name.LastIndexOf("_");
        selfCategoryName = transform.name.Substring(0, index);
        InitFollowParent();
    }

    protected override void OnUnRegister()
    {
        CancelInvoke();
        transform.SetParent(recordParent);
        gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
        gameData.pauseGameSignal.RemoveListener(PauseGameSignalEvent);
        gameData.stopPlayDanceEffectSignal.RemoveListener(onStopEffectEvent);
        base.OnUnRegister();
    }

    void Update()
    {
        if (!isPlaying ||
            !isFollowPlayer ||
            followParent == null)
            return;
        if (isFollowPos)
        {
            Vector3 curPos = followParent.transform.position;
            curPos += offSetPos;
            transform.position = curPos;
        }
    }

    void ProcessDanceItemSelectEvent(DanceStep pStep, string pName)
    {
        if (!gameData.canPlayDanceEffect)
            return;
        if (pStep != targetDanceStep ||
            !pName.Contains(selfCategoryName))
            return;
        if (transform.name != pName)
        {
            StopPlayEffect();
            CancelInvoke();
            return;
        }
        if (isPlaying)
            return;
		if (!gameData.isPlayingRecord)
		{
			string flag = gameData.curTimeIndex.ToString() + "," + pName;
			gameData.curRecordVideoData.danceEffectData.Add(flag);
			// Presence is checked before the unconditional Add, so the list can hold duplicates;
			// the first time yields 40 points and later times yield 0.
			bool isPlayed = gameData.listRecordDanceEffect.Contains(transform.name);
			gameData.listRecordDanceEffect.Add(transform.name);
			int addScore = isPlayed ? addScorePlayed : addScoreNotPlayed;
			gameData.EffectsScore += addScore;
			recordStateModel.ShowTeachStep++;
		}
        if (isFollowPlayer)
            transform.localPosition = Vector3.down * 10;
        InitFollowParent();
        StartPlayEffect();
        // The stop is scheduled after workTime, 5 s by default; the other-item branch cancels it.
        Invoke("StopPlayEffect", workTime);
    }

    void StartPlayEffect()
    {
        isPlaying = true;
        particles.Play(true);
        // The particles play even when music is muted; only the audio is skipped.
        if (soundManager.IsLayerMuted(SoundLayer.Music))
            return;
        AudioSource tAudio = transform.GetComponentInChildren<AudioSource>();
        if (tAudio == null)
            return;
        tAudio.Play();
    }

    void StopPlayEffect()
    {
        isPlaying = false;
        particles.Stop(true);

        TrailRenderer tTrail = GetComponentInChildren<TrailRenderer>();
        if (tTrail != null)
        {
            tTrail.Clear();
        }
        // In reparent mode, the object returns to its original parent when the effect stops.
        if (isFollowPlayer && !isFollowPos)
            transform.SetParent(recordParent);

    }

    void InitFollowParent()
    {
        // The node is searched only until it is found once; hasFollowTrans then keeps the first
        // match for later selections.
        if (isFollowPlayer && !string.IsNullOrEmpty(targetFollowName) && !hasFollowTrans)
        {
            GameCharacterController[] tRoles = FindObjectsOfType<GameCharacterController>();
            // targetRoleIndex picks one controller from the scene-wide results; nothing happens
            // when fewer controllers exist.
            if (tRoles.Length > targetRoleIndex)
            {
                Transform tTarget = tRoles[targetRoleIndex].transform.FindNode(targetFollowName, true);
                if (tTarget != null)
                {
                    hasFollowTrans = true;
                    followParent = tTarget.gameObject;
                }
            }
        }
        if (!isFollowPos && followParent != null)
        {
            transform.SetParent(followParent.transform);
            transform.localPosition = offSetPos;
        }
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
        StopPlayEffect();
        // The particles are paused after the stop, so a global stop leaves them paused.
        particles.Pause(true);
        AudioSource tAudio = transform.GetComponentInChildren<AudioSource>();
        if (tAudio == null)
            return;
        tAudio.Stop();
    }

}
