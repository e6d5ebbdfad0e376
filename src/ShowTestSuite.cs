using UnityEngine;

public class ShowTestSuite : MonoBehaviour
{
// Start is called before the first frame update
    void Start()
    {
#if UNITY_ANDROID
		Heyzap.HeyzapAds.Start("YOUR_ANDROID_PUBLISHER_ID", 0);
		Heyzap.HeyzapAds.ShowDebugLogs();
#elif UNITY_IPHONE
		Heyzap.HeyzapAds.Start("YOUR_IOS_PUBLISHER_ID", 0);
		Heyzap.HeyzapAds.ShowDebugLogs();
#endif
		Heyzap.HeyzapAds.ShowMediationTestSuite();
    }
}
