/*
 * Foot trail effect. Selecting this item starts it, and while it plays Update follows a foot node
 * projected to y = 0. When the foot drops below groundDis, Update spawns a trail child and a
 * short-lived ice stone. When the foot lifts, the trail is detached and the left or right skating
 * flag is cleared. After workTime a coroutine stops the effect, and a non-default trail then
 * selects "Character_Foot_1". A default trail gets an effectively endless workTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using System;
using LinqTools;

public class PlayDanceTrailEffectView : GameView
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

	public bool isFollowPlayer;
	public GameObject followParent;
	Transform recordParent;
	public Vector3 offSetPos;
	public float workTime = 5;

	[SerializeField]
	int targetRoleIndex = 0;
	[SerializeField]
	string targetFollowName = string.Empty;
	bool hasFollowTrans;
	string selfCategoryName = string.Empty;
	public bool isFollowPos = true;
	//trail effect 
	public bool isDefault;
	public GameObject effectPrefab;
	GameObject childEffect;
	public bool isLeft;
	public GameObject iceStonePrefab;
	/// <summary>
	/// Height threshold: the foot counts as on the ground below this y value.
	/// </summary>
	public float groundDis = 0.08f;
	Coroutine delayStopCoro;

	protected override void OnRegister()
	{
		base.OnRegister();
		gameData.stopPlayDanceEffectSignal.AddListener(onStopEffectEvent);
		gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
		recordParent = transform.parent;
		gameData.pauseGameSignal.AddListener(PauseGameSignalEvent);
		transform.localPosition = Vector3.down * 10;
		int index = transform.name.LastIndexOf("_");
		selfCategoryName = transform.name.Substring(0, index);
		if (isDefault)
		{
			// WaitForSeconds(float.MaxValue) never completes in practice, so a default trail is
			// not stopped by its timer.
			workTime = float.MaxValue;
		}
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
			curPos.y = 0;
			curPos += offSetPos;
			transform.position = curPos;
		}
		CheckTrailEffects();
	}

	void ProcessDanceItemSelectEvent(DanceStep pStep, string pName)
	{
		if(!gameData.canPlayDanceEffect)return;
		// Same substring category match as the other effect views; with name "Ice_1", the
		// selection "Ice_2" stops this trail.
		if (pStep != targetDanceStep ||
			!pName.Contains(selfCategoryName))
			return;
		if (transform.name != pName)
		{
			// The pending stop is cancelled so it cannot later dispatch the reselection.
			if (delayStopCoro != null)
			{
				StopCoroutine(delayStopCoro);
			}
			StopPlayEffect();
			return;
		}
		if (isPlaying)
			return;

		if (!gameData.isPlayingRecord)
		{
			string flag = gameData.curTimeIndex.ToString() + "," + pName;
			gameData.curRecordVideoData.danceEffectData.Add(flag);
			// Unlike the particle and shadow views, this path adds no score.
			recordStateModel.ShowTeachStep++;
		}
		if (isFollowPlayer)
			transform.localPosition = Vector3.down * 10;
		InitFollowParent();
		StartPlayEffect();
		// Reselecting restarts the timer instead of stacking a second stop.
		if (delayStopCoro != null)
		{
			StopCoroutine(delayStopCoro);
		}
		// StartCoroutine needs an active object; when inactive, no timed stop is scheduled.
		if (gameObject.activeInHierarchy)
		{
			delayStopCoro = StartCoroutine(DelayStopEffect());
		}
	}

	void StartPlayEffect()
	{
		isPlaying = true;
		if (soundManager.IsLayerMuted(SoundLayer.Music))
			return;
		AudioSource tAudio = transform.GetComponentInChildren<AudioSource>();
		if (tAudio == null)
			return;
		tAudio.Play();
	}

	IEnumerator DelayStopEffect()
	{
		yield return new WaitForSeconds(workTime);
		StopPlayEffect();
		if (!isDefault)
		{
			// This selects the item named Character_Foot_1: views of that category with other
			// names stop, and the view with that name starts.
			gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Character_Foot_1");
		}
	}

	void StopPlayEffect()
	{
		isPlaying = false;
		CleanTrailEffects();
	}

	void InitFollowParent()
	{
		if (isFollowPlayer && !string.IsNullOrEmpty(targetFollowName) && !hasFollowTrans)
		{
			Transform tParent = transform;
			// Walks up to the hierarchy root and searches its characters first, falling back to
			// the whole scene when the root holds none.
			while (tParent.parent != null)
			{
				tParent = tParent.parent;
			}
			GameCharacterController[] tRoles = tParent.GetComponentsInChildren<GameCharacterController>();
			if (tRoles.Length == 0)
			{
				tRoles = FindObjectsOfType<GameCharacterController>();
			}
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
		AudioSource tAudio = transform.GetComponentInChildren<AudioSource>();
		if (tAudio == null)
			return;
		tAudio.Stop();
	}

	void CheckTrailEffects()
	{
		if (childEffect == null)
		{
			// For example, with the foot at y = 0.05 and a threshold of 0.08, this spawns the
			// trail and an ice stone that follows the foot and is destroyed after 1 s.
			if (followParent.transform.position.y < groundDis)
			{
				childEffect = Instantiate(effectPrefab, transform.position, Quaternion.identity) as GameObject;
				childEffect.transform.SetParent(transform);
				childEffect.transform.localPosition = Vector3.zero;
				GameObject iceStone = GameObject.Instantiate(iceStonePrefab, transform.position, Quaternion.identity) as GameObject;
				Destroy(iceStone, 1);
				AutoFollowView tAuto = iceStone.AddComponent<AutoFollowView>();
				tAuto.followTrans = followParent.transform;
				tAuto.offsetPos = offSetPos;
			}
		} else
		{
			// Once the foot rises above the threshold, the trail is detached so it stays in world
			// space, then destroyed after 5 s; at exactly groundDis neither branch spawns nor
			// detaches.
			if (followParent.transform.position.y > groundDis)
			{
				GameObject temp = childEffect;
				childEffect = null;
				temp.transform.SetParent(null);
				Destroy(temp, 5);
				if (isLeft)
				{
					gameData.leftFootSkating = false;
				} else
				{
					gameData.rightFootSkating = false;
				}
			} else
			{
				// While grounded, the foot's skating flag is set again on every frame.
				if (isLeft)
				{
					gameData.leftFootSkating = true;
				} else
				{
					gameData.rightFootSkating = true;
				}
			}
		}
	}

	/// <summary>
	/// Detaches the trail the same way a lifted foot does, so stopping mid-contact also clears that
	/// foot's skating flag.
	/// </summary>
	void CleanTrailEffects()
	{
		if (childEffect != null)
		{
			GameObject temp = childEffect;
			childEffect = null;
			temp.transform.SetParent(null);
			Destroy(temp, 5);
			if (isLeft)
			{
				gameData.leftFootSkating = false;
			} else
			{
				gameData.rightFootSkating = false;
			}
		}

	}
}
