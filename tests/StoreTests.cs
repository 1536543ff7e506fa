/*
 * Drives the lucky box, the hot-level event and daily missions, the welcome offer, cosmetics,
 * remote parameters, analytics and store purchases through host scripts. Each test then checks
 * balances, boards, timers and the recorded analytics reports. Random draws are fixed by seeding
 * UnityEngine.Random just before a box opens, and remote values and video availability are set
 * through StandInSettings. Purchases made without a prior Billing.PayNextPurchase are refused in
 * these tests. Clock-dependent cases shift time with an environment variable, which is cleared in
 * a finally block.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The lucky box, the hot-level event and its missions, the new player gift and the
/// welcome offer, cosmetics, remote parameters, analytics and the store binding.</summary>
public class StoreTests : GameTest
{
    static bool Reported(string category, string fields)
    {
        // Matches by substring, so the fields must appear contiguously and in the given order
        // inside a report of that category.
        return Cheetah.CMPSDKBindings.Reports.Any(r => r.Key == category && r.Value.Contains(fields));
    }

    /// <summary>Opens the lucky box for a video with the random draw seeded (1: coins +3, 2: a
    /// temporary ball, 4: a part) and lets the roll run.</summary>
    static void OpenForVideo(int seed)
    {
        // Seeding right before the tap fixes the draw, and the nine-second wait lets the roll
        // finish so the reward is shown.
        UnityEngine.Random.InitState(seed);
        Do("tap LuckyBoxManager ButtonVideoAd\nwait 9");
    }

    [Fact]
    public void LuckyBoxVideoOpenRollsAndPaysTheRewardOnOk()
    {
        var box = LuckyBoxManager.Instance;
        Do("tap GameManager ShowLuckyBox");
        Assert.Equal("10", box.videoButtonDescription.text);
        // Seed 1 draws 3 coins; pressing OK one second into the roll neither shows the reward nor
        // pays it.
        UnityEngine.Random.InitState(1);
        Do("tap LuckyBoxManager ButtonVideoAd\nwait 1\ntap LuckyBoxManager OkButtonPressed");
        Assert.Equal("", box.rewardAmountTxt.text);
        Do("wait 8");
        // After the roll the reward shows +3 and the daily video count drops from 10 to 9, but the
        // coins arrive only when OK is pressed.
        Assert.Equal("+3", box.rewardAmountTxt.text);
        Assert.Equal("9", box.videoButtonDescription.text);
        Assert.Equal(0, CoinsManager.Instance.Coins);
        Do("tap LuckyBoxManager OkButtonPressed");
        Assert.Equal(3, CoinsManager.Instance.Coins);
        Assert.True(Reported("dancingball_games_ads", "scene=11&ad_type=2&action=3"));
        NoErrors();
    }

    [Fact]
    public void LuckyBoxVideoOpensRunOutAfterTenAndComeBackAtMidnight()
    {
        DateTime now = DateTime.Now;
        // Puts the clock 150 seconds before midnight. Ten opens with 9-second waits use about 90
        // seconds, so the countdown reads 00:, and the 70-second wait then passes midnight and
        // restores all 10 opens.
        double hours = (now.Date.AddDays(1) - now).TotalHours - 150 / 3600.0;
        Environment.SetEnvironmentVariable("STANDIN_time_shift_hours", hours.ToString(CultureInfo.InvariantCulture));
        try
        {
            Restart();
            var box = LuckyBoxManager.Instance;
            Do("tap GameManager ShowLuckyBox");
            for (int i = 0; i < 10; i++)
                Do("tap LuckyBoxManager ButtonVideoAd\nwait 9\ntap LuckyBoxManager OkButtonPressed");
            Assert.False(box.videoButtonObject.activeSelf);
            Assert.True(box.videoCountdownTimer.timerGameobject.activeSelf);
            Assert.StartsWith("00:", box.videoCountdownTimer.timerTxt.text);
            Do("wait 70");
            Assert.True(box.videoButtonObject.activeSelf);
            Assert.Equal("10", box.videoButtonDescription.text);
        }
        finally
        {
            // Runs in finally so that a failing assert does not leave the clock shifted for later
            // tests.
            Environment.SetEnvironmentVariable("STANDIN_time_shift_hours", null);
        }
        NoErrors();
    }

    [Fact]
    public void LuckyBoxTemporaryBallIsWornForTenMinutesAndNotRolledTwice()
    {
        Do("tap GameManager ShowLuckyBox");
        // Seed 2 draws the dot ball, which is equipped at once for a limited time.
        OpenForVideo(2);
        Assert.True(Shop.Instance.IsEquippedTemporaryBall());
        Assert.Equal("dotDotDotBall", Shop.Instance.CurrentBall.itemName);
        Assert.Equal("Unlocked for 10 minutes", LuckyBoxManager.Instance.rewardTxt2.text);
        Do("tap LuckyBoxManager OkButtonPressed");
        // The same seed while the ball is worn gives +2 instead. The next 575 seconds stay inside
        // the ten minutes, and 30 more pass them, putting the default ball back.
        OpenForVideo(2);
        Assert.Equal("+2", LuckyBoxManager.Instance.rewardAmountTxt.text);
        Do("tap LuckyBoxManager OkButtonPressed\nwait 575");
        Assert.True(Shop.Instance.IsEquippedTemporaryBall());
        Do("wait 30");
        Assert.False(Shop.Instance.IsEquippedTemporaryBall());
        Assert.Equal("DefaultBall", Shop.Instance.CurrentBall.itemName);
        NoErrors();
    }

    [Fact]
    public void LuckyBoxForDiamondsCostsFiveHundredOrOpensTheDiamondShop()
    {
        // 499 diamonds is one short of 500, so the button opens the diamond shop and leaves the
        // balance unchanged.
        GameDataManager.SetInt(GameDataManager.PrefsType.diamonds, 499);
        Restart(BuildTypeManager.BuildTypePlatform.chineseAndroid);
        Do("tap GameManager ShowLuckyBox\ntap LuckyBoxManager ButtonForDiamonds");
        Assert.Equal(BoardManager.Board.currencyShop, BoardManager.Instance.currentBoard);
        Assert.Equal(499, DiamondsManager.Instance.Diamonds);

        GameDataManager.SetInt(GameDataManager.PrefsType.diamonds, 500);
        Restart(BuildTypeManager.BuildTypePlatform.chineseAndroid);
        // At exactly 500 the open spends everything, the daily diamond opens read 9, and the roll
        // shows a reward.
        Do("tap GameManager ShowLuckyBox\ntap LuckyBoxManager ButtonForDiamonds\nwait 9");
        Assert.Equal(0, DiamondsManager.Instance.Diamonds);
        Assert.Equal("9", LuckyBoxManager.Instance.diamondsButtonDescription.text);
        Assert.NotEqual("", LuckyBoxManager.Instance.rewardAmountTxt.text);
        Assert.True(Reported("dancingball_games_luckybox", "action=1"));

        // The tenth open of the day starts a 12-hour wait that counts from then, not from each show.
        GameDataManager.PlayerPrefsSetInt("luckyBoxForDiamondsCounter", 9);
        // The counter at 9 makes this open the tenth; 12 hours less the roughly 40 seconds spent
        // waiting still reads 11:59:.
        DiamondsManager.Instance.Diamonds = 500;
        Do("tap LuckyBoxManager OkButtonPressed\ntap LuckyBoxManager ButtonForDiamonds\nwait 9\ntap LuckyBoxManager OkButtonPressed\nwait 30\ntap GameManager BackButton\ntap GameManager ShowLuckyBox");
        Assert.False(LuckyBoxManager.Instance.diamondsButtonObject.activeSelf);
        Assert.StartsWith("11:59:", LuckyBoxManager.Instance.buyForDiamondsCountdownTimer.timerTxt.text);
        NoErrors();
    }

    [Fact]
    public void HotLevelOpensForHundredGoldenKeysButNotForARefusedPurchaseAndBackClosesItsBoard()
    {
        // Before unlocking, playing the hot level loads nothing; the unpaid purchase and the keys
        // button with no golden keys both leave the level locked on the daily bonus board.
        Do("tap ReviveManager ButtonEventSpecialOffer\nwait 1\ntap DailyBonusController Button_PlayHotLevel");
        Assert.False(LevelManager.Instance.isLevelLoaded);
        Do("tap DailyBonusController Button_UnlockHotLevelIAP\nwait 1.1\ntap DailyBonusController Button_UnlockHotLevelForKeys");
        Assert.Equal(BoardManager.Board.dailyBonus, BoardManager.Instance.currentBoard);
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(12));

        // Two queued payments cover the two gold key packs bought below; back from the event board
        // returns the list to card 0.
        Billing.PayNextPurchase();
        Billing.PayNextPurchase();
        Do("tap GameManager BackButton\nwait 1");
        Assert.Equal(0, LevelSelectBoardController.Instance.currentLevelIndexOnList);
        Do("tap GameManager ShowKeysShop\ntap LevelKeysManager BuyGoldKeyPack 1\nwait 1.1\ntap LevelKeysManager BuyGoldKeyPack 1\nwait 1.1");
        Do("tap GameManager BackButton\ntap ReviveManager ButtonEventSpecialOffer\nwait 1\ntap DailyBonusController Button_UnlockHotLevelForKeys");
        // The keys unlock is permanent and leaves 110 golden keys, and level 12 then starts.
        Assert.True(GameDataManager.Instance.IsLevelUnlockedPermanent(12));
        Assert.Equal(110, LevelKeysManager.Instance.GoldKeys);
        Do("tap DailyBonusController Button_PlayHotLevel\nwait 1");
        Assert.Equal(12, GameManager.Instance.currentLevelID);
        Assert.True(GameManager.Instance.playing);
        NoErrors();
    }

    [Fact]
    public void DailyMissionCountsKeysAndPaysGoldenKeysOnce()
    {
        Billing.PayNextPurchase();
        // The paid key pack counts for the keys mission, whose claim pays 6 golden keys; a second
        // claim pays nothing, and the lucky-box mission opens the lucky box board.
        Do("tap GameManager ShowKeysShop\ntap LevelKeysManager BuyKeyPack 0\nwait 1.1\ntap GameManager BackButton\ntap ReviveManager ButtonEventSpecialOffer\nwait 1\ntap Mission_getKeys OnClick");
        Assert.Equal(6, LevelKeysManager.Instance.GoldKeys);
        Do("tap Mission_getKeys OnClick\ntap Mission_openLuckybox OnClick");
        Assert.Equal(6, LevelKeysManager.Instance.GoldKeys);
        Assert.Equal(BoardManager.Board.luckyBox, BoardManager.Instance.currentBoard);
        NoErrors();
    }

    [Fact]
    public void WelcomeOfferCountsDownFromFortyEightHoursAndEndsWhenBought()
    {
        var offer = WellcomeOfferController.Instance;
        // An unpaid starter pack leaves the offer up with 47:59: left, counting down from 48
        // hours, and gives no diamonds.
        Do("tap BoardManager SwitchBoard wellcomeOffer\nwait 1\ntap WellcomeOfferController OnStarterPackPressed\nwait 1.1");
        Assert.StartsWith("47:59:", offer.timeOfWellcomeOffer[0].text);
        Assert.True(offer.objectsOfWellcomeOffer[0].activeSelf);
        Assert.Equal(0, DiamondsManager.Instance.Diamonds);

        Billing.PayNextPurchase();
        // A paid pro pack gives 20000 diamonds, ends the offer, returns to the level list and
        // turns on the infinite-energy objects.
        Do("tap WellcomeOfferController OnProPackPressed\nwait 1.1");
        Assert.Equal(20000, DiamondsManager.Instance.Diamonds);
        Assert.False(offer.objectsOfWellcomeOffer[0].activeSelf);
        Assert.Equal(BoardManager.Board.level, BoardManager.Instance.currentBoard);
        Assert.True(EnergyManager.Instance.objectsEnabledOnlyIfInfinite[0].activeSelf);

        // The pro pack's infinite lives end a day later, back to the saved count.
        GameDataManager.PlayerPrefsSetInt("infiniteEnergyEndTime", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1);
        // With the end time one second in the past, the restart turns the offer and the
        // infinite-energy objects off and shows energy back at 15/15.
        Restart();
        Assert.False(WellcomeOfferController.Instance.WellcomeOfferEnabled());
        Assert.False(EnergyManager.Instance.objectsEnabledOnlyIfInfinite[0].activeSelf);
        Assert.Equal("15/15", EnergyManager.Instance.GetCurrentEnerdyCounterString());
        NoErrors();
    }

    [Fact]
    public void WelcomeOfferEndsFortyEightHoursAfterTheFirstLaunch()
    {
        // A first install 48 hours and 1 minute ago is outside the offer's window, so switching to
        // the offer board lands on the level list.
        GameDataManager.PlayerPrefsSetString("FirstInstallTimeWO", DateTime.UtcNow.AddHours(-48).AddMinutes(-1).ToString());
        Restart();
        Do("tap BoardManager SwitchBoard wellcomeOffer\nwait 1");
        Assert.Equal(BoardManager.Board.level, BoardManager.Instance.currentBoard);
        Assert.False(WellcomeOfferController.Instance.objectsOfWellcomeOffer[0].activeSelf);
        NoErrors();
    }

    [Fact]
    public void CosmeticPartsAreSavedAndAFullItemIsUnlockedAndEquipped()
    {
        Do("tap GameManager ShowLuckyBox");
        // Seed 4 draws the first of three basket ball parts, shown in the normal color.
        OpenForVideo(4);
        Assert.Equal("basketBall (1/3)", LuckyBoxManager.Instance.luckyBoxPreview.itemNameTxt.text);
        Assert.Equal(CosmeticItem.Colors.NormalColor, LuckyBoxManager.Instance.luckyBoxPreview.itemNameTxt.color);
        Billing.PayNextPurchase();
        // The paid special offer gives the coconut ball and the hat and equips them; after the
        // restart the single part is still saved and the item stays locked.
        Do("tap LuckyBoxManager OkButtonPressed\ntap GameManager BackButton\ntap ReviveManager ButtonEventSpecialOffer\nwait 1\ntap GameManager ButtonBuySpecialOfferSkin\nwait 1.1");

        Restart();
        var balls = Shop.Instance.itemsContainer.balls;
        Assert.Equal(1, balls.Single(b => b.itemName == "basketBall").unlockedParts);
        Assert.False(balls.Single(b => b.itemName == "basketBall").IsUnlocked);
        Assert.Equal("coconutBall", Shop.Instance.CurrentBall.itemName);
        Assert.Equal("Sungalasses", Shop.Instance.CurrentHat.itemName);
        Assert.True(Shop.Instance.CurrentBall.IsUnlocked && Shop.Instance.CurrentHat.IsUnlocked);
        Assert.True(Shop.Instance.AreUnlockedCurrentSpecialOfferItems(ReviveManager.SpecialOffer.coconutBall_Sungalasses));
        NoErrors();
    }

    [Fact]
    public void RemoteParameterWinsWhenSetAndParsableElseTheDefaultStays()
    {
        // 7 parses and replaces the default. 2.5 does not parse as an integer, so the default of 2
        // gives 9. Clearing the value adds 2 again for 11.
        StandInSettings.Set("remote_GAME_NUMBER_OF_KEYS_ADD_BY_VIDEO", "7");
        Do("tap GameManager ShowKeysShop\ntap LevelKeysManager ButtonBuyForVideo");
        Assert.Equal(7, LevelKeysManager.Instance.Keys);
        StandInSettings.Set("remote_GAME_NUMBER_OF_KEYS_ADD_BY_VIDEO", "2.5");
        Do("tap LevelKeysManager ButtonBuyForVideo");
        Assert.Equal(9, LevelKeysManager.Instance.Keys);
        StandInSettings.Set("remote_GAME_NUMBER_OF_KEYS_ADD_BY_VIDEO", null);
        Do("tap LevelKeysManager ButtonBuyForVideo");
        Assert.Equal(11, LevelKeysManager.Instance.Keys);
        NoErrors();
    }

    [Fact]
    public void AppStartAndPauseReportsReachTheAnalyticsSdk()
    {
        // Pulls the installtime field out of the latest public report by splitting on the field
        // name and then on the next ampersand.
        Func<long> installTime = () => long.Parse(Cheetah.CMPSDKBindings.Reports.Last(r => r.Key == "dancingball_games_public").Value.Split("installtime=")[1].Split('&')[0]);
        Assert.True(Reported("dancingball_games_gameshow", "survival_time=0&type1=1&firstplay=1"));
        Assert.True(Reported("dancingball_games_active", "uptime="));
        long installed = installTime();
        // The install time must fall within the last minute, and after a restart the same value is
        // reported with firstplay 0.
        Assert.InRange(installed, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        Do("pause");
        Assert.True(Reported("dancingball_games_gameshow", "type1=2&firstplay=1"));
        Restart();
        Assert.True(Reported("dancingball_games_gameshow", "type1=1&firstplay=0"));
        Assert.Equal(installed, installTime());
        NoErrors();
    }

    [Fact]
    public void PurchaseWaitsOnItsBoardAndAVideoThatCannotPlayOpensNothing()
    {
        // Without a queued payment, the coins purchase keeps the waiting board and its turning
        // indicator despite back; about a second later it returns to the shop unpaid and records a
        // report.
        Do("tap CurrencyShopController Show coins\ntap CoinsManager ButtonBuyIAPPack 0\ntap GameManager BackButton\nwait 0.5");
        Assert.Equal(BoardManager.Board.waitingForIAP, BoardManager.Instance.currentBoard);
        Assert.NotEqual(Quaternion.identity, Find<Indicator>().rotateTrans[0].rotation);
        Do("wait 0.6");
        Assert.Equal(0, CoinsManager.Instance.Coins);
        Assert.Equal(BoardManager.Board.currencyShop, BoardManager.Instance.currentBoard);
        Assert.True(Reported("dancingball_games_purchase", "scene=1&item=16&action=4"));
        Do("tap GameManager BackButton");

        Do("tap GameManager ShowLuckyBox");
        // With videos unavailable, the tap uses no daily open, records a report and hides the
        // button; once videos return and a second passes, an open uses one.
        StandInSettings.Set("video_available", "false");
        Do("tap LuckyBoxManager ButtonVideoAd\nwait 9");
        Assert.Equal("10", LuckyBoxManager.Instance.videoButtonDescription.text);
        Assert.True(Reported("dancingball_games_ads", "scene=11&ad_type=2&action=4"));
        Assert.False(LuckyBoxManager.Instance.videoButtonObject.activeSelf);
        StandInSettings.Set("video_available", "true");
        Do("wait 1\ntap LuckyBoxManager ButtonVideoAd\nwait 9");
        Assert.Equal("9", LuckyBoxManager.Instance.videoButtonDescription.text);
        NoErrors();
    }
}
