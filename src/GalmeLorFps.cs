/*
 * Shows frame-rate statistics on a TextMesh every frame. Each frame's rate is stored in a 200-slot
 * table whose entries expire one second after being written. Average, minimum, maximum and count
 * therefore cover roughly the last second. Separately, a ring of the last 200 frame durations
 * yields the longest frame in milliseconds.
 */
using UnityEngine;

public class GalmeLorFps : MonoBehaviour {
    public TextMesh txt;
    private const int BUFOR_LENGTH = 200;
    private float[] fpsVals = new float[BUFOR_LENGTH];
    private float[] fpsValsValidityTime = new float[BUFOR_LENGTH];
    private float[] updateTimes = new float[BUFOR_LENGTH];
    private int updateTimesIndex;
    private float maxUpdateTime = 0;
    private string parseParam = "F1";
    private float fps;
    private float minFps;
    private float maxFps;
    private float averageFps;
    private int averageFpsCounter;
    private bool enterFps = false;
    private int[] targetFpsValues = new int[] { 15, 20, 25, 30, 45, 60};
    private int targetFps;
    private int targetFpsIndex;



    // Use this for initialization
    void Start () {
        Application.targetFrameRate = 60;
        targetFps = Application.targetFrameRate;
        targetFpsIndex = 0;

        for(int i=0; i<BUFOR_LENGTH; i++) {
            // -1 lies before any Time.time, so every slot starts expired and free to take a
            // sample.
            fpsValsValidityTime[i] = -1;
        }
    }


    void Update () {
        // Lets only the first expired slot found in the scan below take this frame's sample.
        enterFps = true;
        fps = 1.0f / Time.deltaTime;

        minFps = float.MaxValue;
        maxFps = float.MinValue;
        averageFps = 0;
        averageFpsCounter = 0;
        // Ring buffer: the index wraps to 0 after slot 199, overwriting the oldest duration.
        updateTimes[updateTimesIndex] = (Time.deltaTime * 1000.0f);
        updateTimesIndex++;
        if(updateTimesIndex >= updateTimes.Length) {
            updateTimesIndex = 0;
        }
        maxUpdateTime = 0;
        for(int i=0; i<BUFOR_LENGTH; i++) {
            if(enterFps) {
                if(fpsValsValidityTime[i] < Time.time) {
                    fpsValsValidityTime[i] = Time.time + 1.0f;
                    fpsVals[i] = fps;
                    enterFps = false;
                }
            }
            else {
                // Expired slots past the one just filled are zeroed. Zero marks a slot as empty
                // and keeps it out of the sums below.
                if(fpsValsValidityTime[i] < Time.time) {
                    fpsVals[i] = 0;
                }
            }

            // At a steady 60 fps about 60 slots hold values, so COUNTED FPS reads near 60.
            if(fpsVals[i] != 0) {
                averageFps += fpsVals[i];
                averageFpsCounter++;
                if(minFps > fpsVals[i]) {
                    minFps = fpsVals[i];
                }
                if(maxFps < fpsVals[i]) {
                    maxFps = fpsVals[i];
                }
            }

            // The maximum is taken over all 200 recorded durations, not just the last second.
            if(maxUpdateTime < updateTimes[i] )
            {
                maxUpdateTime = updateTimes[i];
            }
        }
        txt.text = "FPS: " + fps.ToString(parseParam) + 
            "\nCOUNTED FPS: " + averageFpsCounter +
            "\nAVERAGE FPS: " + (averageFps / averageFpsCounter).ToString(parseParam) + 
            "\nMIN FPS: " + minFps.ToString(parseParam) + 
            "\nMAX FPS: " + maxFps.ToString(parseParam) +
            "\nmaxUpdTime = " + maxUpdateTime.ToString(parseParam);
    }
}
