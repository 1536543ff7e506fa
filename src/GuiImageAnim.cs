using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Image sibling of GuiTextAnim: fades the Image on this object between its initial colour and the
/// same colour with alpha 0, in real time. Enabled only while a fade runs.
/// </summary>
public class GuiImageAnim : MonoBehaviour, IShowable
{
    public bool hideImmediatelyAtAwake;
    public bool disableObjectOnHide;
    public float speed = 0.5f;
    public bool show;
    private float animStartTime;
    private float elapsedTime;
    private Image image;
    private Color showColor;
    private Color hideColor;
    private bool awaked;

    /// <summary>
    /// The awaked guard lets the public methods run Awake early, for example on an inactive object.
    /// </summary>
    private void Awake()
    {
        if (awaked)
            return;

        image = GetComponent<Image>();
        awaked = true;
        showColor = image.color;
        hideColor = showColor;
        hideColor.a = 0;
        if (hideImmediatelyAtAwake)
        {
            image.color = hideColor;
            image.enabled = false;
            if (disableObjectOnHide)
                gameObject.SetActive(false);
        }
        enabled = false;
    }

    /// <summary>
    /// Changes the target colours and applies the matching one immediately, without a fade.
    /// </summary>
    public void SetColor(Color newShowColor)
    {
        if (!awaked)
            Awake();
        showColor = newShowColor;
        hideColor = showColor;
        hideColor.a = 0;
        image.color = show ? showColor : hideColor;
    }

    public void Show(System.Action onComplete = null)
    {
        if (!awaked)
            Awake();
        animStartTime = Time.realtimeSinceStartup;
        show = true;
        enabled = true;
        image.enabled = true;
        if (disableObjectOnHide)
            gameObject.SetActive(true);
        if (onComplete != null)
            onComplete();
    }

    public void ShowWithoutAnim()
    {
        if (!awaked)
            Awake();
        show = true;
        image.color = showColor;
        image.enabled = true;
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
        image.color = hideColor;
        image.enabled = false;
        enabled = false;
        if (disableObjectOnHide)
            gameObject.SetActive(false);
    }

    void Update()
    {
        // Time since the fade started, so the lerp factor grows every frame, as in GuiTextAnim.
        elapsedTime = Time.realtimeSinceStartup - animStartTime;
        Color target = show ? showColor : hideColor;
        if (Mathf.Abs(target.a - image.color.a) > 0.03f)
        {
            image.color = Color.Lerp(image.color, target, elapsedTime * speed);
            return;
        }

        image.color = target;
        enabled = false;
        if (!show)
        {
            image.enabled = false;
            if (disableObjectOnHide)
                gameObject.SetActive(false);
        }
    }
}
