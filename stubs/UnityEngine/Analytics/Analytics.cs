// Stand-in for Unity Analytics: each custom event is written to the log; nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, InvalidData }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string n) { return CustomEvent(n, null); }

        public static AnalyticsResult CustomEvent(string n, IDictionary<string, object> d)
        {
            Debug.Log("Analytics event " + n + (d == null ? "" : " {" + string.Join(", ", d.Select(p => p.Key + "=" + p.Value)) + "}"));
            return AnalyticsResult.Ok;
        }
    }
}
