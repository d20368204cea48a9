/*
 * Boots the host and checks that the injection binder returns the live scene objects, including
 * children of the main controller and a back-button service shared by its class and interface
 * bindings, then dispatches a map load.
 */
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartBindsTheRealObjectsAndTheSignalCommands()
    {
        IInjectionBinder binder = Host.Boot();

        Assert.Same(GameData.Instance, binder.GetInstance<GameData>());
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        Assert.Same(GameApplication.Instance.Transform, mainCtrl.transform.parent);
        Assert.Same(mainCtrl.GetComponentInChildren<GamePluginManager>(), binder.GetInstance<GamePluginManager>());
        Assert.Same(mainCtrl.GetComponentInChildren<GamePlayerDressController>(), binder.GetInstance<GamePlayerDressController>());
        BackButtonService backService = Object.FindObjectOfType<BackButtonService>();
        Assert.Same(backService, binder.GetInstance<BackButtonService>());
        // The interface and class bindings must resolve to one instance.
        Assert.Same(backService, binder.GetInstance<IBackButtonService>());
        Assert.Same(mainCtrl.transform, binder.GetInstance<TallenorAssetsManager>().transform.parent);
        Assert.Same(mainCtrl.transform, binder.GetInstance<TallenorDialogManager>().transform.parent);

        binder.GetInstance<GameLoadLevelSignal>().Dispatch(GameSceneID.Map);
        // The transition flag is still false right after dispatch, so the load does not finish
        // within the dispatch call.
        Assert.False(mainCtrl.SceneTranstionFinished);
    }
}
