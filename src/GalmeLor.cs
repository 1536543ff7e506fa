/*
 * Static helpers not tied to one game object: recursive layer assignment, a real-time wait that
 * ignores Time.timeScale, and device checks based on screen size and system memory. The
 * screen-proportion factor and the low-memory flag are computed on first read and kept in static
 * fields for the rest of the run.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Main script that allow to perform game independent tasks.
/// </summary>
public class GalmeLor : MonoBehaviour 
{
    private void Awake()
    {
    }

    #region Static methods

    /// <summary>
    /// Recurses depth-first, so the root and every descendant end up on the same layer.
    /// </summary>
    public static void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
            MoveToLayer(child, layer);
    }

    /// <summary>
	/// Gets the angle between two vectors.
	/// </summary>
	public float GetVectorsAngle2D(Vector2 v0, Vector2 v1)
    {
		// Atan2 takes x first, so angles are measured from the +y axis. The difference is
		// converted to degrees with its sign flipped, then wrapped into -180..180. Example: v0 =
		// (0,1) and v1 = (1,0) give theta1 = 0 and theta2 = π/2, so r = -90.
		float theta1 = Mathf.Atan2(v0.x, v0.y);
		float theta2 = Mathf.Atan2(v1.x, v1.y);
		float r = (theta2 - theta1) * (180f / -Mathf.PI);
		
		if (r > 180f)
			return r - 360f;
		if (r < -180f)
			return r + 360f;
		return r;
	}

    /// <summary>
    /// Wait for specified actual seconds, not the delted time regardless.
    /// </summary>
    public static Coroutine WaitForRealSeconds(MonoBehaviour behaviour, float seconds)
    {
        return behaviour.StartCoroutine(WaitForRealSecondsIEnumerator(seconds));
    }

    private static IEnumerator WaitForRealSecondsIEnumerator(float seconds)
    {
        // realtimeSinceStartup is unaffected by Time.timeScale, so the wait still ends while the
        // game is paused.
        float endRealTime = Time.realtimeSinceStartup + seconds;
        // Yielding 1 makes Unity wait one frame, the same as yielding null.
        while (endRealTime > Time.realtimeSinceStartup)
            yield return 1;
    }

    private IEnumerator WaitOneRealSecond()
    {
        yield return StartCoroutine(WaitForRealSecondsIEnumerator(1f));
    }

    #endregion

    #region Members

    /// <summary>
    /// A value of -1 means the factor has not been computed yet.
    /// </summary>
    private static float screenProportiesNormalizedFactor = -1f;
    /// <summary>
    /// Gets a normalized value that is based on proportion of device screen.
    /// </summary>
    public static float ScreenProportiesNormalizedFactor
    {
        get
        {
            if (screenProportiesNormalizedFactor == -1)
            {
                int screenWidth = Screen.width;
                int screenHeight = Screen.height;
                // The two values are swapped so that width is always the longer side, which makes
                // the factor independent of orientation.
                if (screenWidth < screenHeight)
                {
                    screenWidth = screenHeight;
                    screenHeight = Screen.width;
                }
                // Example: 1920x1080 has a ratio of 1.778, giving 2.25 * 1.778 - 3 = 1.0. A 4:3
                // screen gives 2.25 * 1.333 - 3 = 0.
                screenProportiesNormalizedFactor = 2.25f * ((float)screenWidth / screenHeight) - 3;
            }
            return screenProportiesNormalizedFactor;
        }
    }

    public static bool IsSlowDevice { get { return false; } }
    public static bool IsVeryFastDevice { get { return false; } }

    public static bool IsRetinaDevice
    {
        get 
        { 
            // True only when the shorter side exceeds 768 pixels and the longer side exceeds 1024.
            if (Mathf.Min(Screen.width, Screen.height) > 768 && Mathf.Max(Screen.width, Screen.height) > 1024)
                return true; 
            else 
                return false;
        }
    }

    private static bool isLowMemoryDevice;
    private static bool checkDeviceMemory = true;
    public static bool IsLowMemoryDevice
    {
        get
        {
            if (checkDeviceMemory)
            {
                checkDeviceMemory = false;
                // systemMemorySize is in megabytes and is read only on the first access.
                isLowMemoryDevice = SystemInfo.systemMemorySize < 900;
            }
            return isLowMemoryDevice;
        }
    }

    public static bool IsIPadDevice()
    {
        return false;
    }

    #endregion
}
