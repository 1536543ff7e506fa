/*
 * Checks the about board's pages, links and data choices, the language choice and its survival
 * across a restart, and debug aids during autoplay. It also covers pooled diamond effects and the
 * host's rule that only taps on buttons shown on screen reach the game. Helpers read which about
 * tabs are shown, a card's texts including inactive ones, and which language buttons are
 * highlighted. The language manager is found with FindObjectsOfTypeAll, which also returns
 * inactive objects.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The about board, the language choice, the debug aids, build toggles and effects, through the host.</summary>
public class UiTests : GameTest
{
    static int[] ShownTabs()
    {
        var tabs = AboutBoardController.Instance.tabs;
        return Enumerable.Range(0, tabs.Length).Where(i => tabs[i].show).ToArray();
    }

    static string CardText(int card, string name)
    {
        // Passing true includes inactive texts, and First throws if no text has the given name.
        return GameObject.Find("LevelCard" + card).GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
    }

    static int[] HighlightedLanguages()
    {
        var buttons = Resources.FindObjectsOfTypeAll<LanguageManager>().First().buttonsParent;
        return Enumerable.Range(0, buttons.childCount).Where(i => buttons.GetChild(i).Find("LangEnabled").GetComponent<Image>().enabled).ToArray();
    }

    [Fact]
    public void AboutBoardOpensOnFirstPageAndItsButtonsOpenPagesTabsAndMail()
    {
        // Without the GDPR flag the data management button is hidden; setting the environment flag
        // and restarting shows it.
        Assert.False(AboutBoardController.Instance.dataManagementButtonObject.activeSelf);
        Do("tap BoardManager SwitchBoard about");
        Assert.Equal(new[] { 0 }, ShownTabs());

        Do("tap AboutBoardController ButtonDown_TermsOfService\ntap AboutBoardController ButtonDown_PrivacyPolicy\ntap AboutBoardController ButtonDown_AdChoices");
        Assert.Equal(new[] { "tos.html", "privacy.html", "ad-choice.html" }, Application.OpenedURLs.Select(u => u.Split('/').Last()));

        // Declining data collection shows tab 2, and Yes moves to tab 1 and saves the
        // stay-informed pref as 0.
        Do("tap AboutBoardController ButtonDown_DataManagment\ntap AboutBoardController ButtonDown_DontCollectMyData");
        Assert.Equal(new[] { 2 }, ShownTabs());
        Do("tap AboutBoardController ButtonDown_Yes");
        Assert.Equal(new[] { 1 }, ShownTabs());
        Assert.Equal(0, PlayerPrefs.GetInt("CMPGDPRAgreedAdStayInformed", -1));

        Do("tap AboutBoardController ButtonDown_ContactUs\ntap AboutBoardController ButtonDown_SendMailContactUs");
        Assert.Equal(new[] { 3 }, ShownTabs());
        Assert.Equal("mailto:dancingball@support.example?subject=Question%20about%20Dancing%20Ball%20%28version%201.0%29&body=", Application.OpenedURLs.Last());

        // Reopening the about board starts on tab 0 again.
        Do("tap GameManager BackButton\ntap BoardManager SwitchBoard about");
        Assert.Equal(new[] { 0 }, ShownTabs());
        NoErrors();

        Environment.SetEnvironmentVariable("STANDIN_gdpr_country", "true");
        try { Restart(); }
        finally { Environment.SetEnvironmentVariable("STANDIN_gdpr_country", null); }
        Assert.True(AboutBoardController.Instance.dataManagementButtonObject.activeSelf);
    }

    [Fact]
    public void LevelCardsFollowTheChosenLanguageAndARestartKeepsItOnCardsAndPicker()
    {
        Settings.Instance.autoplayerObject.SetActive(true);
        Do("tap LevelCard0 OnButtonStartPressed\nwait 20\ntap GameOverBoard ButtonMenu");
        Assert.Equal("Perfect combo x 8", CardText(0, "textCombo"));
        Assert.Equal("Hot Level", CardText(12, "levelName"));

        // Language button 16 changes the card texts and highlights that button; the restart keeps
        // both.
        Do("tap BoardManager SwitchBoard about\ntap LanguageManager ButtonsChangeLanguage 16\ntap GameManager BackButton");
        Assert.Equal("Idealne kombo x 8", CardText(0, "textCombo"));
        Assert.Equal("Gorący poziom", CardText(12, "levelName"));
        Assert.Equal(new[] { 16 }, HighlightedLanguages());

        Restart();
        Assert.Equal("Idealne kombo x 8", CardText(0, "textCombo"));
        Assert.Equal("Gorący poziom", CardText(12, "levelName"));
        Assert.Equal(new[] { 16 }, HighlightedLanguages());
        NoErrors();
    }

    [Fact]
    public void AutoplayedLevelFlashesTheExpectInputOncePerWantedTapAndTheFpsReadoutRuns()
    {
        Settings.Instance.autoplayerObject.SetActive(true);
        GameObject flash = Find<DebugExpectInput>().indicatorObj;
        Do("tap LevelCard0 OnButtonStartPressed");
        int flashes = 0;
        // Counts rising edges: was holds the flag from the previous step and is updated in the
        // loop's increment, so a flash spanning several frames counts once; 8 matches the level's
        // eight taps.
        for (bool was = false; GameManager.Instance.playing; was = flash.activeSelf)
        {
            Engine.Step();
            if (flash.activeSelf && !was) flashes++;
        }
        Assert.Equal(8, flashes);
        Assert.True(GameManager.Instance.levelWin);
        Assert.StartsWith("FPS: ", Find<GalmeLorFps>().txt.text);
        NoErrors();
    }

    [Fact]
    public void WonDiamondsFlyFromAPoolThenVanish()
    {
        DiamondAnim[] diamonds = Resources.FindObjectsOfTypeAll<DiamondAnim>();
        AudioSource counter = SoundManager.Instance.GetComponents<AudioSource>()[(int)SoundManager.Sound.diamondCounter];
        Settings.Instance.autoplayerObject.SetActive(true);
        Do("tap LevelCard0 OnButtonStartPressed");
        // Steps at most 1200 frames until some pooled diamond is active; the counter sound starts
        // only about 0.6 seconds later.
        for (int i = 0; i < 1200 && !diamonds.Any(d => d.gameObject.activeSelf); i++) Engine.Step();
        Assert.False(counter.isPlaying);
        Do("wait 0.6");
        Assert.True(counter.isPlaying);
        Do("wait 20");
        Assert.True(GameManager.Instance.levelWin);
        Assert.DoesNotContain(diamonds, d => d.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void TheHostPassesOnlyTapsOfButtonsThatTheGameShows()
    {
        var output = new System.IO.StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            // Five key videos give 10 keys and unlocking card 4 takes 5. The second unlock and
            // AddProPack are on no shown button, so the host prints a notice and skips them,
            // leaving 5 keys and no diamonds.
            Do("tap GameManager ShowKeysShop\n" + string.Concat(Enumerable.Repeat("tap LevelKeysManager ButtonBuyForVideo\n", 5))
                + "tap GameManager BackButton\ntap LevelSelectBoardController ScrollToLevel 4\nwait 1\ntap LevelSelectBoardController UnlockCurrentLevelForKeys\nwait 1");
            Assert.True(GameDataManager.Instance.IsLevelUnlocked(0));
            Do("tap LevelSelectBoardController UnlockCurrentLevelForKeys\ntap DiamondsManager AddProPack");
        }
        finally { Console.SetOut(stdout); }
        Assert.Contains("no button calls LevelSelectBoardController.UnlockCurrentLevelForKeys", output.ToString());
        Assert.Contains("no button calls DiamondsManager.AddProPack", output.ToString());
        Assert.Equal(5, LevelKeysManager.Instance.Keys);
        Assert.Equal(0, DiamondsManager.Instance.Diamonds);
        Assert.Equal(BoardManager.Board.level, BoardManager.Instance.currentBoard);
        NoErrors();
    }
}
