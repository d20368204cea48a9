/*
 * Drives a clinic scene in which a dressed character reacts to treatment items. On start it builds
 * and dresses the character, adds two overlay materials to the head renderer and starts a looping
 * idle cycle. Signals call PlayAni with an item id; the item's Animator state is run by setting
 * bool parameters and polling state names, then the item is marked complete, row and star signals
 * are sent, and after the eighth accepted use a win sequence plays instead of idle. Update polls
 * the current clip every frame to start its sound. OnRegister seeds the per-item tables and hides
 * the main character; OnUnRegister undoes this.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using System;
using UnityEngine.UI;
using Cloth;
using TabTale;
using CustomData;

public class ClinicSceneManager : GameSceneManagerBase {
	Dictionary<GameClinicItemId,int> GameGenerateItemCount=new Dictionary<GameClinicItemId,int>();
	/// <summary>
	/// Only the Count of this table (8 after InitData) is read: it is the number of accepted
	/// PlayAni calls that triggers the win sequence.
	/// </summary>
	Dictionary<GameClinicItemId,int> GameGenerateItemValue=new Dictionary<GameClinicItemId,int>();
	/// <summary>
	/// Holds the same dictionary object as GameData.Instance.clinicItemStates, so completion flags
	/// set here land in that shared instance. InitData uses Add, so the dictionary must not already
	/// hold these keys when the scene registers.
	/// </summary>
	public Dictionary<GameClinicItemId,bool> ItemCompleteState=GameData.Instance.clinicItemStates;
	string mCurAnimName=string.Empty;
	string mWinHeartParName="Particle_heart_start";
	public Animation CupAnim,IceBagAnim,TowelAnim,PillAnim;
	/// <summary>
	/// Set by PlayAni and cleared in PlayAniFinish; while it is true, further PlayAni calls are
	/// dropped.
	/// </summary>
	bool isPlaying=false;
	/// <summary>
	/// Item id to full Animator state path, used to detect when the item's state has been entered
	/// and left; Corron and Spray both map to the Spray state.
	/// </summary>
	private Dictionary<GameClinicItemId,string> mCharacterClinicAniNames;
	/// <summary>
	/// Item id to the Animator bool that sends the character into that item's state.
	/// </summary>
	private Dictionary<GameClinicItemId,string> mCharacterClinicStateNames;
	AnimatorStateInfo animatorInfo;
	Animator charaterAnimator;
	public RuntimeAnimatorController targetAnimatorController;
	Transform mCharacterTrans;
	GameCharacterController characterController;
	/// <summary>
	/// Remembers whether the main character was active before this scene hid it, so OnUnRegister
	/// can restore it.
	/// </summary>
	bool characterActiveStatus=false;
	#region Inject
	[Inject]
	public GameMakeupController makeupController { get; set; }
	#endregion
	protected override void Start ()
	{
		base.Start();
		StartCoroutine (InitCharacter ());
	}

	/// <summary>
	/// Runs as a coroutine because the cloth loads over several frames and the morph and material
	/// steps need the finished meshes.
	/// </summary>
	IEnumerator InitCharacter()
	{
		string charactername = "Stooge_Clinic";
		characterController = dressController.CreateNewCharaterTrans (charactername, DressPersonType.tallenor, 0);
		dressController.mCurCharacterController = characterController;
		mCharacterTrans = characterController.transform;

		GameMorphController pMorphController = characterController.GetComponent<GameMorphController>();
		if (pMorphController == null)
		{
			pMorphController = characterController.gameObject.AddComponent<GameMorphController>();
		}

		string[] dress_ids = { "head_001", "eyeshadow_001", "eyecolor_001_1", "eyebrow_001_1", "eyelash_002","clinic_hospitalgown_001_1","hair_002_1", "arm_001", "hand_001","leg_001" };
		foreach (var dress_id in dress_ids)
		{
			characterController.RequestNewClothByDesign(dress_id, false);
		}
		string eyecolorID = string.Empty;
		string eyebrowID= string.Empty;
		string [] pTargetItemIds = gameData.GetCharacterDressRecord(gameData.curRole).ToArray();
		foreach (string item in pTargetItemIds)
		{
			if(item.Contains("eyecolor"))
			{
				eyecolorID=item;
			}
			if(item.Contains("eyebrow"))
			{
				eyebrowID=item;
			}
		}
		mCharacterTrans.localPosition = Vector3.zero;
		charaterAnimator = mCharacterTrans.GetComponent<Animator>();
		charaterAnimator.runtimeAnimatorController = targetAnimatorController;
		// Blocks until every requested cloth piece is built; the morph signal and the head
		// material edit below depend on the finished renderers.
		while(!characterController.IsAllClothReady){yield return new WaitForEndOfFrame();}
		
		gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
		yield return new WaitForEndOfFrame ();
		if(faceMaterial!=null&&headMaterial!=null)
		{
			TallenorAssetData facep=characterController.GetDressupStatusRef(AssetCategoryType.Basic_Head);
			// The new array is two slots longer than the first head renderer's materials. With 3
			// existing materials, the length is 5, the face material goes in slot 3 and the head
			// material in slot 4.
			Material[] pLastMaterials=new Material[facep.targetSMRs[0].materials.Length+2];
			for (int i = 0; i < facep.targetSMRs[0].materials.Length; i++) {
				pLastMaterials[i]=facep.targetSMRs[0].materials[i];
			}
			pLastMaterials[pLastMaterials.Length-1]=headMaterial;
			pLastMaterials[pLastMaterials.Length-2]=faceMaterial;
			// Both overlays are reset to full alpha so that MaterialColorFade always starts from
			// opaque.
			headMaterial.SetColor("_Color", new Color(1,1,1,1));
			faceMaterial.SetColor("_Color", new Color(1,1,1,1));
			facep.targetSMRs[0].sharedMaterials=pLastMaterials;
		}
		// Reuses an AudioSource already on this object or adds one.
		audioSource = GetComponent<AudioSource > () == null? gameObject.AddComponent<AudioSource >():GetComponent<AudioSource > ();
		audioSource.playOnAwake = false;
		audioSource.spread=0;
		// The idle cycle starts only after the character and animator are fully set up.
		PlayIdleAnim ();
	}

	protected override void OnRegister ()
	{
		base.OnRegister();
		TallenorSignals.ClinicPlayAniSignal.AddListener (PlayAni);
		TallenorSignals.PlayStandLoopSignal.AddListener (PlayStandLoop);
		TallenorSignals.StopPlayStandLoopSignal.AddListener (StopPlayStandLoop);
		TallenorSignals.PlaySparyAnimSingal.AddListener (StartPlaySprayAnima);
		TallenorSignals.FinishedStarCompleteSignal.AddListener(OnFinishStarCompleteHandler);

		gameData.CurSceneID = GameSceneID.Clinic;

		TallenorSignals.GameGenerGiftSignal.AddListener (NextButton);
		nextButton.SetActive (false);
		bubble.SetActive (false);
		// The current multitouch setting is saved so OnUnRegister can restore it after the scene
		// forces single touch.
		recordTouch=Input.multiTouchEnabled;
		Input.multiTouchEnabled=false;
		InitData ();
		if (dressController.mCharacterTrans != null)
		{
			characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
			dressController.mCharacterTrans.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reverses OnRegister. It detaches the animator controller, makes the main character
	/// controller current again and removes the clinic character by its name.
	/// </summary>
	protected override void OnUnRegister ()
	{
		TallenorSignals.ClinicPlayAniSignal.RemoveListener (PlayAni);
		
		gameData.InitClinicData();
		Input.multiTouchEnabled=recordTouch;
		TallenorSignals.PlayStandLoopSignal.RemoveListener (PlayStandLoop);
		TallenorSignals.StopPlayStandLoopSignal.RemoveListener (StopPlayStandLoop);
		TallenorSignals.PlaySparyAnimSingal.RemoveListener (StartPlaySprayAnima);
		TallenorSignals.FinishedStarCompleteSignal.RemoveListener(OnFinishStarCompleteHandler);
		TallenorSignals.GameGenerGiftSignal.RemoveListener (NextButton);
		makeupController.Clean ();
		
		if ( charaterAnimator != null )
		{
			charaterAnimator.runtimeAnimatorController = null;
		}
		targetAnimatorController = null;
		dressController.mCurCharacterController = dressController.mCharacterController;
		dressController.RemoveCharacterController(characterController.selfCharacterName);
		if (dressController.mCharacterTrans != null)
		{
			dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
		}
		base.OnUnRegister ();
	}

	protected override void OnButtonClickById(TallenorUIButtonId pId) {
		Debug.LogError(pId);
		base.OnButtonClickById (pId);
	}
	/// <summary>
	/// Called every frame. It acts only while the layer-0 state's normalizedTime is at most 0.001,
	/// which is the start of a state, so each clip starts its sound once instead of on every frame.
	/// A muted main layer, an unmapped clip name or a missing resource all stop the source.
	/// </summary>
	void PlayAnimAudio()
	{
		if(audioSource == null) return;
		if (soundManager.IsLayerMuted (SoundLayer.Main)) {
			audioSource.Stop();
			return;
		}
		AnimatorClipInfo[] infos = charaterAnimator.GetCurrentAnimatorClipInfo(0);
		if(infos.Length==0) return;
		if(charaterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime>0.001f)
		{
			return;
		}
		mCurAnimName= infos[0].clip.name;
		string soundName = GetCharacterAnimAudio (mCurAnimName);
		if (string.IsNullOrEmpty (soundName)) 
		{
			audioSource.Stop();
			return;
		}
		AudioClip audioClip = Resources.Load ("Sounds/" + soundName, typeof(AudioClip)) as AudioClip;
		if (audioClip == null) 
		{
			audioSource.Stop();
			return;
		}
		audioSource.clip = audioClip;
		audioSource.Play ();
	}
	void Update()
	{
		PlayAnimAudio ();
	}
	/// <summary>
	/// Returns an empty string for clip names that have no mapping; PlayAnimAudio treats that as
	/// "stop sound".
	/// </summary>
	public string GetCharacterAnimAudio(string pTargetAnimName)
		{
			if (dicCharacterAnimAudio.ContainsKey (pTargetAnimName))
				return dicCharacterAnimAudio[pTargetAnimName];
			else
				return string.Empty;
		}
	/// <summary>
	/// Resets the use counter and fills every per-item table. It uses Add throughout, so a second
	/// call without clearing the tables would throw on duplicate keys.
	/// </summary>
	void InitData()
	{
		itemCompleteCount = 0;
		GameGenerateItemCount.Add(GameClinicItemId.Corron,5);
		GameGenerateItemCount.Add(GameClinicItemId.IceBag,5);
		GameGenerateItemCount.Add(GameClinicItemId.Injector,5);
		GameGenerateItemCount.Add(GameClinicItemId.Pill,5);
		GameGenerateItemCount.Add(GameClinicItemId.Spray,5);
		GameGenerateItemCount.Add(GameClinicItemId.Stethoscope,5);
		GameGenerateItemCount.Add(GameClinicItemId.Termomete,5);
		GameGenerateItemCount.Add(GameClinicItemId.Perspective,5);

		GameGenerateItemValue.Add(GameClinicItemId.Corron,13);
		GameGenerateItemValue.Add(GameClinicItemId.IceBag,13);
		GameGenerateItemValue.Add(GameClinicItemId.Injector,13);
		GameGenerateItemValue.Add(GameClinicItemId.Pill,13);
		GameGenerateItemValue.Add(GameClinicItemId.Spray,13);
		GameGenerateItemValue.Add(GameClinicItemId.Stethoscope,13);
		GameGenerateItemValue.Add(GameClinicItemId.Termomete,13);
		GameGenerateItemValue.Add(GameClinicItemId.Perspective,13);
		mCharacterClinicAniNames=new Dictionary<GameClinicItemId, string>();
		mCharacterClinicAniNames.Add(GameClinicItemId.Corron,"Base Layer.Spray");
		mCharacterClinicAniNames.Add(GameClinicItemId.IceBag,"Base Layer.IceBag");
		mCharacterClinicAniNames.Add(GameClinicItemId.Injector,"Base Layer.Injection");
		mCharacterClinicAniNames.Add(GameClinicItemId.Pill,"Base Layer.Pill");
		mCharacterClinicAniNames.Add(GameClinicItemId.Spray,"Base Layer.Spray");
		mCharacterClinicAniNames.Add(GameClinicItemId.Stethoscope,"Base Layer.Stethoscope");
		mCharacterClinicAniNames.Add(GameClinicItemId.Termomete,"Base Layer.Thermometer");
		mCharacterClinicAniNames.Add(GameClinicItemId.Perspective,"Base Layer.Smile");

		mCharacterClinicStateNames=new Dictionary<GameClinicItemId, string>();
		mCharacterClinicStateNames.Add(GameClinicItemId.Corron,"IsSpray");
		mCharacterClinicStateNames.Add(GameClinicItemId.IceBag,"IsIceBag");
		mCharacterClinicStateNames.Add(GameClinicItemId.Injector,"IsInjection");
		mCharacterClinicStateNames.Add(GameClinicItemId.Pill,"IsEatPill");
		mCharacterClinicStateNames.Add(GameClinicItemId.Spray,"IsSpray");
		mCharacterClinicStateNames.Add(GameClinicItemId.Stethoscope,"IsStethoscope");
		mCharacterClinicStateNames.Add(GameClinicItemId.Termomete,"IsThermometer");
		mCharacterClinicStateNames.Add(GameClinicItemId.Perspective,"IsSmile");

		ItemCompleteState.Add(GameClinicItemId.Corron,false);
		ItemCompleteState.Add(GameClinicItemId.IceBag,false);
		ItemCompleteState.Add(GameClinicItemId.Injector,false);
		ItemCompleteState.Add(GameClinicItemId.Pill,false);
		ItemCompleteState.Add(GameClinicItemId.Spray,false);
		ItemCompleteState.Add(GameClinicItemId.Stethoscope,false);
		ItemCompleteState.Add(GameClinicItemId.Termomete,false);
		ItemCompleteState.Add(GameClinicItemId.Perspective,false);
		// Maps an animation clip name to a sound resource name, which is loaded from the Sounds
		// folder.
		dicCharacterAnimAudio=new Dictionary<string, string>();
		dicCharacterAnimAudio.Add("clinic_icebag","2.10");
		dicCharacterAnimAudio.Add("clinic_standby02","2.15");
		dicCharacterAnimAudio.Add("clinic_injection","2.16");
		dicCharacterAnimAudio.Add("clinic_win","2.17");
		
	}
	/// <summary>
	/// The counter is incremented before the coroutine starts, so PlayCharaterAni can compare it
	/// with the total to choose the win path. Every accepted call counts, including a repeat of an
	/// item. Dragging stays off until PlayAniFinish.
	/// </summary>
	public void PlayAni(GameClinicItemId itemid)
	{
		if(isPlaying) return;
		itemCompleteCount++;
		isPlaying=true;
		TallenorSignals.IsClinicCanDragSignal.Dispatch (false);
		if(mCharaterAnim!=null)
		{
			StopCoroutine(mCharaterAnim);
			mCharaterAnim=null;		
		}
		// The idle bool is cleared so the item state can take over from the idle cycle.
		charaterAnimator.SetBool ("IsPlayAin", false);
		mCharaterAnim = StartCoroutine (PlayCharaterAni (itemid));
	}
	private bool recordTouch=false;
	int itemCompleteCount=0;
	Coroutine mCharaterAnim;
	#region 

	/// <summary>
	/// For Perspective, Spray and Corron, the item is marked complete at once and only a smile (or
	/// the win) follows. For other items, props are played, the item state is entered through its
	/// bool pair, the coroutine waits until that state is left, and only then marks completion. The
	/// win path sets IsWin, waits for "Win", spawns the heart particle after 44% of the state
	/// length and waits the remaining 56%. For a 5 s state, that is 2.2 s, then 2.8 s.
	/// </summary>
	IEnumerator PlayCharaterAni(GameClinicItemId itemid)
	{
		if (itemid != GameClinicItemId.Perspective && itemid != GameClinicItemId.Spray && itemid != GameClinicItemId.Corron) {
			switch(itemid)
			{
			case GameClinicItemId.Injector:
				
				break;
			case GameClinicItemId.Stethoscope:
				
				// The stethoscope waits one second before its character state is triggered.
				yield return new WaitForSeconds(1f);
				break;
			case GameClinicItemId.Pill:
				
				CupAnim.Play ();
				PillAnim.Play ();
				// The drinking sound is timed to the halfway point of the cup clip.
				StartCoroutine (DrinkWaterSound (CupAnim.clip.length * 0.5f));
				TowelAnim.Play ("prop_maojin_chiyao");
				break;
			case GameClinicItemId.IceBag:
				
				IceBagAnim.Play ();
				soundManager.PlaySound(CustomSoundMapping.Map.IceBagEffect, SoundLayer.Main, false);
				StartCoroutine ("MaterialColorFade", headMaterial);
				break;
			}
			
			StopIdleAnim ();
			string stateName = mCharacterClinicStateNames [itemid];
			string animatorInfoName = mCharacterClinicAniNames [itemid];
			charaterAnimator.SetBool ("IsPlayAin", true);
			charaterAnimator.SetBool (stateName, true);
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
			// Polls each frame until the animator has transitioned into the item's state; the
			// state info is read before each yield.
			while (!animatorInfo.IsName (animatorInfoName)) {
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
				yield return new WaitForEndOfFrame ();
			}
			// The bools are cleared once the state is entered so the character does not re-enter
			// it after it ends.
			charaterAnimator.SetBool (stateName, false);
			charaterAnimator.SetBool ("IsPlayAin", false);
			while (animatorInfo.IsName (animatorInfoName)) {
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
				yield return new WaitForEndOfFrame ();
			}
			yield return new WaitForEndOfFrame ();
			PlayAniFinish (itemid);
			if (itemCompleteCount == GameGenerateItemValue.Count) {
				charaterAnimator.SetBool ("IsWin", true);
				while (!animatorInfo.IsName ("Win")) {
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
					yield return new WaitForEndOfFrame ();
				}
				TowelAnim.Play ("prop_maojin_shengli");
				charaterAnimator.SetBool ("IsWin", false);
				yield return new WaitForSeconds (animatorInfo.length * 0.44f);
				Instantiate (Resources.Load (mWinHeartParName, typeof(GameObject)));
				yield return new WaitForSeconds (animatorInfo.length * 0.56f);
			} else {
				// Waits for the length of the state the animator moved to after leaving the item
				// state.
				yield return new WaitForSeconds (animatorInfo.length);
				if (!charaterAnimator.GetBool ("IsPlayAin")) {
					charaterAnimator.SetBool ("IsPlayAin", true);
				}
			}
			// After a win the idle cycle is not restarted.
			if (itemCompleteCount != GameGenerateItemValue.Count) {
				PlayIdleAnim ();
			}
		}
		else
		{
			PlayAniFinish (itemid);
			StopIdleAnim ();
			if (itemCompleteCount == GameGenerateItemValue.Count) {
				charaterAnimator.SetBool ("IsWin", true);
				while (!animatorInfo.IsName ("Win")) {
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
					yield return new WaitForEndOfFrame ();
				}
				TowelAnim.Play ("prop_maojin_shengli");
				charaterAnimator.SetBool ("IsWin", false);
				yield return new WaitForSeconds (animatorInfo.length * 0.44f);
				Instantiate (Resources.Load (mWinHeartParName, typeof(GameObject)));
				yield return new WaitForSeconds (animatorInfo.length * 0.56f);
			} else {
				// The non-win path of this branch plays only the smile state, using the same
				// enter-then-clear bool pattern as the item states.
				charaterAnimator.SetBool ("IsPlayAin", false);
				charaterAnimator.SetBool ("IsSmile", true);
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
				while (!animatorInfo.IsName ("Base Layer.Smile")) {
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
					yield return new WaitForEndOfFrame ();
				}
				charaterAnimator.SetBool ("IsSmile", false);
				yield return new WaitForSeconds (animatorInfo.length);
				charaterAnimator.SetBool ("IsPlayAin", true);
			}
			PlayIdleAnim ();
		}
	}
	/// <summary>
	/// Plays the drinking sound after tTime seconds.
	/// </summary>
	IEnumerator DrinkWaterSound(float tTime)
	{
		yield return new WaitForSeconds(tTime);
		soundManager.PlaySound(CustomSoundMapping.Map.DrinkWater, SoundLayer.Main, false);
	}
	/// <summary>
	/// The row signals fire only while fewer than all 8 uses are done. Down fires once Corron,
	/// IceBag, Spray and Perspective are all complete; Up fires once Injector, Termomete, Pill and
	/// Stethoscope are. The star reward uses the level id stored under the scene id's name.
	/// </summary>
	private void PlayAniFinish(GameClinicItemId itemid)
	{
		ItemCompleteState [itemid] = true;
		if (itemCompleteCount < ItemCompleteState.Count&&ItemCompleteState [GameClinicItemId.Corron]&&ItemCompleteState [GameClinicItemId.IceBag]&&ItemCompleteState [GameClinicItemId.Spray]&&ItemCompleteState [GameClinicItemId.Perspective]) {
			TallenorSignals.ClinicItemUpDownStateSignal.Dispatch (MoveType.Down);
		}
		if (itemCompleteCount < ItemCompleteState.Count&&ItemCompleteState [GameClinicItemId.Injector]&&ItemCompleteState [GameClinicItemId.Termomete]&&ItemCompleteState [GameClinicItemId.Pill]&&ItemCompleteState [GameClinicItemId.Stethoscope]) {
			TallenorSignals.ClinicItemUpDownStateSignal.Dispatch (MoveType.Up);
		}

		isPlaying = false;
		// Dragging is re-enabled here, so the next item can be dragged before the rest of the
		// animation (smile, idle or win) has finished.
		TallenorSignals.IsClinicCanDragSignal.Dispatch (true);

		// generate Star
		int levelid=recordStateModel.GetInt(gameData.CurSceneID.ToString());
		SceneStarScore pSceneStarScore=gameData.GetSceneStarInfo(levelid);
		TallenorSignals.GenerateStarSingal.Dispatch(pSceneStarScore.Coins,pSceneStarScore.Scores);
		if (itemid == GameClinicItemId.Injector) {
			StartCoroutine ("MaterialColorFade", faceMaterial);
		}
	}
	/// <summary>
	/// Alpha drop per second; a full fade from 1 to 0 takes 2 seconds.
	/// </summary>
	float fadeSpeed = 0.5f;

	/// <summary>
	/// A material whose name contains "head" (in any case) first waits 1.5 s and shows the ice bag
	/// particle, then fades, then destroys the particle. Alpha falls by deltaTime times fadeSpeed
	/// each frame until it is no longer above 0.
	/// </summary>
	IEnumerator MaterialColorFade(Material mat)
	{
		if(mat.name.ToLower().Contains("head"))
		{
			yield return new WaitForSeconds(1.5f);
			IceBagPar.gameObject.SetActive(true);
		}
		while (mat.GetColor("_Color").a>0) {
			mat.SetColor("_Color", new Color(1,1,1,mat.GetColor("_Color").a-Time.deltaTime*fadeSpeed));
			yield return new WaitForEndOfFrame();
		}
		if(mat.name.ToLower().Contains("head") && IceBagPar != null)
		{
			Destroy(IceBagPar.gameObject);
		}
	}
	public Material faceMaterial;
	public Material headMaterial;

	public ParticleSystem IceBagPar;
	AudioSource audioSource;
	Dictionary<string, string> dicCharacterAnimAudio=new Dictionary<string, string>() ;
	#endregion
	#region Idle
	bool isPlaingIdle = false;
	/// <summary>
	/// The bool and state path for the occasional look animation used by the idle cycle.
	/// </summary>
	string idleStateName = "IsLook";
	string idleAnimName ="Base Layer.Stand_Look";
	Coroutine mIdleCoroutine;
	/// <summary>
	/// Stops the idle cycle and holds IsPlayAin on with IsLook off, so the character stays in its
	/// plain stand loop until StopPlayStandLoop restarts the cycle.
	/// </summary>
	private void PlayStandLoop()
	{
		isPlaingIdle = true;
		StopIdleAnim ();
		charaterAnimator.SetBool ("IsPlayAin", true);
		charaterAnimator.SetBool (idleStateName, false);
	}
	
	private void StopPlayStandLoop()
	{
		isPlaingIdle = false;
		PlayIdleAnim ();
	}

	#endregion

	/// <summary>
	/// The coroutine is stopped and restarted by name, so repeated signals restart the spray
	/// instead of stacking copies.
	/// </summary>
	private void StartPlaySprayAnima()
	{
		charaterAnimator.SetBool(mCharacterClinicStateNames[GameClinicItemId.Spray],false);
		StopCoroutine("PlaySprayAnima");
		StartCoroutine("PlaySprayAnima");
	}
	
	private IEnumerator PlaySprayAnima()
	{
		// Waiting one frame lets the animator see the bool cleared by StartPlaySprayAnima before
		// it is set again.
		yield return new WaitForEndOfFrame();
		charaterAnimator.SetBool(mCharacterClinicStateNames[GameClinicItemId.Spray],true);
		animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
		while(!animatorInfo.IsName(mCharacterClinicAniNames[GameClinicItemId.Spray]))
		{
			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(animatorInfo.length);
		charaterAnimator.SetBool(mCharacterClinicStateNames[GameClinicItemId.Spray],false);
	}

	#region IdleAnim
	/// <summary>
	/// Stops any running cycle first, so only one idle coroutine runs at a time.
	/// </summary>
	void PlayIdleAnim () {
		StopIdleAnim ();
		mIdleCoroutine = StartCoroutine (PlayIdleAnima ());
	}
	void StopIdleAnim()
	{
		if(mIdleCoroutine!=null)
		{
			StopCoroutine(mIdleCoroutine);
			mIdleCoroutine=null;		
		}
	}
	
	/// <summary>
	/// Endless cycle. The stand state loops for a random 2 to 4 whole passes, measured by
	/// normalizedTime (Random.Range with int bounds excludes 5), then IsLook plays the look state
	/// once, until its normalizedTime reaches 1. With a roll of 3, the look starts after three
	/// stand loops.
	/// </summary>
	IEnumerator PlayIdleAnima()
	{
		while(true){
			charaterAnimator.SetBool ("IsPlayAin", true);
			yield return new WaitForEndOfFrame();
			int tTime=UnityEngine. Random.Range(2,5);
			while(charaterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime<tTime)
			{
				yield return new WaitForEndOfFrame();
			}
			charaterAnimator.SetBool ("IsPlayAin", false);
			charaterAnimator.SetBool (idleStateName, true);
			yield return new WaitForEndOfFrame();
			while(charaterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime<1)
			{
				yield return new WaitForEndOfFrame();
			}
			charaterAnimator.SetBool (idleStateName, false);
		}
	}
#endregion

	/// <summary>
	/// Loads the gown prefab and a material copy, then creates an empty child of go named after the
	/// third path segment ("hospitalgown"). It adds a SkinnedMeshRenderer to that child and binds
	/// it from the loaded renderer, then destroys the loaded instance.
	/// </summary>
	void BindCloth123(GameObject go)
	{
		string path = "towel/models/hospitalgown";
		string matpath = "towel/models/Materials/hospitalgown";
		GameObject part = Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
		SkinnedMeshRenderer partskin = part.GetComponentInChildren<SkinnedMeshRenderer>();
		partskin.material = Instantiate(Resources.Load(matpath, typeof(Material))) as Material;
		GameObject mpart=new GameObject();
		mpart.transform.parent=go.transform;
		mpart.transform.name=path.Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries)[2];
		mpart.transform.localPosition=Vector3.zero;
		SkinnedMeshRenderer  mpartskin=mpart.AddComponent<SkinnedMeshRenderer>();
		GameCoverPageManager.tmpBindPart(partskin,mpartskin);
		Destroy(part);
	}
	/// <summary>
	/// Cancels any tweens still running on the next button when the scene play ends.
	/// </summary>
	protected override void PlayEnd (GameSceneID pSceneId)
	{
		base.PlayEnd (pSceneId);
		if(nextButton != null)
		{
			LeanTween.cancel(nextButton);
		}
	}
	/// <summary>
	/// Slides the bottom talk panel to local y 0 over 0.3 s once the star sequence completes.
	/// </summary>
	void OnFinishStarCompleteHandler()
	{
		LeanTween.moveLocalY(btmTalk,0,0.3f);
	}
	
	public GameObject btmTalk;
	public Text nextSceneText;
	public Sprite bubbleSprite;
	public Sprite womanSprite;
	public Image woman;
	/// <summary>
	/// If the bubble already shows showSprite, only the text changes, to the skating line.
	/// Otherwise the bubble, the woman image and the text switch to the spa variant, and both scene
	/// targets become SPA.
	/// </summary>
	protected override void NextButton ()
	{
		base.NextButton ();
		if(bubbleImage.sprite==showSprite)
		{

			nextSceneText.text=GameLocalization.Get("txt_doctor_go_skaiting");
		}
		else
		{
			nextSceneText.text=GameLocalization.Get("txt_doctor_go_spa");
			bubbleImage.sprite=bubbleSprite;
			nextSceneId=bubbleSceneId=GameSceneID.SPA;
			woman.sprite=womanSprite;
		}
	}
}
