// Stand-in for the TabTale publishing SDK: ApplicationLocation, the places in the app where an ad may be shown.
namespace TabTale.Publishing
{
    public enum ApplicationLocation
    {
        SceneTransitions,
        Interstitial,
        RewardedAds
    }
}
