// Stand-in for the TabTale PSDK (publishing SDK): PSDKMgr, the entry to the SDK's audience and consent services.
namespace TabTale.Plugins.PSDK
{
    public class PSDKMgr
    {
        public static readonly PSDKMgr Instance = new PSDKMgr();

        private readonly PsdkAudience audience = new PsdkAudience();
        private readonly PsdkConsentService consentService = new PsdkConsentService();

        public PsdkAudience GetAudience()
        {
            return audience;
        }

        public PsdkConsentService GetConsentService()
        {
            return consentService;
        }
    }
}
