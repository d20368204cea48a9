/*
 * Shows a child particle shadow under a named node of the current player character when this item
 * is selected in the target step, and hides it when another item of the same category is chosen.
 * While a node is held, Update places the object at the node's horizontal position with y forced
 * to 0, plus an offset. Outside replay, selections are logged for playback, and the first
 * selection of a name adds 40 to the effects score.
 */
using UnityEngine;
using TabTale;
using System;
using LinqTools;

public class PlayDanceShadowEffectView : GameView
{
    [Inject]
    public GameData gameData { set; get; }

    [Inject]
    public GameRecordStateModel recordStateModel { set; get; }

    [Inject]
    public GamePluginManager pluginManager { set; get; }

    [SerializeField]
    DanceStep targetDanceStep;
    [SerializeField]
    string targetFollowName = string.Empty;
    string selfCategoryName = string.Empty;

    public bool isFollowPlayer;
    public GameObject followParent;
    public Vector3 offSetPos;
    [SerializeField]
    float workTime = 8;

    ParticleSystem childParticle;

    protected override void OnRegister()
    {
        base.OnRegister();
        childParticle = GetComponentInChildren<ParticleSystem>();
        gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
        // Hidden at register, so it shows only after a matching selection.
        StopEffect();
        int index = transform.name.LastIndexOf("_");
        selfCategoryName = transform.name.Substring(0, index);
    }

    protected override void OnUnRegister()
    {
        gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
        // Cleared so the next registration looks up the node on whatever character is current
        // then.
        followParent = null;
        StopEffect();
        base.OnUnRegister();
    }

    void Update()
    {
        // Tracking runs whenever a node is held, even while the particle object is hidden.
        if (!isFollowPlayer ||
            followParent == null)
            return;
        Vector3 curPos = followParent.transform.position;
        curPos.y = 0;       //shadow follow with group and y = 0
        curPos += offSetPos;
        transform.position = curPos;
    }

    void ProcessDanceItemSelectEvent(DanceStep pStep, string pName)
    {
        if (!gameData.canPlayDanceEffect)
            return;
        if (pStep != targetDanceStep ||
            string.IsNullOrEmpty(pName) ||
            !pName.Contains(selfCategoryName))
            return;
        if (pName != transform.name)
        {
            StopEffect();
            // Matches names that contain this one without equalling it: with name "Shadow_1", the
            // selection "Shadow_12" is still logged here.
            if (!gameData.isPlayingRecord && pName.Contains(transform.name))
            {
				string flag = gameData.curTimeIndex.ToString() + "," + pName;
				gameData.curRecordVideoData.danceEffectData.Add(flag);
            }
            return;
        }

        if (!gameData.isPlayingRecord)
        {
            if (!gameData.listRecordDanceEffect.Contains(transform.name))
            {
				// 40 points only for the first selection of this name; later selections still log
				// an entry.
				gameData.EffectsScore += 40;
                gameData.listRecordDanceEffect.Add(transform.name);
                recordStateModel.ShowTeachStep++;
            }
            string flag = gameData.curTimeIndex.ToString() + "," + pName;
            gameData.curRecordVideoData.danceEffectData.Add(flag);
        }
        InitFollowParent();
    }

    void InitFollowParent()
    {
        if (isFollowPlayer && !string.IsNullOrEmpty(targetFollowName) &&
            followParent == null && GamePlayerDressController.Instance.mCurCharacterController != null)
        {
            // The named node must exist under the character, because the result's gameObject is
            // read without a check.
            followParent = GamePlayerDressController.Instance.mCurCharacterController.transform.FindNode(targetFollowName, true).gameObject;
        }
        // The particle is shown and played only once a node is known, so without a character
        // nothing appears.
        if (followParent != null)
        {
            childParticle.gameObject.SetActive(true);
            childParticle.Play();
        }
    }

    void StopEffect()
    {
        childParticle.gameObject.SetActive(false);
    }
}
