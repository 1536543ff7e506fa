/*
 * Fades a renderer's material between fully transparent black and 75% opaque black. The component
 * is found through a lazily cached scene lookup. Anim sets the direction and switches the
 * component on. Update then eases the colour using unscaled real time and switches itself off on
 * arrival, also hiding the renderer after a fade-out.
 */
using UnityEngine;

public class DimmerAnim : MonoBehaviour {
    private static DimmerAnim instance = null;
    public static DimmerAnim Instance {
        get {
            if(instance==null) {
                // The search runs only while nothing is cached; if no object is found this just
                // logs, so callers receive null.
                instance = FindObjectOfType(typeof(DimmerAnim)) as DimmerAnim;
                if(instance==null) {
                    Debug.LogError("BlackPlane instance not found.");
                }
            }
            return instance;
        }
    }

    private Renderer rend;
    private Material mat;

    private Color col0;
    private Color col1;
    private Color currentColor;
    private bool show;

    private float realDeltaTime = 0;
    private float lastRealTime = 0;

    // Use this for initialization
    void Start () {
        rend = this.GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so tinting it leaves
        // the shared material asset unchanged.
        mat = rend.material;

        col0 = new Color(0,0,0,0);
        col1 = new Color(0,0,0,0.75f);
        mat.color = col0;
        rend.enabled = false;
        // Disabled so Update does not run until Anim is called.
        this.enabled = false;
    }

    public void Anim(bool _show) {
        show = _show;
        if(show) {
            rend.enabled = true;
        }

        // Reset here so the first Update measures from this call, not from the end of the previous
        // fade.
        lastRealTime = Time.realtimeSinceStartup;
        this.enabled = true;
    }
    
    // Update is called once per frame
    void Update () {
        realDeltaTime = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;

        if(show) {
            // This is an exponential ease. At 60 fps the factor is about 0.067, closing roughly 7%
            // of the remaining gap per frame, and the 0.74 threshold snaps the final bit.
            currentColor = Color.Lerp(currentColor, col1, realDeltaTime * 4);
            if(currentColor.a > 0.74f) {
                currentColor = col1;
                this.enabled = false;
            }
        }
        else {
            currentColor = Color.Lerp(currentColor, col0, realDeltaTime * 4);
            if(currentColor.a < 0.01f) {
                currentColor = col0;
                rend.enabled = false;
                this.enabled = false;
            }
        }
        mat.color = currentColor;
    }
}
