/*
 * Collects static helpers: recursive layer assignment, a signed 2D angle, a coroutine-based wait
 * in unscaled real time, and a cached aspect-ratio factor. It also has device flags, most of which
 * return fixed values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class GalmeLorLibrary : MonoBehaviour {
    private static float screenProportiesNormalizedFactor = -1;

    // Use this for initialization
    void Awake () {
    }
    
    /// <summary>
    /// Depth-first: sets the root, then every descendant at any depth.
    /// </summary>
    public static void MoveToLayer(Transform root, int layer) {
        root.gameObject.layer = layer;
        foreach (Transform child in root) {
            MoveToLayer(child, layer);
        }
    }
    
    /// <summary>
    /// Atan2(x, y) measures each vector from +Y. Negating the difference makes counter-clockwise
    /// positive, and the result is wrapped into [-180, 180]. Example: from (0,1) to (1,0) gives
    /// -90.
    /// </summary>
    public float GetVectorsAngle2D(Vector2 v0, Vector2 v1) {
        float angleFromY_A = Mathf.Atan2(v0.x, v0.y);
        float angleFromY_B = Mathf.Atan2(v1.x, v1.y);
        var angle = (angleFromY_B - angleFromY_A) * -Mathf.Rad2Deg;
        if (angle > 180f) {
            return (angle - 360f);
        }
        else if (angle < -180f) {
            return (angle + 360f);
        }
        return angle;
    }
    
    public static Coroutine WaitForRealSeconds(MonoBehaviour behaviour, float seconds)
    {
        return behaviour.StartCoroutine(WaitForRealSecondsIEnumerator(seconds));
    }
    private static IEnumerator WaitForRealSecondsIEnumerator(float seconds)
    {
        // Yields once per frame until the realtime clock passes the end, so Time.timeScale does
        // not stretch the wait.
        float endRealTime = Time.realtimeSinceStartup + seconds;
        while (endRealTime > Time.realtimeSinceStartup)
            yield return 1;
    }
    private IEnumerator WaitOneRealSecond() {
        yield return StartCoroutine(WaitForRealSecondsIEnumerator(1.0f));
    }

    public static float ScreenProportiesNormalizedFactor {
        get {
            // -1 works as the unset marker because the ratio is at least 1, so the factor is at
            // least -0.75. It is computed only once, so later resolution changes are not picked
            // up.
            if(screenProportiesNormalizedFactor==-1) {
                int width = Screen.width;
                int height = Screen.height;
                if(width < height) {
                    width = height;
                    height = Screen.width;
                }
                // Long side over short side, so orientation does not matter: 4:3 gives 0 and 16:9
                // gives 1.
                screenProportiesNormalizedFactor = 2.25f * ((float)width / height) - 3f;
            }
            return screenProportiesNormalizedFactor;
        }
    }
    
    public static bool IsSlowDevice {
        get {
            return true;
        }
    }
    
    public static bool IsVeryFastDevice {
        get {
            return false;
        }
    }

    public static bool IsRetinaDevice {
        get {
            // Both sides must be exceeded: 1536x2048 qualifies, while 768x1024 does not.
            if(Mathf.Min(Screen.width, Screen.height)>768 && Mathf.Max(Screen.width,Screen.height)>1024) {
                return true;
            }
            return false;
        }
    }
    
    public static bool IsLowMemoryDevice {
        get {
            return true;
        }
    }

    public static bool IsIPadDevice() {
        return false;
    }
}
