using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The level list: one MenuLevelObject card per level (copies of cardTemplate under listParent),
/// one shown at a time, and the ways to open a locked level: for keys, for a while for a video
/// or for diamonds, and for good.
/// </summary>
public class LevelSelectBoardController : MonoBehaviour
{
    private static LevelSelectBoardController instance = null;
    public static LevelSelectBoardController Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(LevelSelectBoardController)) as LevelSelectBoardController;
            return instance;
        }
    }

    public MenuLevelObject cardTemplate;
    public Transform listParent;
    public Transform levelPreviewParent;
    public GuiImageAnim previewBallAnim;
    public GuiImageAnim previewShadowAnim;
    public Image bgGradientTop;
    public Image bgGradientBottom;
    public ScaleAnim comboNotification;
    public ScaleAnim crownsNotification;
    public int currentLevelIndexOnList;

    private List<MenuLevelObject> cards = new List<MenuLevelObject>();
    private int temporaryUnlockLevelIndex = -1;

    void Start()
    {
        for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
        {
            MenuLevelObject card = Instantiate(cardTemplate, listParent);
            card.gameObject.SetActive(true);
            card.Initialize(i);
            card.UpdateLevelObject();
            card.UpdateLevelName();
            cards.Add(card);
        }
        cardTemplate.gameObject.SetActive(false);

        HardShowLevel(currentLevelIndexOnList);
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
        Translator.LanguageChanged += HandleLanguageChanged;
    }

    void OnDestroy()
    {
        Translator.LanguageChanged -= HandleLanguageChanged;
    }

    void HandleOnBoardShow(BoardManager.Board board)
    {
        if (board != BoardManager.Board.level)
            return;

        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].Refresh();
            cards[i].UpdateLevelObject();
        }
    }

    void HandleLanguageChanged(string language)
    {
        for (int i = 0; i < cards.Count; i++)
            cards[i].UpdateLevelName();
    }

    private int LevelIDOfIndex(int index)
    {
        return (int)LevelManager.Instance.GetLevelInfoWithIndex(index).levelID;
    }

    public bool IsDarkModeChosen(int index)
    {
        return cards[index].darkModeSwitch.state == DarkModeSwitch.State.dark;
    }

    /// <summary>
    /// Jumps to the card at index without animation.
    /// </summary>
    public void HardShowLevel(int index)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (i != index)
                cards[i].HideInstant();
        }
        currentLevelIndexOnList = index;
        cards[index].ShowInstant();
        cards[index].UpdateForSize(1f);
        UpdateCurrentBgGradient();
    }

    /// <summary>
    /// A swipe along the list: the current card hides and the card at index shows.
    /// </summary>
    public void ScrollToLevel(int index)
    {
        if (index < 0 || index >= cards.Count || index == currentLevelIndexOnList)
            return;

        cards[currentLevelIndexOnList].Hide();
        cards[currentLevelIndexOnList].UpdateForSize(0f);
        currentLevelIndexOnList = index;
        cards[index].Show();
        cards[index].UpdateForSize(1f);
        UpdateCurrentBgGradient();
    }

    public void UpdateCurrentBgGradient()
    {
        LevelColorInfo colors = LevelManager.Instance.levelsInfoList[currentLevelIndexOnList].levelColorInfo;
        if (IsDarkModeChosen(currentLevelIndexOnList))
        {
            bgGradientTop.color = colors.guiLevelListDarkColor;
            bgGradientBottom.color = colors.guiLevelListDarkColor;
        }
        else
        {
            bgGradientTop.color = colors.gradientBg0;
            bgGradientBottom.color = colors.gradientBg1;
        }
    }

    /// <summary>
    /// The level list again; a level played on a temporary unlock is locked again once left.
    /// </summary>
    public void BackToDefaultBoard()
    {
        if (!LevelManager.Instance.isLevelLoaded && GameDataManager.Instance.IsLevelUnlockedTemporary(GameManager.Instance.currentLevelID))
            cards[LevelManager.Instance.GetLevelIndexWithLevelID(GameManager.Instance.currentLevelID)].ClearTemporaryUnlockedLevel();
        BoardManager.Instance.SwitchBoard(BoardManager.Board.level);
    }

    /// <summary>
    /// The card's key button: the level opens for good for its price in keys, or the key shop
    /// opens when they are not enough.
    /// </summary>
    public void UnlockCurrentLevelForKeys()
    {
        int levelID = LevelIDOfIndex(currentLevelIndexOnList);
        int price = LevelKeysManager.Instance.GetLevelUnlockPrice(levelID);
        if (LevelKeysManager.Instance.Keys < price)
        {
            GameManager.Instance.ShowKeysShop();
            return;
        }

        LevelKeysManager.Instance.AddKeys(-price);
        UnlockPermanentLevelWithIndex(currentLevelIndexOnList);
        BELNERENInfocCalls.LevelUnlock(levelID, LevelManager.Instance.GetLevelInfoWithID(levelID).levelName, "normal", MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.LevelUnlockAction.unlock_by_keys_on_main_page, BELNERENInfocCalls.LevelUnlockScene.next_classical_mode);
    }

    public void UnlockPermanentLevelWithIndex(int index)
    {
        int levelID = LevelIDOfIndex(index);
        GameDataManager.Instance.ClearTemporaryUnlocked(levelID);
        GameDataManager.Instance.UnlockLevel(levelID);
        cards[index].UnlockLevel();
        cards[index].UpdateLevelObject();
    }

    public bool CanShowUnlockForVideoButton()
    {
        return ParametersFromConfig.SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO && PluginsBinding.Instance.IsAnyVideoAdAvaileable("MENU");
    }

    /// <summary>
    /// The card's video button: the level opens for one play, with an ad once it is loaded.
    /// </summary>
    public void ButtonUnlockForVideo()
    {
        SetToTemporaryUnlockLevelIndex(currentLevelIndexOnList);
        DailyBonusController.Instance.ShowInterstitialOnLevelLoadIsDone();
        TemporaryUnlockCurrentLevel();
    }

    public void SetToTemporaryUnlockLevelIndex(int index)
    {
        temporaryUnlockLevelIndex = index;
    }

    /// <summary>
    /// Opens the chosen level for a while and starts it.
    /// </summary>
    public void TemporaryUnlockCurrentLevel()
    {
        int index = temporaryUnlockLevelIndex >= 0 ? temporaryUnlockLevelIndex : currentLevelIndexOnList;
        temporaryUnlockLevelIndex = -1;
        cards[index].TemporaryUnlockLevel();
        BELNERENInfocCalls.LevelUnlock(LevelIDOfIndex(index), LevelManager.Instance.GetLevelInfoWithIndex(index).levelName, "normal", MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.LevelUnlockAction.unlock_temporary_click, BELNERENInfocCalls.LevelUnlockScene.next_classical_mode);
        LevelManager.Instance.StartLevelButtonPressed(LevelIDOfIndex(index));
    }

    /// <summary>
    /// Opens the level at index for a while for its price in diamonds, or the diamond shop when
    /// they are not enough.
    /// </summary>
    public void UnlockLevelIndexForDiamondsTemporary(int index)
    {
        int price = DiamondsManager.Instance.GetLevelUnlockPrice(LevelIDOfIndex(index));
        if (!DiamondsManager.Instance.HasMoney(price))
        {
            CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.diamonds);
            return;
        }

        DiamondsManager.Instance.SpendMoney(price);
        cards[index].TemporaryUnlockLevel();
    }

    public void ShowComboNotification()
    {
        comboNotification.Show();
        Invoke("HideNotifications", 2f);
    }

    public void ShowCrownsNotification()
    {
        crownsNotification.Show();
        Invoke("HideNotifications", 2f);
    }

    void HideNotifications()
    {
        comboNotification.Hide();
        crownsNotification.Hide();
    }
}
