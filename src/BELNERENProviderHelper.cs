/*
 * Sends an event through BELNERENProvider.SendEvent only after one or more end-of-frame points
 * have passed, instead of at the moment it is requested. SendEventFix logs the request when the
 * galmelorDebug flag is set, then starts a coroutine on this component. That coroutine does the
 * waiting and the actual send. The scene component is found and cached by the Instance getter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BELNERENProviderHelper : MonoBehaviour
{
    static BELNERENProviderHelper instance;
    public static BELNERENProviderHelper Instance
    {
        get
        {
            // The scene is searched only while nothing is cached; if no component exists, an error
            // is logged and null is returned.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(BELNERENProviderHelper)) as BELNERENProviderHelper;
                if (instance == null)
                {
                    Debug.LogError("[GalmeLor] BELNERENProviderHelper not found!");
                }
            }
            return instance;
        }
    }

    public void SendEventFix(string category, Dictionary<string, string> parameters, int waitForFrames)
    {
        if (PluginsBinding.Instance.galmelorDebug)
        {
            Debug.LogWarning("[GalmeLor] ________ SendEventFix ::: " + category + ", frame: " + Time.frameCount + " ::: wait " + waitForFrames + " frames");
        }

        StartCoroutine(FixForOneFrameSendEvent(category, parameters, waitForFrames));
    }

    IEnumerator FixForOneFrameSendEvent(string category, Dictionary<string, string> parameters, int waitForFrames)
    {
        // This first yield resumes at the end of the current frame. With waitForFrames 0 the event
        // goes out then; with 2 it goes out at the end of the second frame after. Negative counts
        // act like 0.
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < waitForFrames; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        BELNERENProvider.SendEvent(category, parameters);
    }
}
