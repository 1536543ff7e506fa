using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Language choice: the picker, the translated texts and the remembered language.</summary>
public class TranslatorTests : EngineTest
{
    const int English = 5, Polish = 16, LanguageCount = 24;

    static LanguageManager MakeLanguageManager()
    {
        var go = new GameObject("LanguageManager");
        go.SetActive(false);
        var manager = go.AddComponent<LanguageManager>();
        manager.buttonsParent = new GameObject("Buttons").transform;
        for (int i = 0; i < LanguageCount; i++)
        {
            var button = new GameObject("Lang" + i);
            button.transform.SetParent(manager.buttonsParent);
            Make<Image>("LangEnabled", button);
            Make<Text>("TxtDescription", button);
        }
        go.SetActive(true);
        return manager;
    }

    static bool Highlighted(LanguageManager manager, int index)
    {
        return manager.buttonsParent.GetChild(index).Find("LangEnabled").GetComponent<Image>().enabled;
    }

    [Fact]
    public void ChosenLanguageTranslatesTextsHighlightsItsButtonAndSurvivesRestart()
    {
        var manager = MakeLanguageManager();
        var combo = Make<Text>("TxtCombo").gameObject.AddComponent<TextTranslator>();
        combo.SetKey("Combo", " x 7");
        manager.ButtonsChangeLanguage(English);
        Assert.Equal("Combo x 7", combo.GetComponent<Text>().text);

        manager.ButtonsChangeLanguage(Polish);
        Assert.Equal("Kombo x 7", combo.GetComponent<Text>().text);
        Assert.Equal("Polish", manager.currentLanguage);
        Assert.True(Highlighted(manager, Polish));
        Assert.False(Highlighted(manager, English));

        Engine.Reset();
        manager = MakeLanguageManager();
        var go = new GameObject("TxtGetReady");
        go.SetActive(false);
        go.AddComponent<Text>();
        go.AddComponent<TextTranslator>().key = "GetReady";
        go.SetActive(true);
        Assert.Equal("Przygotuj się", go.GetComponent<Text>().text);
        Assert.Equal("Polish", manager.currentLanguage);
        Assert.Equal("Nowa Część", Translator.GetString("NewPart", Translator.TextFormatting.ForceTileCase));
    }

    [Fact]
    public void MissingTextFallsBackToEnglishThenToTheKey()
    {
        Translator.UseLanguage("German");
        Assert.Equal("Perfect combo", Translator.GetValidatedString("perfectCombo"));
        Assert.Equal("Level 1", Translator.GetValidatedString("Level 1"));
    }
}
