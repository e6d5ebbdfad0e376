// Stand-in for the Heyzap ads SDK's HeyzapAds: start, GDPR consent, debug logs and test suite are logged.
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public static void Start(string publisher_id, int options)
        {
            Debug.Log("[Heyzap] Start publisher " + publisher_id + " options " + options);
        }

        public static void ShowDebugLogs()
        {
            Debug.Log("[Heyzap] ShowDebugLogs");
        }

        public static void SetGdprConsent(bool consentGiven)
        {
            Debug.Log("[Heyzap] SetGdprConsent " + consentGiven);
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("[Heyzap] ShowMediationTestSuite");
        }
    }
}
