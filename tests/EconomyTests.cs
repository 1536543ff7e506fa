/*
 * Tests for the game's economy, driven through host commands in text form. Each test either saves
 * prefs or sets STANDIN_ environment variables before a Restart, so the new run reads them from
 * its start. RestartWith records each variable key so Dispose can remove it afterwards. FailAGame,
 * WinTheFirstLevel and RestartWithoutLives put the game into a known board and lives state. Pay
 * calls Billing.PayNextPurchase before tapping: the shop test expects a tap without it to leave
 * the balance at zero. Reports counts purchase and ad events by matching parts of the reported
 * query strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Saved progress and launch types, lives, the currencies with their packs, videos and shop, the
/// golden key popup, and the new day's bonus with the special offer: through the game as the host
/// starts it.
/// </summary>
public class EconomyTests : GameTest
{
    /// <summary>
    /// Holds the keys of the environment variables set by RestartWith. Environment variables belong
    /// to the whole process and outlive Engine.Reset, so Dispose removes each one here or it would
    /// reach the next test.
    /// </summary>
    readonly List<string> heldSettings = new List<string>();

    /// <summary>A new run whose stand-in settings hold from its start (Restart clears a test's
    /// own overrides, so these go through the STANDIN_ variables); null removes one.</summary>
    void RestartWith(params string[] keysAndValues)
    {
        // Arguments come in pairs, with the key at an even index and its value next. For example,
        // ("A", "1", "B", null) sets STANDIN_A to 1 and removes STANDIN_B. An odd count throws on
        // the last key, because the read at i + 1 falls outside the array.
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            Environment.SetEnvironmentVariable("STANDIN_" + keysAndValues[i], keysAndValues[i + 1]);
            // A key set twice is listed twice, and removing it twice in Dispose does no harm.
            heldSettings.Add(keysAndValues[i]);
        }
        // The restart comes after the variables are written, so the new run sees them from its
        // start.
        Restart();
    }

    /// <summary>
    /// Removes every held variable and resets Application.version. Tests that set "1.0.4" or "1.1"
    /// would otherwise change the launch type that the next test sees on its first run.
    /// </summary>
    public override void Dispose()
    {
        foreach (string key in heldSettings)
            Environment.SetEnvironmentVariable("STANDIN_" + key, null);
        Application.version = "1.0";
        // The base class resets the engine and deletes this test's prefs folder.
        base.Dispose();
    }

    /// <summary>
    /// Builds the override key for a remote setting. For example,
    /// Remote("ENERGY_INCREASE_INTERVAL_IN_SEC") gives
    /// "remote_GAME_ENERGY_INCREASE_INTERVAL_IN_SEC".
    /// </summary>
    static string Remote(string name) { return "remote_GAME_" + name; }

    /// <summary>
    /// Current wall-clock Unix time in seconds, in the same unit the tests store in
    /// nextEnergyIncreaseTime.
    /// </summary>
    static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

    /// <summary>
    /// A string of current over maximum lives, such as "14/15". After lives are bought it can pass
    /// the maximum, as in "65/15".
    /// </summary>
    static string Lives { get { return EnergyManager.Instance.GetCurrentEnerdyCounterString(); } }

    static BoardManager.Board Board { get { return BoardManager.Instance.currentBoard; } }

    static void Pay(string tap)
    {
        Billing.PayNextPurchase();
        // The 1.1 s wait lets the purchase finish before the caller checks balances.
        Do("tap " + tap + "\nwait 1.1");
    }

    static int Reports(string category, string part)
    {
        // Counts reports whose key equals the category and whose value contains the part. The
        // callers end each part with "&" so that "item=1&" does not also match "item=12".
        return Cheetah.CMPSDKBindings.Reports.Count(r => r.Key == category && r.Value.Contains(part));
    }

    /// <summary>Plays the second level, the autoplayer taking its first turns, then misses a tap
    /// and declines the continue (after the new player's gift, at the first miss without hearts).</summary>
    static void FailAGame()
    {
        // The autoplayer plays the opening turns for about 3 s. After it is switched off, the next
        // obstacle is missed during the 4 s wait.
        Settings.Instance.autoplayerObject.SetActive(true);
        Do("tap LevelSelectBoardController ScrollToLevel 1\nwait 1\ntap LevelCard1 OnButtonStartPressed\nwait 3");
        Settings.Instance.autoplayerObject.SetActive(false);
        Do("wait 4");
        // On a first miss the new player's gift board shows first, and waiting 3 s more moves on
        // to the continue board.
        if (Board == BoardManager.Board.newPlayerFreeGift)
            Do("wait 3");
        Assert.Equal(BoardManager.Board.continueFromCheckpoint, Board);
        // Backing out of the continue offer and leaving the results from the menu button returns
        // to the level list, which the next assert checks.
        Do("tap ContinueFromCheckpointController BackButton\nwait 1\ntap GameOverBoard ButtonMenu\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);
    }

    /// <summary>Wins the first level with the autoplayer, from the level list or the results.</summary>
    static void WinTheFirstLevel()
    {
        // The autoplayer stays on through the whole 17 s run, so the level is won.
        Settings.Instance.autoplayerObject.SetActive(true);
        // After an earlier win the results board is still open, so the menu button first returns
        // to the level list where the level card can be tapped.
        if (Board == BoardManager.Board.gameOver)
            Do("tap GameOverBoard ButtonMenu\nwait 1");
        Do("tap LevelSelectBoardController ScrollToLevel 0\nwait 1\ntap LevelCard0 OnButtonStartPressed\nwait 17");
        Settings.Instance.autoplayerObject.SetActive(false);
    }

    void RestartWithoutLives(params string[] settings)
    {
        // Zero lives, with the next life due 100 s from now, so no life comes back during the
        // short test that follows.
        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, 0);
        GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, Now + 100);
        RestartWith(settings);
        Assert.Equal("0/15", Lives);
    }

    // Saved progress and launch types

    static string Saved()
    {
        // Joins 13 values with spaces: five balances, lives, progress of level ids 2 and 11,
        // crowns of id 2, unlocked flags of 3 and 4, the key video counter, and whether a
        // countdown text shows. The test compares this string before and after a restart.
        GameDataManager data = GameDataManager.Instance;
        return string.Join(" ", CoinsManager.Instance.Coins, DiamondsManager.Instance.Diamonds, LevelKeysManager.Instance.Keys,
            LevelKeysManager.Instance.GoldKeys, ReviveManager.Instance.Hearts, Lives, data.GetLevelProgress(2), data.GetLevelProgress(11),
            data.GetLevelCrowns(2), data.IsLevelUnlocked(3), data.IsLevelUnlocked(4), LevelKeysManager.Instance.usedVideoAdsCounter,
            EnergyManager.Instance.timeToNextEnergyIncreaseTxt[0].text.Length > 0);
    }

    [Fact]
    public void ProgressUnlocksBalancesAndCountersSurviveARestart()
    {
        // One won level gives progress 100 for level id 2 and unlocks the next level, so the saved
        // string shows True for level 3.
        WinTheFirstLevel();
        Do("tap GameOverBoard ButtonMenu\nwait 1\ntap GameManager ShowKeysShop\nwait 1");
        Pay("CoinsManager ButtonBuyIAPPack 0");
        Pay("DiamondsManager BuySmallDiamondsPack");
        Pay("LevelKeysManager BuyKeyPack 0");
        Pay("LevelKeysManager BuyGoldKeyPack 0");
        Pay("ReviveManager ButtonBuyIAPPack 0");
        // Watching one video for keys sets usedVideoAdsCounter to 1, which appears in the saved
        // string.
        Do("tap LevelKeysManager ButtonBuyForVideo\nwait 1\ntap GameManager BackButton\nwait 1");
        FailAGame();

        string saved = Saved();
        // The diamond balance sits between "12 " and " 8" and is left out of both string checks.
        // It is checked later as the displayed text.
        Assert.StartsWith("12 ", saved);
        // Breaks down as keys 8, gold keys 25, hearts 10, and lives 14/15 after one failed game.
        // Then come progress 100 and 27 for ids 2 and 11, crowns 3, levels 3 and 4 unlocked True
        // and False, video counter 1, and a running countdown.
        Assert.EndsWith(" 8 25 10 14/15 100 27 3 True False 1 True", saved);
        Assert.Equal(0, GameDataManager.Instance.GetLevelProgress(2, true));
        // The session number starts at 1 and each restart adds one.
        Assert.Equal(1, GameManager.Instance.realSessionNumber);

        Restart();
        Assert.Equal(saved, Saved());
        Assert.Equal(2, GameManager.Instance.realSessionNumber);
        // Gives the restored balances a frame to reach their text fields.
        Do("wait 1");
        Assert.Equal("12", CoinsManager.Instance.coinsTxt[0].text);
        // N0 formatting follows the current culture's group separator, so the expected text is
        // built the same way.
        Assert.Equal(DiamondsManager.Instance.Diamonds.ToString("N0"), GameObject.Find("DiamondsTxt").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("8", LevelKeysManager.Instance.keysTxt[0].text);
        Assert.Equal("25/100", LevelKeysManager.Instance.goldKeysTxt[0].text);
        Assert.Equal("10", ReviveManager.Instance.revivalsTxt[0].text);
        Assert.Equal("14/15", EnergyManager.Instance.energyCountTxt[0].text);
        NoErrors();
    }

    [Fact]
    public void FirstLaunchAnUpdateAndANormalLaunchAreToldApart()
    {
        // On the very first run the launch type is firstLaunch, the current version "1.0" is
        // saved, and today is saved as the first launch day.
        Assert.Equal(GameDataManager.ApplicationLaunchType.firstLaunch, GameDataManager.GetApplicationLaunchType);
        Assert.Equal("1.0", GameDataManager.GetString(GameDataManager.PrefsType.AppVersion));
        Assert.Equal(GameTimer.Instance.GetNowDays(), GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay));

        Restart();
        Assert.Equal(GameDataManager.ApplicationLaunchType.normalLaunch, GameDataManager.GetApplicationLaunchType);

        // Another saved version but no earlier play of the level with id 4: a first launch.
        GameDataManager.SetString(GameDataManager.PrefsType.AppVersion, "0.9");
        Restart();
        Assert.Equal(GameDataManager.ApplicationLaunchType.firstLaunch, GameDataManager.GetApplicationLaunchType);

        // A player of an older version who played that level, with lives gone and an older first day.
        FailAGame();
        // Progress 40 on level id 4 marks the level as played.
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, "4", 40);
        GameDataManager.SetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays() - 3);
        GameDataManager.SetString(GameDataManager.PrefsType.AppVersion, "0.9");
        Restart();
        // A first launch after an update refills lives to 15/15 and saves the new version. It
        // keeps the older first launch day instead of resetting it to today.
        Assert.Equal(GameDataManager.ApplicationLaunchType.firstLaunchAfterUpdate, GameDataManager.GetApplicationLaunchType);
        Assert.Equal("1.0", GameDataManager.GetString(GameDataManager.PrefsType.AppVersion));
        Assert.Equal("15/15", Lives);
        Assert.Equal(GameTimer.Instance.GetNowDays() - 3, GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay));

        Restart();
        Assert.Equal(GameDataManager.ApplicationLaunchType.normalLaunch, GameDataManager.GetApplicationLaunchType);

        // Changing only the version counts as an update, and only for the one launch that follows
        // it.
        Application.version = "1.1";
        Restart();
        Assert.Equal(GameDataManager.ApplicationLaunchType.firstLaunchAfterUpdate, GameDataManager.GetApplicationLaunchType);
        Restart();
        Assert.Equal(GameDataManager.ApplicationLaunchType.normalLaunch, GameDataManager.GetApplicationLaunchType);
        NoErrors();
    }

    [Fact]
    public void ACloudLoadOrALogoutReloadsTheBalances()
    {
        foreach (var type in new[] { GameDataManager.PrefsType.coins, GameDataManager.PrefsType.diamonds, GameDataManager.PrefsType.keys,
            GameDataManager.PrefsType.goldKeys, GameDataManager.PrefsType.revivals })
            GameDataManager.SetInt(type, 7);
        // After a cloud load the managers are expected to reread all five balances from prefs,
        // each one set to 7 above.
        PM.CloudSave.RaiseLoadComplete();
        Do("wait 1");
        Assert.Equal("7 7 7 7 7", string.Join(" ", CoinsManager.Instance.Coins, DiamondsManager.Instance.Diamonds, LevelKeysManager.Instance.Keys,
            LevelKeysManager.Instance.GoldKeys, ReviveManager.Instance.Hearts));
        // Gold keys are shown against a goal of 100.
        Assert.Equal("7/100", LevelKeysManager.Instance.goldKeysTxt[0].text);

        // Clearing all prefs while running drops every balance and its text to zero, with no
        // restart needed.
        GameDataManager.PlayerPrefsDeleteAll();
        Do("wait 1");
        Assert.Equal("0 0 0 0 0", string.Join(" ", CoinsManager.Instance.Coins, DiamondsManager.Instance.Diamonds, LevelKeysManager.Instance.Keys,
            LevelKeysManager.Instance.GoldKeys, ReviveManager.Instance.Hearts));
        Assert.Equal("0", CoinsManager.Instance.coinsTxt[0].text);
        Assert.Equal("0", GameObject.Find("DiamondsTxt").GetComponent<UnityEngine.UI.Text>().text);
        NoErrors();
    }

    // Lives

    [Fact]
    public void AFailedGameCostsALifeThatComesBackEachIntervalWhileTheAppIsClosed()
    {
        Assert.Equal("15/15", Lives);
        Assert.Equal("15/15", EnergyManager.Instance.energyCountTxt[0].text);
        FailAGame();
        Assert.Equal("14/15", Lives);
        // The countdown reads between 01:00 and 02:59, matching the regex.
        Assert.Matches("^0[12]:[0-5][0-9]$", EnergyManager.Instance.timeToNextEnergyIncreaseTxt[0].text);
        FailAGame();
        Assert.Equal("13/15", Lives);

        Restart();
        Assert.Equal("13/15", Lives);

        // A life that comes back while the game runs is saved with the next one's time: the app
        // killed then gives no other at its restart.
        GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, Now + 2);
        Restart();
        // Sleeps in real time because due times are wall-clock Unix seconds. The 2.1 s sleep takes
        // the clock past the time stored as Now + 2.
        Thread.Sleep(2100);
        Do("wait 1.1");
        // This restart checks that the life which came back while running was saved: one life
        // back, 13 to 14, and no second one.
        Restart();
        Assert.Equal("14/15", Lives);
        // Back to 13 lives for the next case.
        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, 13);

        // Closed until a second after the next life was due: one life.
        GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, Now - 1);
        Restart();
        Assert.Equal("14/15", Lives);
        // The next due time is expected 100 to 120 s from now, so a countdown is running again.
        Assert.InRange(GameDataManager.GetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime) - Now, 100, 120);

        // Closed for two more intervals: full, and no countdown runs.
        GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, Now - 150);
        Restart();
        Assert.Equal("15/15", Lives);
        Assert.False(EnergyManager.Instance.enabled);
        NoErrors();
    }

    [Fact]
    public void ALifeComesBackEachIntervalWhileTheGameRunsOrIsPaused()
    {
        // A 1 s interval lets a life come back within the test's short sleeps.
        StandInSettings.Set(Remote("ENERGY_INCREASE_INTERVAL_IN_SEC"), "1");
        string livesAtGameOver = null;
        // Records lives the first time the continue board shows, before the 1 s interval can
        // return the lost life.
        BoardManager.Instance.OnBoardShow += board =>
        {
            if (board == BoardManager.Board.continueFromCheckpoint && livesAtGameOver == null)
                livesAtGameOver = Lives;
        };
        FailAGame();
        Assert.Equal("14/15", livesAtGameOver);

        // 1.1 s is longer than the 1 s interval, so one life is due.
        Thread.Sleep(1100);
        Do("wait 1.1");
        Assert.Equal("15/15", Lives);
        Assert.Equal("15/15", EnergyManager.Instance.energyCountTxt[0].text);

        // In the background the interval passes too: the life is back on resume.
        livesAtGameOver = null;
        FailAGame();
        Assert.Equal("14/15", livesAtGameOver);
        // Pause, real sleep and resume cover the case where the app is in the background.
        Do("pause");
        Thread.Sleep(1100);
        Do("resume");
        Assert.Equal("15/15", Lives);
        NoErrors();
    }

    [Fact]
    public void WithoutLivesTheEnergyTutorialRefillsOnceThenTheEnergyBoardShows()
    {
        // With SHOW_THIS_TIME_ON_US set to false, a start without lives opens the energy board and
        // does not start play.
        RestartWithoutLives(Remote("SHOW_THIS_TIME_ON_US"), "false");
        Assert.False(EnergyManager.Instance.HasEnergy());
        Do("tap LevelCard0 OnButtonStartPressed\nwait 1");
        Assert.Equal(BoardManager.Board.energy, Board);
        Assert.False(GameManager.Instance.playing);

        // Passing null removes the override. The tutorial then refills the lives once and play
        // starts.
        RestartWith(Remote("SHOW_THIS_TIME_ON_US"), null);
        Do("tap LevelCard0 OnButtonStartPressed\nwait 1");
        Assert.Equal(BoardManager.Board.energyTutorial, Board);
        Assert.Equal("0/15", Find<EnergyTutorialController>().energyTxt[0].text);
        Do("tap EnergyTutorialController OkButton\nwait 1");
        Assert.Equal("15/15", Lives);
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Assert.True(GameManager.Instance.playing);

        // No overrides are set here, and the tutorial was already used, so the energy board shows
        // instead.
        RestartWithoutLives();
        Do("tap LevelCard0 OnButtonStartPressed\nwait 1");
        Assert.Equal(BoardManager.Board.energy, Board);
        NoErrors();
    }

    [Fact]
    public void TheEnergyBoardRefillsForAVideoOrDiamondsAndSellsLivesAndInfiniteLives()
    {
        // 150 diamonds are enough for one 100-diamond refill but not for a second.
        GameDataManager.SetInt(GameDataManager.PrefsType.diamonds, 150);
        RestartWithoutLives(Remote("SHOW_REFILL_BY_VIDEO"), "true", Remote("SHOW_REFILL_BY_DIAMONDS"), "true", Remote("SHOW_THIS_TIME_ON_US"), "false");
        Do("tap LevelCard0 OnButtonStartPressed\nwait 1");
        Assert.Equal(BoardManager.Board.energy, Board);
        EnergyManager energy = EnergyManager.Instance;
        Assert.True(energy.buyXEnergyForVideoButtonObject.activeSelf);
        Assert.True(energy.buyXEnergyForDiamondsButtonObject.activeSelf);

        // The video refill takes lives from 0 to 10 and returns to the level list.
        Do("tap EnergyManager ShowVideoToRefillEnergy\nwait 1");
        Assert.Equal("10/15", Lives);
        Assert.Equal(BoardManager.Board.level, Board);
        Do("tap LevelSelectBoardController ScrollToLevel 1\nwait 1\ntap LevelCard1 OnButtonStartPressed\nwait 1");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        Do("tap GameManager BackButton\ntap GameManager BackToMenu\nwait 1\ntap CurrencyShopController Show energy\nwait 1");
        // After the video refill has been used, its button stays hidden when the energy tab opens
        // again.
        Assert.False(energy.buyXEnergyForVideoButtonObject.activeSelf);

        // Pays 100 of 150 diamonds, leaving 50, and adds 5 lives: 10 + 5 = 15.
        Do("tap EnergyManager AddEnergyBuy5For100Diamonds\nwait 1");
        Assert.Equal("15/15", Lives);
        Assert.Equal(50, DiamondsManager.Instance.Diamonds);
        Assert.False(energy.buyXEnergyForDiamondsButtonObject.activeSelf);

        // Without Pay the store declines the purchase, lives stay at 15/15, and a fail is
        // reported.
        Do("tap EnergyManager AddEnergyButton\nwait 1");
        Assert.Equal("15/15", Lives);
        Pay("EnergyManager AddEnergyButton");
        // The paid pack adds 50 lives over the maximum: 15 + 50 = 65.
        Assert.Equal("65/15", Lives);
        Assert.Equal(1, Reports(BELNERENInfocCalls.DANCINGBALL_GAMES_PURCHASE, "item=" + (int)BELNERENInfocCalls.PurchaseItem.lives_50 + "&action=" + (int)BELNERENInfocCalls.PurchaseAction.fail + "&"));
        Assert.Equal(1, Reports(BELNERENInfocCalls.DANCINGBALL_GAMES_PURCHASE, "item=" + (int)BELNERENInfocCalls.PurchaseItem.lives_50 + "&action=" + (int)BELNERENInfocCalls.PurchaseAction.success + "&"));

        Pay("EnergyManager InfiniteEnergyButton");
        // Once infinite lives are bought, the infinite-only objects show and the buy button hides.
        Assert.True(energy.objectsEnabledOnlyIfInfinite[0].activeSelf);
        Assert.False(energy.infiniteEnergyButtonObject.activeSelf);
        Do("tap GameManager BackButton\nwait 1");
        // With infinite lives, a failed game costs nothing and lives stay at 65/15.
        FailAGame();
        Assert.Equal("65/15", Lives);
        Restart();
        Assert.True(EnergyManager.Instance.HasEnergy());
        Do("tap LevelCard0 OnButtonStartPressed\nwait 1");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        NoErrors();
    }

    // Currencies

    [Fact]
    public void PacksArePaidOnlyWhenTheStorePaysAndTheShopGoesBackWhereItCameFrom()
    {
        Do("tap GameManager ShowKeysShop\nwait 1");
        // Each row gives the tap, a reader for the balance, the amount a paid pack adds, and the
        // purchase item expected in reports.
        var packs = new (string tap, Func<int> balance, int amount, BELNERENInfocCalls.PurchaseItem item)[]
        {
            ("CoinsManager ButtonBuyIAPPack 1", () => CoinsManager.Instance.Coins, 30, BELNERENInfocCalls.PurchaseItem.coins_30),
            ("DiamondsManager BuyMediumDiamondsPack", () => DiamondsManager.Instance.Diamonds, 12000, BELNERENInfocCalls.PurchaseItem.medium_diamond_pack),
            ("LevelKeysManager BuyKeyPack 2", () => LevelKeysManager.Instance.Keys, 50, BELNERENInfocCalls.PurchaseItem.keys_50),
            ("LevelKeysManager BuyGoldKeyPack 1", () => LevelKeysManager.Instance.GoldKeys, 55, BELNERENInfocCalls.PurchaseItem.goldenKeys_55),
            ("ReviveManager ButtonBuyIAPPack 2", () => ReviveManager.Instance.Hearts, 72, BELNERENInfocCalls.PurchaseItem.large_hearts_box),
        };
        foreach (var pack in packs)
        {
            // The first tap is unpaid: the balance stays 0 and the shop stays open.
            Do("tap " + pack.tap + "\nwait 1");
            Assert.Equal(0, pack.balance());
            Assert.Equal(BoardManager.Board.currencyShop, Board);
            Pay(pack.tap);
            Assert.Equal(pack.amount, pack.balance());
            string shop = "scene=" + (int)BELNERENInfocCalls.Scene.shop + "&item=" + (int)pack.item + "&action=";
            // Expects two click reports (the unpaid and the paid tap), one fail and one success,
            // all from the shop scene.
            foreach (var action in new[] { BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.PurchaseAction.fail, BELNERENInfocCalls.PurchaseAction.success })
                Assert.Equal(action == BELNERENInfocCalls.PurchaseAction.click ? 2 : 1, Reports(BELNERENInfocCalls.DANCINGBALL_GAMES_PURCHASE, shop + (int)action + "&"));
        }
        Assert.Equal("30", CoinsManager.Instance.coinsTxt[0].text);
        Assert.Equal("50", LevelKeysManager.Instance.keysTxt[0].text);
        Assert.Equal("55/100", LevelKeysManager.Instance.goldKeysTxt[0].text);
        Assert.Equal("72", ReviveManager.Instance.revivalsTxt[0].text);
        Assert.Equal(12000.ToString("N0"), GameObject.Find("DiamondsTxt").GetComponent<UnityEngine.UI.Text>().text);

        // The shop was opened from the level list, and back returns there.
        Do("tap GameManager BackButton\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);
        NoErrors();
    }

    [Fact]
    public void TheCurrencyShopOpensOnTheAskedTabAndGlidesBetweenTabs()
    {
        CurrencyShopController shop = CurrencyShopController.Instance;
        Do("tap GameManager ShowReviveShop\nwait 0.1");
        Assert.Equal(BoardManager.Board.currencyShop, Board);
        // Opening the revive shop shows only the hearts tab, with the scroller already at -800.
        Assert.Equal(new[] { "heartsTab" }, shop.tabs.Where(t => t.activeSelf).Select(t => t.name));
        Assert.Equal(-800f, shop.scrollerTrans.localPosition.y);

        shop.Show(CurrencyShopController.ShopType.diamonds);
        Do("wait 0.1");
        Assert.Equal(new[] { "diamondsTab" }, shop.tabs.Where(t => t.activeSelf).Select(t => t.name));
        // 0.1 s after switching to diamonds the scroller is between the tabs, between -801 and
        // -1599. It has reached -1600 by the check 3 s later.
        Assert.InRange(shop.scrollerTrans.localPosition.y, -1599f, -801f);
        Do("wait 3");
        Assert.Equal(-1600f, shop.scrollerTrans.localPosition.y);

        Do("tap GameManager BackButton\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);
        NoErrors();
    }

    [Fact]
    public void VideoRewardsStopAtTheDailyLimitsWhileTheShopStaysOpen()
    {
        // Sets 5 coins and 3 keys per video, with daily limits of 2 key videos and 3 diamond
        // videos.
        RestartWith(Remote("SHOW_ADD_DIAMONDS_BY_VIDEO"), "true", Remote("COINS_AMOUNT_FOR_VIDEO_WATCH"), "5",
            Remote("NUMBER_OF_KEYS_ADD_BY_VIDEO"), "3", Remote("VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY"), "2",
            Remote("VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY"), "3");
        Do("tap GameManager ShowKeysShop\nwait 1");
        Assert.Equal("+5", CoinsManager.Instance.coinsForVideoTxts[0].text);
        Assert.True(CoinsManager.Instance.videoAdButton.activeSelf);
        Assert.False(ReviveManager.Instance.videoAdButton.activeSelf);
        Assert.True(DiamondShopController.Instance.videoButton.activeSelf);

        for (int i = 1; i <= 3; i++)
        {
            Assert.True(DiamondsManager.Instance.videoAdButton.activeSelf);
            Do("tap DiamondsManager ButtonBuyForVideo\nwait 1");
            // Each diamond video adds 10, giving 10, 20 and 30 after three videos.
            Assert.Equal(10 * i, DiamondsManager.Instance.Diamonds);
        }
        for (int i = 1; i <= 2; i++)
        {
            Assert.True(LevelKeysManager.Instance.videoAdButton.activeSelf);
            Do("tap LevelKeysManager ButtonBuyForVideo\nwait 1");
            Assert.Equal(3 * i, LevelKeysManager.Instance.Keys);
        }
        Assert.False(DiamondsManager.Instance.videoAdButton.activeSelf);
        Assert.False(LevelKeysManager.Instance.videoAdButton.activeSelf);
        // The third key video tap is over the limit and leaves 6 keys. The two coin videos give 2
        // × 5 = 10 coins.
        Do("tap LevelKeysManager ButtonBuyForVideo\nwait 1\ntap CoinsManager ButtonBuyForVideo\nwait 1\ntap CoinsManager ButtonBuyForVideo\nwait 1");
        Assert.Equal(6, LevelKeysManager.Instance.Keys);
        Assert.Equal(10, CoinsManager.Instance.Coins);
        // 3 diamond videos, 2 key videos and 2 coin videos add up to 7 successful shows.
        Assert.Equal(7, Reports(BELNERENInfocCalls.DANCINGBALL_GAMES_ADS, "action=" + (int)BELNERENInfocCalls.AdsAction.succes_show));

        // With no video available, the shop hides the video buttons on its next opening, and a tap
        // adds nothing.
        StandInSettings.Set("video_available", "false");
        Do("tap GameManager BackButton\nwait 1\ntap GameManager ShowKeysShop\nwait 1");
        Assert.False(CoinsManager.Instance.videoAdButton.activeSelf);
        Assert.False(DiamondShopController.Instance.videoButton.activeSelf);
        Do("tap CoinsManager ButtonBuyForVideo\nwait 1");
        Assert.Equal(10, CoinsManager.Instance.Coins);
        NoErrors();
    }

    [Fact]
    public void TheGoldenKeyPopupAfterWinsPaysAKeyOrTwoForAVideo()
    {
        // A player who finished the first two levels on an earlier day.
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, "2", 100);
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, "11", 100);
        // Restarting 24 hours later makes a new day, whose bonus board is closed at once.
        RestartWith("time_shift_hours", "24");
        Do("tap DailyBonusController DailyBonusButtonBack\nwait 1");

        WinTheFirstLevel();
        WinTheFirstLevel();
        Assert.Equal(BoardManager.Board.gameOver, Board);
        // The third win brings the popup, after two wins ended on the results board.
        WinTheFirstLevel();
        Assert.Equal(BoardManager.Board.goldenKeyPopup, Board);
        // The close button is tapped twice in one frame, but only one gold key is given.
        Do("tap LevelKeysManager ButtonCloseGoldenKeyPopup\ntap LevelKeysManager ButtonCloseGoldenKeyPopup\nwait 0.2");
        Assert.Equal(1, LevelKeysManager.Instance.GoldKeys);
        Assert.Equal("1/100", LevelKeysManager.Instance.goldKeysTxt[0].text);
        // Exactly one flying animation carries the gold key, and it is gone 3 s later.
        var flying = UnityEngine.Object.FindObjectsOfType<SpriteParticleAnim>();
        Assert.Single(flying);
        Assert.True(flying[0].transform.Find("goldKey").gameObject.activeSelf);
        Do("wait 1");
        Assert.Equal(BoardManager.Board.gameOver, Board);
        Assert.False(GameManager.Instance.playing);
        Do("wait 3");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpriteParticleAnim>());

        WinTheFirstLevel();
        Assert.Equal(BoardManager.Board.gameOver, Board);
        WinTheFirstLevel();
        Assert.Equal(BoardManager.Board.goldenKeyPopup, Board);
        // The fifth win brings the popup back. The video doubles the key, adding 2 to the 1
        // already held: 3.
        Do("tap LevelKeysManager ButtonDoubleGoldenKeyForVideo\nwait 2");
        Assert.Equal(3, LevelKeysManager.Instance.GoldKeys);
        Assert.Equal(BoardManager.Board.gameOver, Board);
        NoErrors();
    }

    // The new day, the special offer, the reminder

    [Fact]
    public void ANewDayGivesFreeHeartsOnceAndTakesBackTheUnusedOnes()
    {
        Restart();
        // Pause and resume on the same day do not bring up the bonus board.
        Do("pause\nresume\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);
        // Uses one key video so the new day can be seen resetting the counter.
        Do("tap GameManager ShowKeysShop\nwait 1\ntap LevelKeysManager ButtonBuyForVideo\nwait 1\ntap GameManager BackButton\nwait 1");
        Assert.Equal(1, LevelKeysManager.Instance.usedVideoAdsCounter);

        RestartWith("time_shift_hours", "24");
        Assert.Equal(BoardManager.Board.dailyBonus, Board);
        Do("tap DailyBonusController DailyBonusButtonBack\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);
        // After the bonus board is closed, the new day's balances are 3 keys and 5 hearts, and the
        // video counter is back to 0.
        Assert.Equal(3, LevelKeysManager.Instance.Keys);
        Assert.Equal(5, ReviveManager.Instance.Hearts);
        Assert.Equal(0, LevelKeysManager.Instance.usedVideoAdsCounter);
        // Stores the server's UTC date as a string, which is how a new day is told apart.
        Assert.Equal(GameTimer.Instance.GetServerDateTimeUTC().Date.ToString(), GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString));
        Do("pause\nresume\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);

        // The day's free hearts: one used, the rest remind, and the next day takes them back.
        Restart();
        Assert.Equal(BoardManager.Board.level, Board);
        Assert.True(ReviveManager.Instance.CheckIfNeedToShowFreeHeartsReminder());
        // Uses one of the 5 free hearts, leaving 4.
        ReviveManager.Instance.UseRevive();
        Assert.Equal(4, ReviveManager.Instance.Hearts);

        RestartWith("time_shift_hours", "48");
        // On the next day the 4 unused free hearts are taken back to 0, and the new bonus board
        // shows.
        Assert.Equal(0, ReviveManager.Instance.Hearts);
        Assert.Equal(0, ReviveManager.Instance.FreeRevivals);
        Assert.Equal(BoardManager.Board.dailyBonus, Board);
        Assert.False(ReviveManager.Instance.CheckIfNeedToShowFreeHeartsReminder());
        NoErrors();
    }

    [Fact]
    public void TheSpecialOfferSellsItsSkinOnceFromTheTopBanner()
    {
        ReviveManager revive = ReviveManager.Instance;
        // The special offer shows in the shop until the remote setting turns it off. The setting
        // is read again each time the shop opens.
        Assert.True(revive.buySkinObjects[0].activeSelf);
        StandInSettings.Set(Remote("DISABLE_SPECIAL_OFFER"), "true");
        Do("tap GameManager ShowKeysShop\nwait 1");
        Assert.False(revive.buySkinObjects[0].activeSelf);
        StandInSettings.Set(Remote("DISABLE_SPECIAL_OFFER"), null);
        Do("tap GameManager BackButton\nwait 1\ntap GameManager ShowKeysShop\nwait 1");
        Assert.True(revive.buySkinObjects[0].activeSelf);
        // The top banner opens the offer on the bonus board.
        Do("tap GameManager BackButton\nwait 1\ntap ReviveManager ButtonEventSpecialOffer\nwait 1");
        Assert.Equal(BoardManager.Board.dailyBonus, Board);

        // An unpaid tap unlocks nothing.
        Do("tap GameManager ButtonBuySpecialOfferSkin\nwait 1");
        Assert.False(Shop.Instance.AreUnlockedCurrentSpecialOfferItems(ReviveManager.SpecialOffer.coconutBall_Sungalasses));
        Pay("GameManager ButtonBuySpecialOfferSkin");
        // The paid purchase unlocks the offer's items, equips coconutBall, and leaves the bonus
        // board open.
        Assert.True(Shop.Instance.AreUnlockedCurrentSpecialOfferItems(ReviveManager.SpecialOffer.coconutBall_Sungalasses));
        Assert.Equal("coconutBall", Shop.Instance.CurrentBall.itemName);
        Assert.Equal(BoardManager.Board.dailyBonus, Board);
        Do("tap DailyBonusController DailyBonusButtonBack\nwait 1");
        Assert.Equal(BoardManager.Board.level, Board);
        // Buying the skin adds no key.
        Assert.Equal(0, LevelKeysManager.Instance.Keys);

        Do("tap GameManager ShowKeysShop\nwait 1");
        // Once bought, the offer no longer shows in the shop.
        Assert.False(revive.buySkinObjects[0].activeSelf);
        Do("tap GameManager BackButton\nwait 1");

        // While a level is loaded the banner does nothing.
        Do("tap LevelCard0 OnButtonStartPressed\nwait 1\ntap ReviveManager ButtonEventSpecialOffer\nwait 1");
        Assert.Equal(BoardManager.Board.gameplay, Board);

        // The first launch of version 1.0.4 over an older one gives a key for closing it once.
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, "4", 40);
        Application.version = "1.0.4";
        Restart();
        // The banner is opened and closed twice, but only one key is given.
        for (int i = 0; i < 2; i++)
            Do("tap ReviveManager ButtonEventSpecialOffer\nwait 1\ntap DailyBonusController DailyBonusButtonBack\nwait 1");
        Assert.Equal(1, LevelKeysManager.Instance.Keys);
        NoErrors();
    }
}
