/*
 * A Strange IoC root context. mapBindings registers cross-context singletons for sound, modality,
 * inventory, location and ad signals. It also binds the scene's existing BackButtonService and
 * wires the rewarded-ads and game-start signals to their commands. Launch then dispatches the
 * start signal, which runs CocoGameStartCommand.
 */
using UnityEngine;
using strange.extensions.context.impl;
using TabTale;
using TabTale.Publishing;

// The game's root context: binds what the game injects and CocoGameStartCommand does not bind, then starts the game.
public class GameContext : MVCSContext
{
    public GameContext(MonoBehaviour view) : base(view)
    {
    }

    protected override void mapBindings()
    {
        injectionBinder.Bind<SoundManager>().ToSingleton().CrossContext();
        injectionBinder.Bind<IModalityManager>().To<ModalityManager>().ToSingleton().CrossContext();
        // Binds the BackButtonService already in the scene, so one must exist before the context
        // starts; otherwise null is bound.
        injectionBinder.Bind<IBackButtonService>().ToValue(Object.FindObjectOfType<BackButtonService>()).CrossContext();
        injectionBinder.Bind<InventoryStateModel>().ToSingleton().CrossContext();
        injectionBinder.Bind<ILocationManager>().To<LocationManager>().ToSingleton().CrossContext();
        injectionBinder.Bind<LocationClosedSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<RequestInterstitialSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<PsdkSessionStartSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<RewardedAdResultSignal>().ToSingleton().CrossContext();
        injectionBinder.Bind<RequestRewardedAdsSignal>().ToSingleton().CrossContext();
        commandBinder.Bind<RequestRewardedAdsSignal>().To<RequestRewardedAdsCommand>();

        // Unlike the bindings above, this one is not cross-context, so only this context gets the
        // start signal.
        injectionBinder.Bind<CocoGameStartSignal>().ToSingleton();
        commandBinder.Bind<CocoGameStartSignal>().To<CocoGameStartCommand>();
    }

    public override void Launch()
    {
        injectionBinder.GetInstance<CocoGameStartSignal>().Dispatch();
    }
}
