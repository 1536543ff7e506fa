/*
 * Places a sprite marker on a brick's face and scales it in or out with coroutines driven by an
 * animation curve. Show positions the marker, picks a rotation from the brick's plane flags and
 * starts ShowCor. HideWithAnim runs HideCor, which ends by deactivating the object. HideRenderers
 * and ShowRenderers switch the two sprite renderers off and back on, but only for a marker that
 * was active when hidden. ChangeColor stores the base colours that Show restores after
 * HighlightCheckpoint has tinted the sprite.
 */
using UnityEngine;
using System.Collections;

public class PathCheckpointMarker : MonoBehaviour 
{
    public Transform trans;
    public float offsetY = 0.45f;
    public AnimationCurve scaleUpCurve;
    public SpriteRenderer spriteRend;
    public SpriteRenderer spriteBGRend;
    public bool show;
    private bool needToEnableRenderers;

    private Vector3 s0 = Vector3.zero;
    private Vector3 s1 = Vector3.one;

    private Color currentSpriteColor;
    private Color currentSpriteBgColor;
    private Quaternion rotationForPlaneX = Quaternion.Euler(0, 90, 0);
    private Quaternion rotationForPlaneY = Quaternion.Euler(-90, 90, 0);
    private Quaternion rotationForPlaneZ = Quaternion.Euler(0, 0, 0);

    private void Start()
    {
        // The marker starts inactive and only appears once Show is called.
        Hide();
    }

    public void HideRenderers()
    {
        // Records whether the object was active, so that ShowRenderers re-enables only the
        // renderers this call switched off.
        needToEnableRenderers = gameObject.activeSelf;
        if (needToEnableRenderers)
        {
            spriteRend.enabled = false;
            spriteBGRend.enabled = false;   
        }
    }

    public void ShowRenderers()
    {
        if (needToEnableRenderers)
        {
            spriteRend.enabled = true;
            spriteBGRend.enabled = true;
            needToEnableRenderers = false;
        }
    }

    public void ChangeColor(Color spriteColor, Color spriteBgColor)
    {
        currentSpriteColor = spriteColor;
        currentSpriteBgColor = spriteBgColor;
        spriteRend.color = currentSpriteColor;
        spriteBGRend.color = currentSpriteBgColor;
    }

    public void Show(Brick targetBrick)
    {
        // With effects disabled, Show does nothing and the marker stays hidden.
        if (!Settings.Instance.debugEnabledEffects)
            return;
        
        trans.localScale = s0;
        UnHighlightCheckpoint();
        show = true;
        gameObject.SetActive(true);
        // posCenter minus the brick position points toward the brick's centre. The marker sits
        // offsetY (0.45 by default) along that direction.
        trans.position = targetBrick.trans.position + (targetBrick.posCenter - targetBrick.trans.position).normalized * offsetY;
        // The flags are checked in the order X, Y, Z, so if several are set the last true one
        // decides the rotation.
        if (targetBrick.planeX)
            trans.rotation = rotationForPlaneX;
        if (targetBrick.planeY)
            trans.rotation = rotationForPlaneY;
        if (targetBrick.planeZ)
            trans.rotation = rotationForPlaneZ;

        // Stopping by name only affects coroutines started by name, which is why both coroutines
        // here are started with strings.
        StopCoroutine("ShowCor");
        StopCoroutine("HideCor");
        StartCoroutine("ShowCor");
    }

    IEnumerator ShowCor()
    {
        yield return new WaitForSeconds(0.5f);
        // After the 0.5 s delay, factor rises by 3 per second, so the scale-up takes about a third
        // of a second. The final assignment sets the scale exactly to one, regardless of the
        // curve's value at the last step.
        float factor = 0; float speed = 3;
        do
        {
            factor += Time.deltaTime * speed;
            trans.localScale = s1 * scaleUpCurve.Evaluate(factor);
            yield return null;
        } while (factor < 1);
        trans.localScale = s1;
    }

    public void Hide()
    {
        show = false;
        gameObject.SetActive(false);
    }

    public void HideWithAnim()
    {
        // Does nothing when the marker is not shown, so HideCor is never started on a hidden
        // marker.
        if (show)
        {
            StopCoroutine("ShowCor");
            StopCoroutine("HideCor");
            StartCoroutine("HideCor");
        }
    }

    IEnumerator HideCor()
    {
        yield return new WaitForSeconds(0.25f);
        // Reverses ShowCor: after a 0.25 s delay, factor falls from 1 to 0, then the scale is
        // zeroed and the object deactivated.
        float factor = 1; float speed = 3;
        do
        {
            factor -= Time.deltaTime * speed;
            trans.localScale = s1 * scaleUpCurve.Evaluate(factor);
            yield return null;
        } while (factor > 0);
        trans.localScale = s0;
        Hide();
    }

    public void HighlightCheckpoint()
    {
        spriteRend.color = Color.green;
    }

    private void UnHighlightCheckpoint()
    {
        // Restores the colours ChangeColor stored when the level was loaded.
        spriteRend.color = currentSpriteColor;
        spriteBGRend.color = currentSpriteBgColor;
    }
}
