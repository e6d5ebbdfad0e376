// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent): each event is written to the log with its values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string values = eventData == null ? string.Empty : string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value));
            Debug.Log("[Analytics] " + customEventName + " {" + values + "}");
            return AnalyticsResult.Ok;
        }
    }
}
