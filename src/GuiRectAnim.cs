/*
 * Slides a RectTransform between a shown anchored position and that position plus hideOffset, at a
 * rate that grows with real time since the move began. The component switches itself on for a move
 * and off again when the move ends. Each public method runs Awake early if needed. onComplete is
 * called at once when a move starts, not when the slide ends.
 */
using UnityEngine;

/// <summary>
/// RectTransform sibling of ScaleAnim: slides this object between its shown anchored position
/// (the one at Awake, or SetShowPosition) and that position plus hideOffset, in real time. Enabled
/// only while a move runs.
/// </summary>
public class GuiRectAnim : MonoBehaviour, IShowable
{
    public bool hideImmediatelyAtAwake;
    public bool disableObjectOnHide;
    public float speed = 0.5f;
    public Vector2 hideOffset = new Vector2(0f, -2000f);
    public bool show;
    private float animStartTime;
    private float elapsedTime;
    private RectTransform rect;
    private Vector2 showPosition;
    private bool awaked;

    /// <summary>
    /// Derived every time, so it follows showPosition; e.g. a shown (0, 100) with the default
    /// offset hides at (0, -1900).
    /// </summary>
    private Vector2 HidePosition { get { return showPosition + hideOffset; } }

    private void Awake()
    {
        if (awaked)
            return;

        awaked = true;
        rect = GetComponent<RectTransform>();
        // Whatever anchored position the object has when it wakes becomes its shown position.
        showPosition = rect.anchoredPosition;
        if (hideImmediatelyAtAwake)
        {
            rect.anchoredPosition = HidePosition;
            if (disableObjectOnHide)
                gameObject.SetActive(false);
        }
        // Off until Show or Hide starts a move, so Update does no work while idle.
        enabled = false;
    }

    public void SetShowPosition(Vector2 newShowPosition)
    {
        if (!awaked)
            Awake();
        showPosition = newShowPosition;
        // Moves at once to the new position, or to the hide position derived from it, according to
        // the current state.
        rect.anchoredPosition = show ? showPosition : HidePosition;
    }

    public void Show(System.Action onComplete = null)
    {
        if (!awaked)
            Awake();
        animStartTime = Time.realtimeSinceStartup;
        show = true;
        enabled = true;
        if (disableObjectOnHide)
            gameObject.SetActive(true);
        if (onComplete != null)
            onComplete();
    }

    public void ShowImmediately()
    {
        if (!awaked)
            Awake();
        show = true;
        rect.anchoredPosition = showPosition;
        enabled = false;
        if (disableObjectOnHide)
            gameObject.SetActive(true);
    }

    public void Hide(System.Action onComplete = null)
    {
        if (!awaked)
            Awake();
        animStartTime = Time.realtimeSinceStartup;
        show = false;
        enabled = true;
        if (onComplete != null)
            onComplete();
    }

    public void HideImmediately()
    {
        if (!awaked)
            Awake();
        show = false;
        rect.anchoredPosition = HidePosition;
        enabled = false;
        if (disableObjectOnHide)
            gameObject.SetActive(false);
    }

    void Update()
    {
        // Time since the move started, so it speeds up like ScaleAnim's; it snaps within 1 unit.
        elapsedTime = Time.realtimeSinceStartup - animStartTime;
        Vector2 target = show ? showPosition : HidePosition;
        if (Vector2.Distance(rect.anchoredPosition, target) > 1f)
        {
            // The lerp factor is elapsedTime times speed, so with speed 0.5 it reaches 1 after two
            // seconds, and the target is reached by then at the latest.
            rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, target, elapsedTime * speed);
            return;
        }

        rect.anchoredPosition = target;
        enabled = false;
        if (!show && disableObjectOnHide)
            gameObject.SetActive(false);
    }
}
