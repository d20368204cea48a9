/*
 * Switches the game to the scene given by the injected scene ID, running the switch as a coroutine
 * on the main controller. Execute drops the request while a previous transition is still running,
 * retains the command and records the previous and current scene. The coroutine keeps a transition
 * overlay alive, loads the "Empty" scene and then the target, and waits on flags set by signal
 * listeners. It may then show a scene-transition ad and frees unused assets. OnSceneLoadFinished
 * removes the listeners, marks the transition finished and releases the command.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api;
using UnityEngine.UI;
using System;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using TabTale;
using TabTaleSceneManager;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TabTale.Publishing;

public class GameLoadLevelCommand : Command
{
	[Inject]
	public GameData mData {get;set;}
	
	[Inject]
	public GameMainController mainCtrl {get;set;}
	
	[Inject]
	public GameSceneID targetSceneId {get;set;}
	
	[Inject]
	public RequestInterstitialSignal requestInterstitialSignal {get;set;}
	
	[Inject]
	public LocationClosedSignal interstitialAdResultSignal {get;set;}
	
	[Inject]
	public InventoryStateModel inventoryStateModel {get;set;}
	
	[Inject]
	public ILocationManager locationManager {get;set;}
	
	[Inject]
	public SoundManager soundManager {get;set;}
	
	[Inject]
	public GameRecordStateModel recordStateModel {get;set;}

	private string targetSceneName;
	
	private string targetSceneTransitionResName = "Commons/UI Scene Transition";
	
	private bool mIsInterstitlaAdClosed  = false;
	
	private bool delayLoadLevel = false;
	
	private bool isNewSceneLoaded = false;
	
	private bool delayPlayEnd = false;
	
	private bool mLoadProgressFinish = false;

	public override void Execute()
	{
		Debug.LogWarning("Scene ID = " + targetSceneId);
		// Returning before Retain means a request made during a running transition is simply
		// dropped.
		if(mainCtrl.SceneTranstionFinished == false)return;
		
		// Retain keeps the command alive after Execute returns, until Release in
		// OnSceneLoadFinished, where both listeners added here are also removed.
		Retain();
		mData.loadLevelDelaySignal.AddListener(OnFinishedLoadSignalEvent);
		TallenorSignals.SceneLoadProgressFinish.AddListener(LoadProgressFinish);
		// Order matters: CurSceneID must be copied into lastSceneId before it is overwritten.
		mData.lastSceneId = mData.CurSceneID;
		mData.CurSceneID = targetSceneId;

		// Each departed scene is stored once; repeats are skipped.
		if(!mData.RateusSceneList.Contains(mData.lastSceneId))
		{
			mData.RateusSceneList.Add(mData.lastSceneId);
		}
		
		targetSceneName = targetSceneId.GetSceneName();
		mainCtrl.StartCoroutine(LoadNewSceneProcess());
		
		recordStateModel.EnterSceneCountWithRankPopClose++;
	}
	
	IEnumerator LoadNewSceneProcess()
	{		
		// Set true again only in OnSceneLoadFinished, which is what makes Execute reject
		// overlapping loads.
		mainCtrl.SceneTranstionFinished = false;
		isNewSceneLoaded = false;

		GameObject pTransition = (GameObject)GameObject.Instantiate(Resources.Load(targetSceneTransitionResName, typeof(GameObject))) as GameObject;
		// The overlay must survive both scene switches below, so it is destroyed explicitly later.
		GameObject.DontDestroyOnLoad(pTransition);
		
		TallenorSignals.SceneLoadProgress.Dispatch ((float)0.1);
		yield return new WaitForSeconds (0.5F);
		TallenorSignals.SceneLoadProgress.Dispatch ((float)0.3);
		mData.endSceneSignal.Dispatch(targetSceneId);
		
		yield return new WaitForEndOfFrame();
		// endSceneSignal listeners can set delayEndScene to hold off leaving the current scene;
		// this polls once per frame until it clears.
		while(mData.delayEndScene)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// The handler is attached only around each switch and removed afterwards, so
		// OnNewSceneLoaded fires only for the load being waited on.
		GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
		GameApplication.Instance.SceneManager.SwitchScene("Empty");
		while(isNewSceneLoaded == false)
		{
			yield return new WaitForEndOfFrame();
		}
		TallenorSignals.SceneLoadProgress.Dispatch ((float)0.6);
		GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;

		soundManager.StopSoundLayer (SoundLayer.Main);
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds (0.2F);
		TallenorSignals.SceneLoadProgress.Dispatch ((float)0.9);
		
		// Reset so this wait ends on the target scene's load, not the earlier "Empty" one.
		isNewSceneLoaded = false;
		GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
		GameApplication.Instance.SceneManager.SwitchScene(targetSceneName);
		
		while(isNewSceneLoaded == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		TallenorSignals.SceneLoadProgress.Dispatch ((float)1);
		GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;
				
		// The last value sent on loadLevelDelaySignal decides: true holds the coroutine here,
		// false lets it continue.
		while(delayLoadLevel)
		{
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForSeconds(0.2f);
		// Waits for SceneLoadProgressFinish; until it is dispatched the command is not released.
		while(mLoadProgressFinish == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(CanShowInsterstitial)
		{
			mIsInterstitlaAdClosed = false;
			
			// To avoid playing music
			var pAudioMuteStatus = ZenmeNia.TallenorAudio.IsOn;
			ZenmeNia.TallenorAudio.IsOn = false;

			// Listening starts before Show so the close result is not missed.
			interstitialAdResultSignal.AddListener (OnInterstitialAdResutl);
			locationManager.Show (ApplicationLocation.SceneTransitions);
			
			yield return new WaitForEndOfFrame();
			// Destroyed one frame after the ad is shown, so the overlay covers the scene until the
			// ad appears.
			GameObject.Destroy(pTransition);
			while(mIsInterstitlaAdClosed == false)
			{
				yield return new WaitForEndOfFrame();
			}
			interstitialAdResultSignal.RemoveListener (OnInterstitialAdResutl);
			
			// Revert the TallenorAudio state
			ZenmeNia.TallenorAudio.IsOn = pAudioMuteStatus;
		}
		else
		{
			GameObject.Destroy(pTransition);
		}
		yield return new WaitForEndOfFrame();
		Resources.UnloadUnusedAssets();
		System.GC.Collect ();

		yield return new WaitForEndOfFrame();
		OnSceneLoadFinished();
	}


	private void LoadProgressFinish(bool pState)
	{
		mLoadProgressFinish = true;
	}

	/// <summary>
	/// True only after the guide is over, without the NoAds purchase, with an ad ready, and for one
	/// of the listed target scenes.
	/// </summary>
	private bool CanShowInsterstitial 
	{
		get
		{
			if(!mainCtrl.isGuideOver)
			{
				return false;
			}
			if(mainCtrl.IsPurchased(GameProductId.NoAds))
			{
				return false;
			}
			
			if (locationManager.IsReady (ApplicationLocation.SceneTransitions) == false)
			{
				return false;
			}
			
			switch(targetSceneId)
			{
				case GameSceneID.Show:
				case GameSceneID.Nail:
				case GameSceneID.Clinic:
				case GameSceneID.Shaping:
				case GameSceneID.Gym:
				case GameSceneID.CoverPage:
				case GameSceneID.Map:
				case GameSceneID.Dress:
				case GameSceneID.Photo:
				case GameSceneID.Spa:
				case GameSceneID.MakeUp:
				case GameSceneID.HairSalon:
				case GameSceneID.DressBoy:
				{
					return true;
				}
				default:{
					return false;
				}
			}
		}
	}
	
	
	private void OnInterstitialAdResutl(LocationResult pLocationResult)
	{
		if (pLocationResult.location ==  ApplicationLocation.Interstitial || pLocationResult.location == ApplicationLocation.SceneTransitions)
		{			
			mIsInterstitlaAdClosed = true;
		}
	}

	private void OnSceneLoadFinished()
	{
		//fit for different resolutions, make sure the touch sensitive is equal with different devices (is) 
		if (EventSystem.current != null)
		{
			// Sets the drag threshold to 0.5 cm in pixels: at 320 dpi, 0.5 * 320 / 2.54 ≈ 62.99,
			// cast to 62. A dpi of 0 gives 0.
			EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
		}

		TallenorSignals.SceneLoadProgressFinish.RemoveListener(LoadProgressFinish);
		mData.loadLevelDelaySignal.RemoveListener(OnFinishedLoadSignalEvent);
		// Listeners run while SceneTranstionFinished is still false, so a load requested from them
		// is dropped by Execute.
		mData.loadLevelFinishedSignal.Dispatch();
		mainCtrl.SceneTranstionFinished = true;
		TallenorSignals.sceneLockMaskSignal.Dispatch(true);
		
		Release();
	}
	
	private void OnFinishedLoadSignalEvent(bool pResult)
	{
		// True pauses the coroutine's wait loop; false releases it.
		delayLoadLevel = pResult;
	}
	
	private void OnNewSceneLoaded(string pSceneName)
	{
		Debug.LogWarning("New Scene Loaded! " + pSceneName);
		isNewSceneLoaded = true;
	}
}
