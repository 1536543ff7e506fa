/*
 * Flies a diamond in three phases on unscaled time, so Time.timeScale doesn't affect it. It grows
 * from zero while moving to a random point near the start, eases toward a random point near the
 * end, then shrinks and hides. Each phase drives targetPos, and the transform follows it smoothly
 * every frame. Init must run before StartAnim, since it caches the resting scale.
 */
using UnityEngine;

public class DiamondAnim : MonoBehaviour
{
    enum Phaze
    {
        scaleUp,
        move,
        scaleDown
    }

    Transform trans;
    Vector3 pos0;
    Vector3 pos1;
    Vector3 pos2;
    Vector3 s0;
    Vector3 s1;
    Vector3 s2;
    Vector3 currentPos;
    Quaternion myRandomRot;
    Quaternion identityRot = Quaternion.identity;
    float factor;
    float currentSpeed = 2f;
    float speed = 2;
    float randomRangeSpeedFactor = 0.66f;
    int randomRangePositionFactor = 70;
    Phaze animPhaze;
    Vector3 targetPos;

    public void Init()
    {
        trans = transform;
        // The scale the object has in the scene becomes the resting size, and the pop peaks at 1.5
        // times that size.
        s2 = trans.localScale;
        s0 = Vector3.zero;
        s1 = s2 * 1.5f;

        enabled = false;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        enabled = false;
    }

    public void StartAnim(Vector3 startPos, Vector3 endPos)
    {
        // Speed is drawn from 1.34 to 2.66.
        currentSpeed = speed + Random.Range(-randomRangeSpeedFactor, randomRangeSpeedFactor);

        gameObject.SetActive(true);
        currentPos = startPos;
        pos0 = startPos;
        // These ranges are ints, so this offset is a whole number from -70 to 69 on x and y. The
        // end offset below is a float within ±35 on x and ±17.5 on y.
        pos1 = startPos + new Vector3(Random.Range(-randomRangePositionFactor, randomRangePositionFactor), Random.Range(-randomRangePositionFactor, randomRangePositionFactor), 0);
        pos2 = endPos + new Vector3(Random.Range(-randomRangePositionFactor * 0.5f, randomRangePositionFactor * 0.5f), Random.Range(-randomRangePositionFactor * 0.25f, randomRangePositionFactor * 0.25f), 0);
        targetPos = startPos;
        trans.localScale = s0;
        trans.position = targetPos;
        trans.rotation = identityRot;
        factor = 0;
        myRandomRot = Quaternion.Euler(0, 0, Random.Range(-20f, 20f));
        animPhaze = Phaze.scaleUp;
        enabled = true;
    }

    void Update()
    {
        switch (animPhaze)
        {
            case Phaze.scaleUp:
                factor += Time.unscaledDeltaTime * currentSpeed;
                targetPos = Vector3.Lerp(pos0, pos1, factor);
                trans.localScale = Vector3.Lerp(s0, s1, factor);
                trans.rotation = Quaternion.Lerp(trans.rotation, myRandomRot, factor);
                if (factor >= 1)
                {
                    factor = 0;
                    // Snaps to the resting size during flight; scaleDown shrinks from it.
                    trans.localScale = s2;
                    animPhaze = Phaze.move;
                }
                break;
            case Phaze.move:
                // Easing toward 1.5 rather than 1 makes factor cross 1 in finite time, which ends
                // the phase.
                factor = Mathf.Lerp(factor, 1.5f, Time.unscaledDeltaTime * currentSpeed);
                targetPos = Vector3.Lerp(pos1, pos2, factor);
                if (factor >= 1)
                {
                    // The shrink phase runs at double the flight speed.
                    currentSpeed *= 2;
                    factor = 0;
                    animPhaze = Phaze.scaleDown;
                }
                break;
            case Phaze.scaleDown:
                factor += Time.unscaledDeltaTime * currentSpeed;
                trans.localScale = Vector3.Lerp(s2, s0, factor);
                trans.rotation = Quaternion.Lerp(myRandomRot, identityRot, factor);
                if (factor >= 1)
                {
                    Hide();
                }
                break;
        }
        // Each frame, the transform closes ten times deltaTime of the gap to targetPos, so it lags
        // behind the phase motion. Vector3.Lerp clamps factor, so targetPos stops at the phase
        // end.
        trans.position = Vector3.Lerp(trans.position, targetPos, Time.unscaledDeltaTime * 10);
    }
}
