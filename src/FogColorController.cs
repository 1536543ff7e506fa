/*
 * Blends the scene fog's distances and colour toward configured targets when the game timer
 * reaches given steps, and does nothing in hard mode. Start subscribes HandleOnStep to
 * GameTimer.OnStep, and OnDestroy unsubscribes under the same hard-mode check. Each matching
 * FogChange starts a coroutine that interpolates RenderSettings fog from its current values and
 * copies the fog colour to the game camera background every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FogColorController : MonoBehaviour 
{
    #region Internal data type

    [System.Serializable]
    public class FogChange 
    {
        public int onStep;
        public float fogStartDistance;
        public float fogEndDistance;
        public Color color;
        public float speed;
    }

	#endregion

    #region Members

    public FogChange[] changes;
    private ParticleSystem.MainModule snowSettings;

	#endregion

    #region Methods

    private void Start()
    {
        if (GameManager.Instance.UseHardMode)
            return;

        GameTimer.Instance.OnStep += HandleOnStep;
    }

    private void OnDestroy()
    {
        if (GameTimer.Instance && !GameManager.Instance.UseHardMode)
            GameTimer.Instance.OnStep -= HandleOnStep;
    }

    private void HandleOnStep(int stepNo)
    {
        for (int i = 0; i < changes.Length; i++)
        {
            if (changes[i] != null && changes[i].onStep == stepNo)
            {
                // Stopping running transitions lets a new change take over mid-blend. The new
                // blend starts from whatever values the fog has reached.
                StopAllCoroutines();
                // The duration is 2 / speed seconds, so speed 4 gives a 0.5 s transition.
                StartCoroutine(FogTransition(changes[i].fogStartDistance, changes[i].fogEndDistance, changes[i].color, 2f / changes[i].speed));
            }
        }
    }

    IEnumerator FogTransition(float tFogStart, float tFogEnd, Color tColor, float time)
    {
        float sFogStart = RenderSettings.fogStartDistance;
        float sFogEnd = RenderSettings.fogEndDistance;
        Color sColor = RenderSettings.fogColor;
        float ct = 0;
        while (ct < time)
        {
            ct += Time.deltaTime;
            // The clamp keeps the final frame exactly on the target when ct overshoots time.
            float p = Mathf.Clamp01(ct / time);
            RenderSettings.fogStartDistance = Mathf.Lerp(sFogStart, tFogStart, p);
            RenderSettings.fogEndDistance = Mathf.Lerp(sFogEnd, tFogEnd, p);
            RenderSettings.fogColor = Color.Lerp(sColor, tColor, p);
            // The camera background follows the fog colour so that distant empty space matches the
            // fog.
            CameraMove.Instance.gameCamera.backgroundColor = RenderSettings.fogColor;
            yield return null;
        }
    }
    
    #endregion
}
