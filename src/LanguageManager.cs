/*
 * Shows a language board whose buttons mark the active Translator language and switch to another
 * one. The two name arrays are parallel and must follow the order of buttonsParent's children:
 * button i shows native name i and selects English name i. Awake labels the buttons and subscribes
 * to Translator.LanguageChanged, so every change refreshes which button's LangEnabled image is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    public Transform buttonsParent;
    private Image[] buttonEnabled;
    public string currentLanguage;
    private string[] languageNames = new string[] 
    {
      "Arabic",
      "Chinese Simplified",
      "Chinese Traditional",
      "Danish",
      "Dutch",
      "English",
      "Finnish",
      "French",
      "German",
      "Hindi (India)",
      "Indonesian",
      "Italian",
      "Japanese",
      "Korean",
      "Malay",
      "Norwegian",
      "Polish",
      "Portuguese (Brazil)",
      "Russian",
      "Spanish",
      "Swedish",
      "Thai",
      "Turkish",
      "Vietnamese"
    };

    private string[] languageNativeNames = new string[]
    {
        "اللغة العربية",
        "简体中文",
        "繁体中文",
        "Dansk",
        "Nederlands",
        "English",
        "Suomi",
        "Français",
        "Deutsch",
        "हिन्दी",
        "Bahasa Indonesia",
        "Italiano",
        "日本語",
        "조선말",
        "Bahasa Melayu",
        "Norsk",
        "Polski",
        "Português",
        "Русский",
        "Español",
        "Svenska",
        "ภาษาไทย",
        "Türkçe",
        "Tiếng Việt Nam"
    };

    private int GetLangIndex(string langName)
    {
        for (int i = 0; i < languageNames.Length; i++)
        {
            if (languageNames[i] == langName)
                return i;
        }

        // An unknown name returns -1, which leaves every indicator hidden in UpdateBoard.
        return -1;
    }

    void Awake()
    {
        Translator.LanguageChanged += HandleLanguageChanged;

        // do the UI
        buttonEnabled = new Image[buttonsParent.childCount];
        for (int i = 0; i < buttonsParent.childCount; i++)
        {
            var button = buttonsParent.GetChild(i);
            buttonEnabled[i] = button.FindChild("LangEnabled").GetComponent<Image>();

            var txtDescription = button.FindChild("TxtDescription").GetComponent<Text>();
            txtDescription.text = languageNativeNames[i];
        }

        currentLanguage = Translator.usedLanguage;
        UpdateBoard();
    }

    void HandleLanguageChanged(string newLangName)
    {
        currentLanguage = newLangName;
        UpdateBoard();
    }

    void UpdateBoard()
    {
        int index = GetLangIndex(currentLanguage);

        for (int i = 0; i < buttonEnabled.Length; i++)
        {
            buttonEnabled[i].enabled = (i == index);
        }
    }

    public void ButtonsChangeLanguage(int langID)
    {
        // langID is a button's position in the arrays. The board is not updated here; it changes
        // when HandleLanguageChanged runs.
        Translator.UseLanguage(languageNames[langID]);
    }
}
