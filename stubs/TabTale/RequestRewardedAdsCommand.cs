// Stand-in for the TabTale framework: RequestRewardedAdsCommand, answers a RequestRewardedAdsSignal: it shows the rewarded-ads location
// when it is ready (never, unless a test made it ready) and dispatches RewardedAdResultSignal(success, element).
using strange.extensions.command.impl;
using TabTale.Publishing;

namespace TabTale
{
    public class RequestRewardedAdsCommand : Command
    {
        [Inject]
        public GameElementData element { get; set; }

        [Inject]
        public ILocationManager locationManager { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardedAdResultSignal { get; set; }

        public override void Execute()
        {
            bool success = locationManager.IsReady(ApplicationLocation.RewardedAds);
            if (success)
                locationManager.Show(ApplicationLocation.RewardedAds);
            rewardedAdResultSignal.Dispatch(success, element);
        }
    }
}
