/*
 * Holds the level list and builds the level being played. Awake parses the Levels JSON and gives
 * each entry a child LevelInfoData object. StartLevelButtonPressed checks the unlock, resets the
 * run state, loads the level and picks the board by energy. LoadLevel copies the scene template,
 * lays one brick per path step from the input text, and hands the bricks, the input table and the
 * start brick to SceneLookManager, GameTimer and the player. UnloadLoadedLevel stops the game and
 * destroys that scene copy, and LoadLevel calls it first, so only one level is loaded at a time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level list (Resources "Levels") and the loaded level: its scene is a copy of
/// levelSceneTemplate, and its bricks are built from the level's input file (Resources
/// "Input/&lt;inputFileName&gt;"), one character a step: '0' a plain brick, '1' a turn and '2' a
/// jump, both of which want a tap.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private static LevelManager instance = null;
    public static LevelManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
            return instance;
        }
    }

    public enum LevelID
    {
        none = -1,
        level0,
        level1,
        level2,
        level3,
        level4,
        level5,
        level6,
        level7,
        level8,
        level9,
        level10,
        level11,
        level12
    }

    /// <summary>
    /// One level of the list, as the Levels data gives it.
    /// </summary>
    [System.Serializable]
    public class LevelListEntry
    {
        public string name;
        public LevelInfo levelInfo;
        public LevelColorInfo levelColorInfo = new LevelColorInfo();
        public LevelInfoData LevelInfoDataRef;
    }

    [System.Serializable]
    private class LevelList
    {
        public List<LevelListEntry> levels;
    }

    public GameObject levelSceneTemplate;
    public Brick brickTemplate;
    public EnergyTutorialController energyTutorial;
    public List<LevelListEntry> levelsInfoList;
    public LevelInfo currentLevelInfo;
    public bool isLevelLoaded;
    public event System.Action<int> OnLevelLoadIsDone;
    public event System.Action OnLevelUnload;

    private GameObject loadedScene;

    void Awake()
    {
        // Runs in Awake so the list is ready for other objects' Start methods, such as the level
        // list building its cards.
        levelsInfoList = JsonUtility.FromJson<LevelList>(Resources.Load<TextAsset>("Levels").text).levels;
        for (int i = 0; i < levelsInfoList.Count; i++)
        {
            GameObject go = new GameObject(levelsInfoList[i].name);
            go.transform.SetParent(transform);
            LevelInfoData data = go.AddComponent<LevelInfoData>();
            data.levelInfo = levelsInfoList[i].levelInfo;
            data.levelColorInfo = levelsInfoList[i].levelColorInfo;
            data.brickTextureInfo = new BrickTextureInfo();
            levelsInfoList[i].LevelInfoDataRef = data;
        }
        // Until a level loads, the first entry stands as current, so the list must not be empty.
        currentLevelInfo = levelsInfoList[0].levelInfo;
    }

    public int GetLevelInfoLength
    {
        get { return levelsInfoList.Count; }
    }

    public int GetLevelIndexWithLevelID(int levelID)
    {
        for (int i = 0; i < levelsInfoList.Count; i++)
        {
            if ((int)levelsInfoList[i].levelInfo.levelID == levelID)
                return i;
        }
        // Callers get -1 for an ID that no entry has.
        return -1;
    }

    public LevelInfo GetLevelInfoWithIndex(int index)
    {
        return levelsInfoList[index].levelInfo;
    }

    public LevelInfo GetLevelInfoWithID(int levelID)
    {
        return GetLevelInfoWithIndex(GetLevelIndexWithLevelID(levelID));
    }

    public string GetLevelName(int levelID)
    {
        return GetLevelInfoWithID(levelID).levelNameTranslated;
    }

    /// <summary>
    /// A locked level offers its unlock instead; without a life the energy tutorial (once) or the
    /// energy board opens over the loaded level, which starts once lives are back and the gameplay
    /// board shows.
    /// </summary>
    public void StartLevelButtonPressed(int levelID)
    {
        if (!GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            LevelSelectBoardController.Instance.HardShowLevel(GetLevelIndexWithLevelID(levelID));
            return;
        }

        BELNERENInfocCalls.ClearReviveTimes();
        BELNERENInfocCalls.ClearDiamondsGetsInThisRound();
        GameManager.Instance.currentLevelID = levelID;
        GameManager.Instance.continueGame = false;
        GameManager.Instance.darkModeEnabled = LevelSelectBoardController.Instance.IsDarkModeChosen(GetLevelIndexWithLevelID(levelID));
        GameTimer.Instance.startStep = 0;
        // A fresh start always begins at brick 0 with continueGame off; startStep is set before
        // loading so the timer counts from the same brick.
        LoadLevel(levelID, 0);

        // The level is already loaded here, so whichever board opens sits over the loaded scene.
        if (EnergyManager.Instance.HasEnergy())
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
        else if (energyTutorial.CanShow())
            energyTutorial.Show();
        else
        {
            BoardManager.Instance.SwitchBoard(BoardManager.Board.energy);
            EnergyManager.Instance.UpdateBoard();
        }
    }

    /// <summary>
    /// Loads the level's scene with all its bricks, ready to play from fromBrick on.
    /// </summary>
    public void LoadLevel(int levelID, int fromBrick)
    {
        if (isLevelLoaded)
            UnloadLoadedLevel();

        currentLevelInfo = GetLevelInfoWithID(levelID);
        loadedScene = Instantiate(levelSceneTemplate);
        loadedScene.name = "Level " + levelID;
        loadedScene.SetActive(true);

        string input = Resources.Load<TextAsset>("Input/" + currentLevelInfo.inputFileName).text;
        Transform bricksParent = loadedScene.transform.Find("Bricks");
        List<Brick> bricks = new List<Brick>();
        bool[] inputTab = new bool[currentLevelInfo.pathLength];
        Vector3 position = Vector3.zero;
        Vector3 direction = Vector3.forward;
        for (int depth = 0; depth < currentLevelInfo.pathLength; depth++)
        {
            // Steps past the end of the input text count as plain bricks.
            char step = depth < input.Length ? input[depth] : '0';
            // Any character but '0' marks a step that wants input, indexed by depth like
            // GameTimer's steps.
            inputTab[depth] = step != '0';
            Brick brick = Instantiate(brickTemplate, bricksParent);
            brick.gameObject.name = "Brick" + depth;
            brick.Build(depth, position, direction, step == '1', step == '2');
            // Every brick is built, but only bricks from fromBrick on are chained and handed on,
            // so bricks[0] is the brick the player starts on; fromBrick must be below pathLength.
            if (depth >= fromBrick)
            {
                if (bricks.Count > 0)
                    bricks[bricks.Count - 1].nextBrick = brick;
                bricks.Add(brick);
            }

            // A turn changes the direction only after its own brick is placed: for "010", bricks
            // sit at (0,0,0), (0,0,1) and (1,0,1). Directions alternate, so the path only ever
            // goes forward or right.
            if (step == '1')
                direction = direction == Vector3.forward ? Vector3.right : Vector3.forward;
            position += direction;
        }

        SceneLookManager.Instance.SetBricks(bricks);
        GameTimer.Instance.SetLevel(currentLevelInfo, inputTab);
        PlayerMovingTowards.Instance.PlaceOnBrick(bricks[0]);
        // Colours come from the list entry itself, not from its LevelInfoData copy.
        LevelColorInfo colors = levelsInfoList[GetLevelIndexWithLevelID(levelID)].levelColorInfo;
        PlayerMovingTowards.Instance.hiscoreMarker.ChangeColor(colors.guiColorPathMarkerText, colors.guiColorPathMarkerBg, colors.guiHiscoreColor);
        for (int i = 0; i < PlayerMovingTowards.Instance.checkpointMarkers.Length; i++)
            PlayerMovingTowards.Instance.checkpointMarkers[i].ChangeColor(colors.guiColor, colors.guiColorPathMarkerBg);
        isLevelLoaded = true;

        // isLevelLoaded is already true when listeners run.
        if (OnLevelLoadIsDone != null)
            OnLevelLoadIsDone(levelID);
    }

    public void UnloadLoadedLevel()
    {
        if (!isLevelLoaded)
            return;

        // The game stops and listeners hear of the unload while the scene still exists.
        GameManager.Instance.StopGame();
        if (OnLevelUnload != null)
            OnLevelUnload();
        // DestroyImmediate removes the scene within this call, so a LoadLevel that follows does
        // not find the old bricks beside the new ones.
        DestroyImmediate(loadedScene);
        loadedScene = null;
        isLevelLoaded = false;
    }
}
