// Stand-ins for the analytics SDKs: Cheetah's CMPSDKBindings writes each report to the log and
// keeps it (nothing is sent); GameAnalytics' GAResourceFlowType.
using System.Collections.Generic;
using UnityEngine;

namespace Cheetah
{
    public static class CMPSDKBindings
    {
        /// <summary>Every report received, in order: (category, data).</summary>
        public static readonly List<KeyValuePair<string, string>> Reports = new List<KeyValuePair<string, string>>();

        public static void BELNERENInitCMPlaySDK() { }

        public static void BELNERENReportData(string category, string data)
        {
            Reports.Add(new KeyValuePair<string, string>(category, data));
            Debug.Log("[analytics] " + category + ": " + data);
        }
    }
}

public enum GAResourceFlowType { Source = 1, Sink = 2 }
