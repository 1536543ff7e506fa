using UnityEngine;

/// <summary>
/// Shows one board (screen) at a time. boards is indexed by Board; the board shown before the
/// current one is kept for BackBoard and GetLastBoard. Going back also restores where that board
/// itself goes back to, so a board opened over another (waitingForIAP over the shop) closes
/// without becoming the shop's way back.
/// </summary>
public class BoardManager : MonoBehaviour
{
    private static BoardManager instance = null;
    public static BoardManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(BoardManager)) as BoardManager;
            return instance;
        }
    }

    public enum Board
    {
        level,
        gameplay,
        pause,
        gameOver,
        energy,
        energyTutorial,
        currencyShop,
        dailyBonus,
        goldenKeyPopup,
        luckyBox,
        newPlayerFreeGift,
        wellcomeOffer,
        about,
        waitingForIAP,
        continueFromCheckpoint = 19
    }

    public GuiBoard[] boards;
    public Board currentBoard = Board.level;
    /// <summary>
    /// While set, GameManager.BackButton does nothing.
    /// </summary>
    public bool blockBackButton;
    public event System.Action<Board> OnBoardShow;
    private Board lastBoard = Board.level;
    private Board boardBeforeLast = Board.level;

    void Start()
    {
        for (int i = 0; i < boards.Length; i++)
        {
            if (boards[i] != null && i != (int)currentBoard)
                boards[i].HideWithoutDimmers();
        }
        SwitchBoard(currentBoard);
    }

    public void SwitchBoard(Board board)
    {
        if (board != currentBoard)
        {
            boards[(int)currentBoard].Hide();
            boardBeforeLast = lastBoard;
            lastBoard = currentBoard;
        }
        currentBoard = board;
        boards[(int)board].Show();
        if (OnBoardShow != null)
            OnBoardShow(board);
    }

    public void BackBoard()
    {
        Board backOfLast = boardBeforeLast;
        SwitchBoard(lastBoard);
        lastBoard = backOfLast;
    }

    public Board GetLastBoard()
    {
        return lastBoard;
    }
}
