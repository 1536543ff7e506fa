/*
 * Drives the game through the host to check level select, unlocking, playing and losing, the
 * tutorial, continues, rewards, pause and per-level effects. Each test either sends a
 * newline-separated script of commands (tap, wait, touch, pause, resume) with Do, or steps frames
 * one at a time through To and TapAt. It then reads singleton fields and scene objects to check
 * the result. To and TapAt use Ball, the depth of the brick the ball is heading to, so tap timing
 * is given in brick numbers rather than seconds. Prefs saved before Restart are what the restarted
 * game loads, and every test ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level select, unlocks, playing a level, the tutorial, continues, path rewards, pause
/// and the level's effects, through the host.</summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// Taps card 0's dark-mode switch with SwitchImmediately; it is one command string so it can be
    /// spliced into longer scripts.
    /// </summary>
    const string DarkSwitch = "tap Scene/Canvas/LevelSelectBoardController/Content/List/LevelCard0/darkModeSwitch SwitchImmediately";

    static BoardManager.Board Board { get { return BoardManager.Instance.currentBoard; } }
    /// <summary>
    /// Array depth of the brick the ball is moving towards; tests measure progress along the path
    /// with it.
    /// </summary>
    static int Ball { get { return PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth; } }
    /// <summary>
    /// GameObject.Find returns only active objects, so the card must be active when this is called.
    /// </summary>
    static Transform Card(int i) { return GameObject.Find("LevelCard" + i).transform; }
    static string Text(Transform t, string child) { return t.Find(child).GetComponent<Text>().text; }
    static bool Active(Transform t, string child) { return t.Find(child).gameObject.activeSelf; }

    /// <summary>Lets the ball run to the brick.</summary>
    static void To(int brick)
    {
        while (GameManager.Instance.playing && Ball < brick) Engine.Step();
    }

    /// <summary>Touches the screen as the ball reaches each brick.</summary>
    static void TapAt(params int[] bricks)
    {
        // To returns at once if the run has ended or the ball is already at or past the brick, so
        // the list must be ascending; a lower or repeated entry taps immediately.
        foreach (int b in bricks) { To(b); Do("touch"); }
    }

    static void Play(int index)
    {
        // Waits a second after scrolling so the scroll settles before start is pressed; the card
        // index is not the level ID, since card 1 starts level 11 below.
        Do("tap LevelSelectBoardController ScrollToLevel " + index + "\nwait 1\ntap LevelCard" + index + " OnButtonStartPressed");
    }

    [Fact]
    public void LevelCardsShowTheirSavedStateAndOnlyAnUnlockedLevelStarts()
    {
        // Level 11's progress, crowns and combo are written before the restart so card 1 shows
        // them when the list loads.
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, "11", 100);
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.crowns, "11", 2);
        GameDataManager.Instance.SetIntPerLevelPrefs(GameDataManager.PrefsType.maxCombo, "11", 5);
        Restart();
        Transform card = Card(1);
        Assert.Equal(new[] { "Level 2", "100%", "Combo x 5" }, new[] { "levelName", "textProgress", "objectCombo/textCombo" }.Select(t => Text(card, t)));
        // Two saved crowns light crowns 0 and 1 and leave crown 2 off.
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => Active(card, "Crown" + i + "/crownEnabled")));
        Assert.True(Active(Card(4), "lockedLevelOpen"));
        Assert.Equal("x5", Text(Card(4), "levelUnlockPriceInKeys"));

        // Card 4 is locked, so pressing its start button leaves the level board up instead of
        // starting a run.
        Play(4);
        Assert.Equal(BoardManager.Board.level, Board);
        Play(1);
        Assert.True(GameManager.Instance.playing);
        Assert.Equal(11, GameManager.Instance.currentLevelID);
        NoErrors();
    }

    [Fact]
    public void ALockedLevelOpensForItsKeysAndWithoutThemTheKeyShopOpens()
    {
        // With no keys yet, unlocking card 4 opens the currency shop rather than the level.
        Do("tap LevelSelectBoardController ScrollToLevel 4\nwait 1\ntap LevelSelectBoardController UnlockCurrentLevelForKeys");
        Assert.Equal(BoardManager.Board.currencyShop, Board);
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(0));

        // Three key videos at two keys each give 6 keys; the unlock price of 5 shown on card 4
        // leaves 1.
        Do("tap LevelKeysManager ButtonBuyForVideo\ntap LevelKeysManager ButtonBuyForVideo\ntap LevelKeysManager ButtonBuyForVideo\ntap GameManager BackButton");
        Do("tap LevelSelectBoardController UnlockCurrentLevelForKeys\nwait 1\ntap LevelCard4 OnButtonStartPressed");
        Assert.Equal(1, LevelKeysManager.Instance.Keys);
        // Card 4 holds level ID 0, and this keys unlock counts as permanent.
        Assert.True(GameDataManager.Instance.IsLevelUnlockedPermanent(0));
        Assert.Equal(0, GameManager.Instance.currentLevelID);
        Assert.True(GameManager.Instance.playing);
        NoErrors();
    }

    [Fact]
    public void TemporaryUnlockIsForAVideoWhenTheRemoteSwitchIsOnAndForDiamondsOnTheChineseBuild()
    {
        Transform card = Card(5);
        Do("tap LevelSelectBoardController ScrollToLevel 5");
        // With the remote switch unset, the temporary-unlock button stays hidden.
        Assert.False(Active(card, "lockedLevelOpen/unlockedLevelTemporaryButton"));
        StandInSettings.Set("remote_GAME_SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO", "true");
        // Scrolling away to 4 and back to 5 refreshes the card, so it reads the newly set remote
        // value.
        Do("tap LevelSelectBoardController ScrollToLevel 4\ntap LevelSelectBoardController ScrollToLevel 5\nwait 1");
        Assert.True(Active(card, "lockedLevelOpen/unlockedLevelTemporaryButton"));

        // The video unlock starts level ID 1 at once and records an ad report; after returning to
        // the menu the level is not unlocked, because the unlock was temporary.
        Do("tap LevelSelectBoardController ButtonUnlockForVideo\nwait 1");
        Assert.Equal(1, GameManager.Instance.currentLevelID);
        Assert.True(GameManager.Instance.playing);
        Assert.Contains(Cheetah.CMPSDKBindings.Reports, r => r.Key == "dancingball_games_ads" && r.Value.Contains("scene=2&ad_type=1"));
        Do("tap GameManager BackButton\ntap GameManager BackToMenu");
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(1));

        StandInSettings.Set("remote_GAME_SHOW_ADD_DIAMONDS_BY_VIDEO", "true");
        // The platform is set directly, and the next scroll refresh shows the diamonds button
        // instead of the video one.
        BuildTypeManager.Instance.buildTypePlatform = BuildTypeManager.BuildTypePlatform.chineseAndroid;
        Do("tap LevelSelectBoardController ScrollToLevel 4\ntap LevelSelectBoardController ScrollToLevel 5");
        Assert.True(Active(card, "lockedLevelOpen/unlockedLevelTemporaryButtonForDiamonds"));
        // With 0 diamonds the first call opens the shop; after one diamonds video the same call
        // spends the whole balance and leaves level 1 temporarily unlocked.
        Do("tap LevelSelectBoardController UnlockLevelIndexForDiamondsTemporary 5");
        Assert.Equal(BoardManager.Board.currencyShop, Board);
        Do("tap DiamondsManager ButtonBuyForVideo\ntap GameManager BackButton\ntap LevelSelectBoardController UnlockLevelIndexForDiamondsTemporary 5");
        Assert.Equal(0, DiamondsManager.Instance.Diamonds);
        Assert.True(GameDataManager.Instance.IsLevelUnlockedTemporary(1));
        NoErrors();
    }

    [Fact]
    public void DarkModeOpensAtThreeCrownsKeepsItsOwnProgressHidesThePathAndContinues()
    {
        GameDataManager.SetInt(GameDataManager.PrefsType.revivals, 1);
        Restart();
        // Card 0 has no crowns yet, so the switch leaves dark mode unchosen.
        Do(DarkSwitch);
        Assert.False(LevelSelectBoardController.Instance.IsDarkModeChosen(0));
        // Autoplay wins card 0 within the 16-second wait and earns three crowns; after that the
        // same switch does choose dark mode.
        Settings.Instance.autoplayerObject.SetActive(true);
        Do("tap LevelCard0 OnButtonStartPressed\nwait 16\ntap GameOverBoard ButtonMenu\n" + DarkSwitch + "\nwait 1");
        Assert.True(LevelSelectBoardController.Instance.IsDarkModeChosen(0));
        Settings.Instance.autoplayerObject.SetActive(false);

        // Dark progress for level ID 2 stays 0 while its normal progress keeps the 100 that
        // autoplay earned, so the two are stored apart.
        Do("tap LevelCard0 OnButtonStartPressed\ntouch");
        Assert.Equal(0, GameDataManager.Instance.GetLevelProgress(2, true));
        Assert.Equal(100, GameDataManager.Instance.GetLevelProgress(2));
        // Back ends this run, the short wait lets the results board appear, and restart begins a
        // fresh dark run that is lost by brick 3.
        Do("tap GameManager BackButton\nwait 0.1\ntap GameOverBoard ButtonRestart");
        TapAt(3);
        Assert.Equal(BoardManager.Board.continueFromCheckpoint, Board);
        // Spending a heart and waiting 2.5 seconds resumes play past brick 6.
        Do("tap ContinueFromCheckpointController OkButtonHearts\nwait 2.5");
        Assert.True(GameManager.Instance.playing);
        Assert.True(Ball > 6);
        var level = Find<HardModeManager>().transform;
        // Of the first 30 bricks only 0 to 4 keep a visible mesh, decorations are off and the
        // camera background is white.
        Assert.Equal(Enumerable.Range(0, 30).Select(i => i <= 4), Enumerable.Range(0, 30).Select(i => level.Find("Bricks/Brick" + i + "/Mesh").GetComponent<MeshRenderer>().enabled));
        Assert.False(level.Find("Decoration").gameObject.activeSelf);
        Assert.Equal(Color.white, CameraMove.Instance.gameCamera.backgroundColor);
        NoErrors();
    }

    [Fact]
    public void TapsOnTheTurnsAndJumpsWinTheLevelWithCrownsComboAndTheNextLevel()
    {
        Play(1);
        Do("wait 1.5");
        // About 1.5 seconds in, the ball is heading to brick 3.
        Assert.Equal(3, Ball);
        // The eight taps land on level 11's turns and jumps, and the results read 100%, 3 crowns
        // and a combo of 8.
        TapAt(4, 8, 11, 13, 16, 21, 24, 27);
        Do("wait 2");
        Assert.Equal(BoardManager.Board.gameOver, Board);
        var results = GameOverBoard.Instance;
        Assert.Equal(new[] { "100%", "3", "x 8" }, new[] { results.progressTxt.text, results.crownsTxt.text, results.comboTxt.text });
        // Winning unlocks level ID 3 and costs no energy, leaving 15/15.
        Assert.True(GameDataManager.Instance.IsLevelUnlocked(3));
        Assert.Equal("15/15", EnergyManager.Instance.GetCurrentEnerdyCounterString());
        NoErrors();
    }

    [Fact]
    public void TutorialLevelSlowsAtTheFirstTurnForgivesATapOnItsDontTapBricksAndContinuesAfterAMiss()
    {
        var message = TutorialManager.Instance.tutorialMessageAnim;
        Do("tap LevelCard0 OnButtonStartPressed");
        To(4);
        Do("wait 0.2");
        // At brick 4 the tutorial slows time and shows the turn hint; the first touch hides it and
        // restores a time scale of 1.
        Assert.Equal("Tap to turn", message.GetComponentInChildren<Text>().text);
        Assert.True(Time.timeScale < 1f);
        Do("touch");
        Assert.False(message.show);
        Assert.Equal(1f, Time.timeScale);
        To(6);
        // Brick 6 is a don't-tap brick; a touch there is forgiven in the tutorial and play
        // continues.
        Assert.Equal("DON'T TAP", message.GetComponentInChildren<Text>().text);
        Do("touch\nwait 0.1");
        Assert.True(GameManager.Instance.playing);
        To(9);
        // Reaching brick 9 without the turn tap ends the run and takes one energy, 15 to 14; 1.1
        // seconds later the tutorial resumes by itself at brick 8.
        Assert.False(GameManager.Instance.playing);
        Assert.Equal("14/15", EnergyManager.Instance.GetCurrentEnerdyCounterString());
        Do("wait 1.1");
        Assert.True(GameManager.Instance.playing);
        Assert.Equal(8, Ball);
        NoErrors();
    }

    [Fact]
    public void ATapBeforeTheFirstTurnIsForgivenButAMissedTurnEndsTheRun()
    {
        Play(1);
        // A touch at brick 1, before the first turn at 4, does not end the run; with no tap at 4
        // the run stops while the ball still heads to brick 4, and one energy is spent.
        TapAt(1);
        To(5);
        Assert.False(GameManager.Instance.playing);
        Assert.Equal(4, Ball);
        Assert.Equal("14/15", EnergyManager.Instance.GetCurrentEnerdyCounterString());
        NoErrors();
    }

    [Fact]
    public void AReplayOfTheWonTutorialLevelHasNoTutorialAndReportsOnlyItsOwnRound()
    {
        Do("tap LevelCard0 OnButtonStartPressed");
        TapAt(4, 8, 11, 13, 16, 21, 24, 27);
        // Card 0 is won once and then restarted, and the replay shows no hint or slowdown at brick
        // 4.
        Do("wait 2\ntap GameOverBoard ButtonRestart");
        To(4);
        Do("wait 0.2");
        Assert.False(TutorialManager.Instance.tutorialMessageAnim.show);
        Assert.Equal(1f, Time.timeScale);
        // Outside the tutorial, a tap on brick 6 ends the run; the last level report then carries
        // a score of 20 and 0 diamonds.
        TapAt(4, 6);
        Assert.False(GameManager.Instance.playing);
        string report = Cheetah.CMPSDKBindings.Reports.Last(r => r.Key == "dancingball_games_levelnum").Value;
        Assert.Contains("&score=20&", report);
        Assert.Contains("&diamonds=0&", report);
        NoErrors();
    }

    [Fact]
    public void APauseHoldsInTheTutorialsSlowDownAndTheCountdownResumesAtNormalSpeed()
    {
        Do("tap LevelCard0 OnButtonStartPressed");
        To(4);
        // Pausing during the tutorial slowdown sets the time scale to 0, so three seconds later
        // the ball still heads to brick 4.
        Do("wait 0.2\npause\nwait 3");
        Assert.Equal(4, Ball);
        Assert.Equal(0f, Time.timeScale);
        // After resume, back starts the countdown; 3.1 seconds covers it, and play returns at a
        // time scale of 1.
        Do("resume\ntap GameManager BackButton\nwait 3.1");
        Assert.False(GameManager.Instance.paused);
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void ANewPlayersFirstMissShowsTheGiftThenTheCheckpointContinueForACoin()
    {
        Do("tap LevelSelectBoardController ScrollToLevel 2\nwait 1\ntap LevelSelectBoardController UnlockCurrentLevelForKeys");
        Play(2);
        // Five taps followed by no input until brick 23 lose the run.
        TapAt(3, 7, 10, 12, 15);
        To(23);
        // This loss first shows the new-player gift, which gives way after 3 seconds to the
        // checkpoint board with 3 hearts and 33%.
        Assert.Equal(BoardManager.Board.newPlayerFreeGift, Board);
        Do("wait 3");
        Assert.Equal(BoardManager.Board.continueFromCheckpoint, Board);
        Assert.Equal(3, ReviveManager.Instance.Hearts);
        Assert.Equal("33%", ContinueFromCheckpointController.Instance.checkpointProgressTxt.text);
        // With no coins, the coins button opens the shop; back and then the coins video resume
        // play at brick 20 and leave 1 coin.
        Do("tap ContinueFromCheckpointController OkButtonCoins");
        Assert.Equal(BoardManager.Board.currencyShop, Board);
        Do("tap GameManager BackButton\ntap ContinueFromCheckpointController ShowVideoForCoinsButton\nwait 1");
        Assert.True(GameManager.Instance.playing);
        Assert.Equal(20, Ball);
        Assert.Equal(1, CoinsManager.Instance.Coins);
        NoErrors();
    }

    [Fact]
    public void AHeartsContinueAutoplaysThreeSecondsAndTheTimerRunningOutShowsTheResults()
    {
        Play(1);
        TapAt(4);
        To(9);
        // The turn at brick 9 is missed, and after 3 seconds the hearts continue takes one of the
        // 3 hearts and restarts at brick 8 with the autoplayer on.
        Do("wait 3\ntap ContinueFromCheckpointController OkButtonHearts\nwait 0.6");
        Assert.Equal(2, ReviveManager.Instance.Hearts);
        Assert.Equal(8, Ball);
        Assert.True(Settings.Instance.autoplayerObject.activeSelf);
        // The autoplayer turns off about 3 seconds into the continue, so with no taps the ball is
        // lost by brick 17.
        Do("wait 3.1");
        Assert.False(Settings.Instance.autoplayerObject.activeSelf);
        To(17);
        Assert.Equal(BoardManager.Board.continueFromCheckpoint, Board);
        // Leaving the continue board unanswered for 5.1 seconds leads to the results board at 55%.
        Do("wait 5.1");
        Assert.Equal(BoardManager.Board.gameOver, Board);
        Assert.Equal("55%", GameOverBoard.Instance.progressTxt.text);
        NoErrors();
    }

    [Fact]
    public void PathDiamondsAndLevelRewardsPayOncePerLevelAndTheCoinIsPickedUp()
    {
        Settings.Instance.autoplayerObject.SetActive(true);
        Play(1);
        // With autoplay, level 11's coin leaves the scene within 2 seconds, and the CoinPickUp
        // object sits at (0, 0.5, 2).
        Assert.NotNull(GameObject.Find("Level 11/Coin"));
        Do("wait 2");
        Assert.Null(GameObject.Find("Level 11/Coin"));
        Assert.Equal(new Vector3(0, 0.5f, 2), CoinPickUp.Instance.transform.position);
        Do("wait 14");
        // Four path diamonds at 25 make 100, and rewards of 20, 30, 50 and 100 bring the total to
        // 300.
        Assert.Equal(4 * 25 + 20 + 30 + 50 + 100, DiamondsManager.Instance.Diamonds);
        // A second autoplayed win of the same level leaves the balance at 300, so neither the path
        // diamonds nor the level rewards pay again.
        Do("tap GameOverBoard ButtonRestart\nwait 16");
        Assert.Equal(BoardManager.Board.gameOver, Board);
        Assert.Equal(300, DiamondsManager.Instance.Diamonds);
        NoErrors();
    }

    [Fact]
    public void BackPausesThePlayAndBackAgainCountsThreeTwoOneIntoIt()
    {
        Play(1);
        // Back one second into play opens the pause board.
        Do("wait 1\ntap GameManager BackButton\nwait 2");
        Assert.Equal(BoardManager.Board.pause, Board);
        int brick = Ball;
        // A second back starts the countdown; at 1.5 seconds it reads "Get ready 2" and the ball
        // has not moved, and 1.6 seconds later gameplay is back.
        Do("tap GameManager BackButton\nwait 1.5");
        var pause = Find<PauseBoardController>();
        Assert.True(pause.myTxtAnim.gameObject.activeInHierarchy);
        Assert.Equal("Get ready 2", pause.myTxt0.text + " " + pause.myTxt1.text);
        Assert.Equal(brick, Ball);
        Do("wait 1.6");
        Assert.Equal(BoardManager.Board.gameplay, Board);
        // Once the countdown ends the ball moves again; the pause command alone also opens the
        // pause board, and StartCountdown resumes from it.
        Do("wait 1\npause");
        Assert.True(Ball > brick);
        Assert.Equal(BoardManager.Board.pause, Board);
        Do("resume\ntap PauseBoardController StartCountdown\nwait 3.1");
        Assert.False(GameManager.Instance.paused);
        NoErrors();
    }

    [Fact]
    public void ALevelRunsItsFogCameraKeyframesMarkersHiscoreAndKrakenOnItsStepsOnOneBatchedMaterial()
    {
        Play(1);
        // Scenery and scene elements share a vertex-color shader and carry gray vertex colors in
        // their meshes.
        foreach (GameObject element in new[] { GameObject.Find("Level 11/Scenery/Tree"), GameObject.Find("Level 11/SceneElements/Fbx") })
        {
            Assert.Equal("CustomMobile/VertexColor", element.GetComponent<MeshRenderer>().sharedMaterial.shader.name);
            Assert.Equal(Color.gray, element.GetComponent<MeshFilter>().sharedMesh.colors[0]);
        }
        // A first run lost just before brick 9 sets a best at brick 8; back and an autoplayed
        // restart then place the hiscore particle at brick 8's pos0.
        TapAt(4);
        To(9);
        Do("wait 3\ntap GameManager BackButton\nwait 0.1");
        Settings.Instance.autoplayerObject.SetActive(true);
        Do("tap GameOverBoard ButtonRestart\nwait 0.1");
        var player = PlayerMovingTowards.Instance;
        Assert.True(player.hiscoreMarker.gameObject.activeSelf);
        Assert.Equal(SceneLookManager.Instance.GetBrickWithDepth(8).pos0, player.hiscoreParticle.transform.position);
        Assert.True(player.checkpointMarkers.All(m => m.gameObject.activeSelf));
        // Marker text, hiscore and checkpoint colors come from entry 1 of the level info list.
        LevelColorInfo colors = LevelManager.Instance.levelsInfoList[1].levelColorInfo;
        Assert.Equal(new[] { colors.guiColorPathMarkerText, colors.guiHiscoreColor }, new[] { player.hiscoreMarker.texts[0].color, player.hiscoreMarker.hiscoreRends[0].material.color });
        Assert.Equal(new[] { colors.guiColor, colors.guiColorPathMarkerBg }, new[] { player.checkpointMarkers[1].spriteRend.color, player.checkpointMarkers[1].spriteBGRend.color });
        To(6);
        // 0.6 seconds after brick 6, the fog has reached its keyframe color.
        Do("wait 0.6");
        Assert.Equal(new Color(0.8f, 0.6f, 0.9f), RenderSettings.fogColor);
        To(11);
        // Passing the best by brick 11 plays the hiscore particle, and the first checkpoint marker
        // has turned green.
        Assert.True(player.hiscoreParticle.particle.isPlaying);
        Assert.Equal(Color.green, player.checkpointMarkers[0].spriteRend.color);
        To(17);
        // On the way to brick 17, the jump effect takes brick 16's rotation.
        Assert.Equal(SceneLookManager.Instance.GetBrickWithDepth(16).trans.rotation, JumpFx.Instance.transform.rotation);
        To(27);
        // By brick 27 the camera is within 10 degrees of the keyframe angle, and the kraken object
        // is off.
        Assert.True(Quaternion.Angle(Quaternion.Euler(39.5f, -48.2f, 0f), CameraMove.Instance.cameraTrans.rotation) < 10f);
        Assert.False(Find<KrakenCutScene>().krakenObj.activeSelf);
        NoErrors();
    }
}
