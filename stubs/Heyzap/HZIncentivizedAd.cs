// Stand-in for the Heyzap ads SDK's HZIncentivizedAd: an ad is always available, and showing it reports at once that it was watched to the end.
using UnityEngine;

namespace Heyzap
{
    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        const string DEFAULT_TAG = "default";

        static AdDisplayListener adDisplayListener;

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            adDisplayListener = listener;
        }

        public static bool IsAvailable()
        {
            return true;
        }

        public static void Show()
        {
            Debug.Log("[Heyzap] HZIncentivizedAd.Show: watched to the end");
            Notify("show");
            Notify("incentivized_result_complete");
            Notify("hide");
        }

        static void Notify(string state)
        {
            AdDisplayListener listener = adDisplayListener;
            if (listener != null)
            {
                listener(state, DEFAULT_TAG);
            }
        }
    }
}
