/*
 * Starts a native analytics SDK and reports category-tagged events to it. SendEvent flattens a
 * string dictionary into one key=value string joined by '&' and passes it on. It reports nothing
 * while Application.internetReachability says the device has no network. When PluginsBinding's
 * debug flag is set, each reported event is also logged with its parameters, time and frame count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

using Cheetah;

public class BELNERENProvider : MonoBehaviour
{


    public static void InitBELNEREN()
    {
        Cheetah.CMPSDKBindings.BELNERENInitCMPlaySDK();
    }


    public static void SendEvent(string category, Dictionary<string, string> parameters)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (parameters != null)
        {
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                // For {a:1, b:2} this builds "a=1&b=2&", and the trailing separator is removed
                // later.
                sb.AppendFormat("{0}={1}&", kvp.Key, kvp.Value);
            }
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {

            // Null or empty parameters give an empty report string.
            string reportData = sb.ToString().TrimEnd('&');

            Cheetah.CMPSDKBindings.BELNERENReportData(category, reportData);

            if(PluginsBinding.Instance.galmelorDebug){
                var paramString = string.Empty;
                if (parameters != null)
                {
                    foreach (KeyValuePair<string, string> kvp in parameters)
                    {
                        paramString += "key: "+kvp.Key+" = "+kvp.Value+";\n";
                    }
                }
                Debug.Log("[GalmeLor] BELNERENProvider :: SEND EVENT :: " + category +" :: " + Time.time + " (frame: " + Time.frameCount + ")\n Cheetah.CMPSDKBindings.BELNERENReportData:\nparams:\n"+paramString);
            }
        }

    }

}
