/*
 * Sets up the game's dependency wiring as a StrangeIoC command. It binds signal-to-command pairs
 * and shared data types first, then the state models, then puts live scene objects into the
 * injector as fixed values. The main controller is instantiated from a Resources prefab and placed
 * under the application's transform. The plugin manager and dress controller are looked up on that
 * controller, so it must exist before those lookups run. The asset and dialog managers are reused
 * when they already exist and created otherwise, then moved under the main controller; every
 * binding is cross-context, so other contexts can inject it.
 */
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.command.api;
using strange.extensions.command.impl;

public class CocoGameStartCommand : Command
{
	/// <summary>
	/// Runs HandleCustomBindings before any scene object is touched; later steps depend on the main
	/// controller having been created before its children are searched.
	/// </summary>
	public override void Execute ()
	{
        //绑定自定义脚本
        HandleCustomBindings();
		
        //Model
        injectionBinder.Bind<GameRecordStateModel>().ToSingleton().CrossContext();
		// ToSingleton makes the injector create one instance on first request and hand that same
		// instance to every injection point; CrossContext shares it with other contexts as well.
		injectionBinder.Bind<GameCountryScoreStateModel>().ToSingleton().CrossContext();
		injectionBinder.Bind<GameContactRecordStateModel>().ToSingleton().CrossContext();

        #region 整体数据 + MainController
        //获取并绑定全局单例数据
        GameData ins = GameData.Instance;
        // GameData is bound to the object returned by its own Instance property instead of letting
        // the injector build one, so injected and static access see the same object.
        injectionBinder.Bind<GameData>().ToValue(ins).CrossContext();

	    //实例化主工程GameMainController
        GameObject mainControllerObj = GameObject.Instantiate(Resources.Load("LocalFramework/GameMainController", typeof(GameObject))) as GameObject;
        // The two lookups below search only this object and its children, so the prefab must
        // contain the plugin manager and dress controller.
        mainControllerObj.transform.SetParent(TabTale.GameApplication.Instance.Transform);
        GameMainController mainCtrl = mainControllerObj.GetComponent<GameMainController>();
		injectionBinder.Bind<GameMainController>().ToValue(mainCtrl).CrossContext();
        
        //绑定plugin脚本
        GamePluginManager pluginManager = mainCtrl.GetComponentInChildren<GamePluginManager>();
        // GetComponentInChildren checks the controller object itself and its active children, and
        // returns the first match it finds.
        injectionBinder.Bind<GamePluginManager>().ToValue(pluginManager).CrossContext();

        //绑定角色控制器
        GamePlayerDressController playerDressController = mainCtrl.GetComponentInChildren<GamePlayerDressController>();
        injectionBinder.Bind<GamePlayerDressController>().ToValue(playerDressController).CrossContext();
        
        //绑定back脚本
        TabTale.BackButtonService backService = UnityEngine.GameObject.FindObjectOfType<TabTale.BackButtonService>();
        // FindObjectOfType searches the loaded scenes for an active instance; unlike the asset
        // manager below, no fallback object is created when none is found.
        injectionBinder.Bind<TabTale.BackButtonService>().ToValue(backService).CrossContext();		
			
        //绑定AssetManager
        CocoAssetsManager assetManager = UnityEngine.GameObject.FindObjectOfType<CocoAssetsManager>();
        // An asset manager already present in the scene is reused; a new GameObject is created for
        // it only when none is found.
        if (assetManager == null)
        {
            GameObject obj = new GameObject("CocoAssetsManager");
            assetManager = obj.AddComponent<CocoAssetsManager>();
        }
        // The manager is moved under the main controller whether it was found or created, so its
        // place in the hierarchy is the same in both cases.
        assetManager.transform.SetParent(mainControllerObj.transform);
        injectionBinder.Bind<CocoAssetsManager>().ToValue(assetManager).CrossContext();

		//bind dialog manage
        var cocoDialogManager = CocoDialogManager.Instance;
        // When no instance exists yet, the dialog manager is created from a Resources prefab,
        // which must carry a CocoDialogManager component.
        if (cocoDialogManager == null) 
        {
            GameObject obj = GameObject.Instantiate (Resources.Load<GameObject> ("CocoDialogManager")) as GameObject;
            cocoDialogManager = obj.GetComponent<CocoDialogManager> ();
        }

	    cocoDialogManager.transform.SetParent(mainControllerObj.transform);
	    injectionBinder.Bind<CocoDialogManager>().ToValue(cocoDialogManager).CrossContext();

        #endregion
    }

    private void HandleCustomBindings()
	{
		//场景加载
        injectionBinder.Bind<GameLoadLevelSignal>().ToSingleton().CrossContext();
        // The signal is bound as a singleton so all senders share one object, and the command
        // binding runs GameLoadLevelCommand each time that signal is dispatched.
        commandBinder.Bind<GameLoadLevelSignal>().To<GameLoadLevelCommand>();

		//UI-Category item
		injectionBinder.Bind<CocoAssetData>().CrossContext();
		injectionBinder.Bind<CocoUICategoryData>().CrossContext();
		injectionBinder.Bind<CreateUICategorySignal>().ToSingleton().CrossContext();
		commandBinder.Bind<CreateUICategorySignal>().To<CreateUICategoryCommand>();

		//Texture painter For MakeUp
		injectionBinder.Bind<GameMakeupSetupSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<GameMakeupSetupSignal>().To<GameMakeupSetupCommand>();
		// The makeup controller, paint kit and step data are single shared instances, so
		// everything that injects them sees the same state.
		injectionBinder.Bind<GameMakeupController>().ToSingleton().CrossContext();
		injectionBinder.Bind<CocoMakeupPaintKit>().ToSingleton().CrossContext();
        injectionBinder.Bind<MakeupStepData>().ToSingleton().CrossContext();

		//Texture painter For Spa
		injectionBinder.Bind<GameSpaSetupSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<GameSpaSetupSignal>().To<GameSpaSetupCommand>();
		injectionBinder.Bind<SpaCleanMainPaintSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<SpaCleanMainPaintSignal>().To<SpaCleanMainPaintCommand>();

		//Save
		injectionBinder.Bind<SaveImageSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<SaveImageSignal>().To<SaveImageCommand>();

		//pick
		injectionBinder.Bind<RequestPickImageByAlbumSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<RequestPickImageByAlbumSignal>().To<RequestPickImageByAlbumCommand>();

		//stagram
		injectionBinder.Bind<TabTale.StagramStateModel>().ToSingleton().CrossContext();

		//ministore
		injectionBinder.Bind<GameShowMiniStoreSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<GameShowMiniStoreSignal>().To<GameShowMiniStoreCommand>();

		//rateus
		injectionBinder.Bind<GameShowRateUsSignal>().ToSingleton().CrossContext();
		commandBinder.Bind<GameShowRateUsSignal>().To<GameShowRateUsCommand>();
		// RateUsCloseSignal is bound for injection only, with no command attached; it does
		// something only where listeners are added to it.
		injectionBinder.Bind<RateUsCloseSignal>().ToSingleton().CrossContext();

		//hairsalon
		injectionBinder.Bind<HairSalonPutdownHairSignal>().ToSingleton().CrossContext();

        //partyDesign
        injectionBinder.Bind<CountrySelect>().ToSingleton().CrossContext();


        //partyDesign
        injectionBinder.Bind<RankCategoryItemSelect>().ToSingleton().CrossContext();

	}
}
