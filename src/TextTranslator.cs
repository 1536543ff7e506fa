using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the translation of key, followed by a suffix, in the Text on this object, and shows it
/// again when the language changes. An empty key leaves the Text as it is.
/// </summary>
public class TextTranslator : MonoBehaviour
{
    public string key;
    private string suffix = "";
    private Text text;

    void Awake()
    {
        Translator.LanguageChanged += HandleLanguageChanged;
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnDestroy()
    {
        Translator.LanguageChanged -= HandleLanguageChanged;
    }

    void HandleLanguageChanged(string newLangName)
    {
        Refresh();
    }

    public void SetKey(string key, string suffix)
    {
        this.key = key;
        this.suffix = suffix;
        Refresh();
    }

    void Refresh()
    {
        if (text == null)
            text = GetComponent<Text>();
        if (string.IsNullOrEmpty(key))
            return;

        text.text = Translator.GetValidatedString(key) + suffix;
    }
}
