/*
 * Checks from a fresh start that the game opens on the level list, and that autoplaying card 0 for
 * 20 seconds wins it, saves level ID 2 at 100% and unlocks level 3 but not level 4.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void GameOpensOnTheLevelListAndAutoplayWinsTheFirstLevel()
    {
        Assert.Equal(BoardManager.Board.level, BoardManager.Instance.currentBoard);
        Settings.Instance.autoplayerObject.SetActive(true);
        Do("tap LevelCard0 OnButtonStartPressed\nwait 20");
        Assert.Equal(BoardManager.Board.gameOver, BoardManager.Instance.currentBoard);
        Assert.Equal(100, GameDataManager.Instance.GetLevelProgress(2));
        Assert.True(GameDataManager.Instance.IsLevelUnlocked(3));
        Assert.False(GameDataManager.Instance.IsLevelUnlocked(4));
        NoErrors();
    }
}
