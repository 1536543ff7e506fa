using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Texts of the game in the chosen language, read from the Resources table "Translations": a
/// tab-separated file whose first row is "key" and the language names (as in LanguageManager),
/// one row per key after it.
/// </summary>
public static class Translator
{
    public enum TextFormatting
    {
        None,
        /// <summary>Every word starts with a capital letter.</summary>
        ForceTileCase
    }

    private const string LanguagePrefsKey = "Language";
    private const string DefaultLanguage = "English";

    private static string[] languages;
    private static Dictionary<string, string[]> texts;

    /// <summary>Raised by UseLanguage with the new language name.</summary>
    public static event System.Action<string> LanguageChanged;

    /// <summary>
    /// The language chosen with UseLanguage (kept in PlayerPrefs), else the device language, else
    /// English.
    /// </summary>
    public static string usedLanguage
    {
        get
        {
            string chosen = PlayerPrefs.GetString(LanguagePrefsKey, string.Empty);
            return chosen.Length > 0 ? chosen : SystemLanguageName(Application.systemLanguage);
        }
    }

    public static void UseLanguage(string languageName)
    {
        PlayerPrefs.SetString(LanguagePrefsKey, languageName);
        PlayerPrefs.Save();

        if (LanguageChanged != null)
            LanguageChanged(languageName);
    }

    /// <summary>
    /// The text of key in the used language; when that is missing the English one, and when that
    /// is missing too the key itself, so a text never shows up empty.
    /// </summary>
    public static string GetValidatedString(string key)
    {
        if (string.IsNullOrEmpty(key))
            return key;

        LoadTexts();
        string[] row;
        if (!texts.TryGetValue(key, out row))
            return key;

        string text = Cell(row, usedLanguage);
        if (string.IsNullOrEmpty(text))
            text = Cell(row, DefaultLanguage);
        if (string.IsNullOrEmpty(text))
            text = key;
        return text;
    }

    public static string GetString(string key)
    {
        return GetString(key, TextFormatting.None);
    }

    public static string GetString(string key, TextFormatting formatting)
    {
        string text = GetValidatedString(key);
        if (formatting == TextFormatting.ForceTileCase && !string.IsNullOrEmpty(text))
            text = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
        return text;
    }

    private static string Cell(string[] row, string language)
    {
        int column = System.Array.IndexOf(languages, language);
        return column > 0 && column < row.Length ? row[column] : null;
    }

    private static void LoadTexts()
    {
        if (texts != null)
            return;

        texts = new Dictionary<string, string[]>();
        languages = new string[0];
        TextAsset asset = Resources.Load<TextAsset>("Translations");
        if (asset == null)
        {
            Debug.LogError("Translator: Resources/Translations not found");
            return;
        }

        string[] lines = asset.text.Split('\n');
        languages = lines[0].TrimEnd('\r').Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            string[] row = lines[i].TrimEnd('\r').Split('\t');
            if (row[0].Length > 0)
                texts[row[0]] = row;
        }
    }

    /// <summary>
    /// The LanguageManager name of a device language; English for one the game has no name for.
    /// </summary>
    private static string SystemLanguageName(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return "Chinese Simplified";
            case SystemLanguage.ChineseTraditional:
                return "Chinese Traditional";
            case SystemLanguage.Portuguese:
                return "Portuguese (Brazil)";
            case SystemLanguage.Arabic:
            case SystemLanguage.Danish:
            case SystemLanguage.Dutch:
            case SystemLanguage.Finnish:
            case SystemLanguage.French:
            case SystemLanguage.German:
            case SystemLanguage.Indonesian:
            case SystemLanguage.Italian:
            case SystemLanguage.Japanese:
            case SystemLanguage.Korean:
            case SystemLanguage.Norwegian:
            case SystemLanguage.Polish:
            case SystemLanguage.Russian:
            case SystemLanguage.Spanish:
            case SystemLanguage.Swedish:
            case SystemLanguage.Thai:
            case SystemLanguage.Turkish:
            case SystemLanguage.Vietnamese:
                return language.ToString();
            default:
                return DefaultLanguage;
        }
    }
}
