// Stand-in for the TabTale PSDK: the consent service; there is no privacy screen here, so each request to show it is counted.
namespace TabTale.Plugins.PSDK
{
    public class PsdkConsentService
    {
        public int privacySettingsShownCount;

        public void ShowPrivacySettings()
        {
            privacySettingsShownCount++;
        }
    }
}
