/*
 * Fades a UI Text, and an optional Button on the same object, in and out by interpolating its
 * alpha in Update. Show and Hide only set the target state and start time and enable the
 * component. Update then eases toward the target until alpha is within 0.03, snaps to it and
 * disables itself. The Immediately variants apply the final state at once. Every public entry runs
 * Awake first if it has not run yet, so calls made before Unity wakes the object still find the
 * cached Text and colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiTextAnim : MonoBehaviour, IShowable
{
    #region Members

    public bool hideImmediatelyAtAwake;
    public bool disableObjectOnHide;
    public float speed = 0.5f;
    public float zakladka = 0.01f;
    public bool show;
    private float animStartTime;
    private float elapsedTime;
    private Text text;
    private Button button;
    private Color showColor;
    private Color hideColor;
    private bool awaked;
    public bool debug;

    #endregion

    #region Methods

    private void Awake()
    {
        // Awake can be called early by the public methods. Running it twice would re-cache the
        // current, possibly faded, text colour as showColor.
        if (awaked)
            return;

        text = GetComponent<Text>();
        button = GetComponent<Button>();
        awaked = true;
        showColor = text.color;
        hideColor = showColor;
        hideColor.a = 0;
        if (hideImmediatelyAtAwake)
        {
            text.color = hideColor;
            if (button)
                button.interactable = false;
            enabled = false;
            if (disableObjectOnHide)
                gameObject.SetActive(false);
            text.enabled = false;
        }
        // The component stays disabled until Show or Hide starts a fade, so Update does no work
        // while idle.
        enabled = false;
    }

    public void SetColor(Color newShowColor)
    {
        if (!awaked)
            Awake();
        // The hidden colour is always the show colour with alpha 0. The new colour is applied
        // immediately according to the current show state.
        showColor = newShowColor;
        hideColor = showColor;
        hideColor.a = 0;
        if (show)
            text.color = showColor;
        else
            text.color = hideColor;
    }

    public void Show(System.Action onComplete = null)
    {
        if (debug)
            Debug.LogError("Show() > > > " + name + " ; awaked = " + awaked + ", show = " + show);
        
        if (!awaked)
            Awake();
        if (button)
            button.interactable = true;
        animStartTime = Time.realtimeSinceStartup;
        show = true;
        enabled = true;
        text.enabled = true;
        if (disableObjectOnHide)
            gameObject.SetActive(true);

        // onComplete runs right away, before the fade has progressed.
        if (onComplete != null)
            onComplete();
    }
    public void ShowImmediately()
    {
        if (!awaked)
            Awake();
        if (button)
            button.interactable = true;
        show = true;
        text.color = showColor;
        text.enabled = true;
        if (disableObjectOnHide)
            gameObject.SetActive(true);
    }

    public void Hide(System.Action onComplete = null)
    {
        if (!awaked)
            Awake();
        if (button)
            button.interactable = false;
        animStartTime = Time.realtimeSinceStartup;
        show = false;
        // The text stays enabled while it fades out. Update switches it off once alpha reaches the
        // target.
        enabled = true;
        if (onComplete != null)
            onComplete();
    }
    public void HideImmediately()
    {
        if (!awaked)
            Awake();
        if (button)
            button.interactable = false;
        show = false;
        text.color = hideColor;
        text.enabled = false;
        enabled = false;
        if (disableObjectOnHide)
            gameObject.SetActive(false);
    }

    void Update()
    {
        elapsedTime = Time.realtimeSinceStartup - animStartTime;
        if (debug)
            Debug.LogError("show = " + show + ", image.color.a = " + text.color.a);

        if (show)
        {
            // The lerp factor is elapsed real time multiplied by speed, so each step moves further
            // than the last. At speed 0.5 the factor reaches 1 after 2 s, unless the 0.03
            // threshold is met first. Because real time is used, fades continue while the game is
            // paused.
            if (Mathf.Abs(showColor.a - text.color.a) > 0.03f)
                text.color = Color.Lerp(text.color, showColor, elapsedTime * speed);
            else
            {
                text.color = showColor;
                if (button)
                    button.interactable = true;
                enabled = false;
            }
        }
        else
        {
            // Mirrors the show branch. On arrival it also disables the Text and, if configured,
            // the whole object.
            if (Mathf.Abs(hideColor.a - text.color.a) > 0.03f)
                text.color = Color.Lerp(text.color, hideColor, elapsedTime * speed);
            else
            {
                text.color = hideColor;
                text.enabled = false;
                if (button)
                    button.interactable = false;
                enabled = false;
                if (disableObjectOnHide)
                    gameObject.SetActive(false);
            }
        }
    }

    #endregion
}
