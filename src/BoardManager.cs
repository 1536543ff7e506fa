using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one board (screen) at a time. boards is indexed by Board; the boards shown before the
/// current one are kept, the last first, for BackBoard and GetLastBoard.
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
    private readonly List<Board> lastBoards = new List<Board>();

    void Start()
    {
        for (int i = 0; i < boards.Length; i++)
        {
            if (i != (int)currentBoard)
                boards[i].HideWithoutDimmers();
        }
        ShowBoard(currentBoard);
    }

    public void SwitchBoard(Board board)
    {
        if (board != currentBoard)
        {
            boards[(int)currentBoard].Hide();
            lastBoards.Add(currentBoard);
        }
        ShowBoard(board);
    }

    /// <summary>
    /// Back to the board shown before the current one, which then goes back to the one before it.
    /// </summary>
    public void BackBoard()
    {
        Board board = GetLastBoard();
        if (lastBoards.Count > 0)
            lastBoards.RemoveAt(lastBoards.Count - 1);
        boards[(int)currentBoard].Hide();
        ShowBoard(board);
    }

    public Board GetLastBoard()
    {
        return lastBoards.Count > 0 ? lastBoards[lastBoards.Count - 1] : Board.level;
    }

    private void ShowBoard(Board board)
    {
        currentBoard = board;
        boards[(int)board].Show();
        if (OnBoardShow != null)
            OnBoardShow(board);
    }
}
