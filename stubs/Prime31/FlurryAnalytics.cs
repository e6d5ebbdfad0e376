// Stand-in for Prime31's FlurryAnalytics plugin: the session start is logged.
using UnityEngine;

namespace Prime31
{
    public class FlurryAnalytics
    {
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Debug.Log("[Flurry] startSession " + apiKey + " crash reporting " + enableCrashReporting);
        }
    }
}
