/*
 * Drives one level card in the level-select menu. Initialize binds it to an entry of
 * LevelManager's levelsInfoList and picks the unlocked or locked panel from GameDataManager. Show
 * and Hide, or their instant variants, then play the animations of whichever panel is active, and
 * the visible flag makes repeat calls do nothing. The start button is ignored until half a second
 * after Show, and again from Hide on. UpdateForSize restyles name, lock and dimmers from one
 * scalar, and the Update methods refresh crowns, progress and combo for the mode chosen on the
 * dark-mode switch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MenuLevelObject : MonoBehaviour
{
    /// <summary>
    /// Position in LevelManager.levelsInfoList; compared with
    /// LevelSelectBoardController.currentLevelIndexOnList to decide whether this card gets the live
    /// render image.
    /// </summary>
    private int levelIndex;
    /// <summary>
    /// Numeric ID taken from the level info; used for every GameDataManager, key-price and
    /// start-level query here.
    /// </summary>
    private int levelID;
    private LevelInfoData levelInfoData;

    [SerializeField]
    private Text levelName;

    [SerializeField]
    private Text levelUnlockPriceInKeys;

    /// <summary>
    /// Anchored positions captured in Initialize; UpdateForSize offsets from these rest positions
    /// rather than from the current ones, so repeated calls don't accumulate.
    /// </summary>
    private Vector2 namePosition;
    private Vector2 lockPosition;

    /// <summary>
    /// True between Show/ShowInstant and Hide/HideInstant; it guards those methods so each runs
    /// only once per state change.
    /// </summary>
    private bool visible;

    [SerializeField]
    private GameObject levelRenderImage;
    [SerializeField]
    private GameObject levelStaticImage;

    [SerializeField]
    private GameObject lockedLevelOpen;
    [SerializeField]
    private Image dimmerOpen;
    [SerializeField]
    private Image lockClosed;
    [SerializeField]
    private Image gradientTop;
    [SerializeField]
    private Image gradientBottom;
    [SerializeField]
    public Image topShadow;
    [SerializeField]
    public Image bottomShadow;
    [SerializeField]
    private GameObject unlockedLevelOpen;


    [SerializeField]
    private Text textProgress;

    [SerializeField]
    private GameObject objectCombo;
    [SerializeField]
    private Text textCombo;

    [SerializeField]
    private GameObject temporaryUnlockObject;

    [SerializeField]
    public DarkModeSwitch darkModeSwitch;

    [SerializeField]
    private GameObject startButton;

    [SerializeField]
    private GameObject unlockedLevelTemporaryButton;

    [SerializeField]
    private GameObject unlockedLevelTemporaryButtonForDiamonds;

    [SerializeField]
    private GameObject unlockForKeys;
    [SerializeField]
    private GameObject unlockForIAP;
    /// <summary>
    /// Found lazily as the child named TxtPrice under unlockForIAP on the first show of a locked
    /// level that has an IAP.
    /// </summary>
    private Text priceOfUnlockIAP;


    [SerializeField]
    MenuCrownHolder[] crownHolders;

    /// <summary>
    /// Played only while the unlocked panel is active.
    /// </summary>
    [SerializeField]
    GuiRectAnim[] animsRectForOpenShow;
    [SerializeField]
    GuiTextAnim[] animsTextForOpenShow;
    [SerializeField]
    GuiImageAnim[] animsImageForOpenShow;

    /// <summary>
    /// Played only while the locked panel is active.
    /// </summary>
    [SerializeField]
    GuiRectAnim[] animsRectForCloseShow;
    [SerializeField]
    GuiTextAnim[] animsTextForCloseShow;

    /// <summary>
    /// RectTransform of the parent CanvasScaler, whose width is taken as the screen width.
    /// </summary>
    private RectTransform rectTransformScreen;

    /// <summary>
    /// Starts blocked; cleared by ShowCallback and set again by either hide method, so the start
    /// button only works on a fully shown card.
    /// </summary>
    private bool blockInput = true;

    /// <summary>
    /// Resizes the card to the screen width each time it is enabled and sets the dark-mode switch's
    /// show position half a screen to the left, e.g. a 1080-wide canvas gives x = -540 at y 460.
    /// </summary>
    private void OnEnable()
    {
        RectTransform me = GetComponent<RectTransform>();

        // OnEnable can run before Initialize has filled this, so the canvas rect is looked up here
        // when it is missing.
        if (rectTransformScreen == null)
        {
            CanvasScaler saler = GetComponentInParent<CanvasScaler>();
            rectTransformScreen = saler.GetComponent<RectTransform>();
        }


        me.sizeDelta = new Vector2(rectTransformScreen.sizeDelta.x, me.sizeDelta.y);
        darkModeSwitch.GetComponent<GuiRectAnim>().SetShowPosition(new Vector2(-rectTransformScreen.sizeDelta.x / 2, 460f));
    }

    /// <summary>
    /// Must run before the other methods, which read levelInfoData and levelID; index must be valid
    /// for levelsInfoList.
    /// </summary>
    public void Initialize(int index)
    {
        CanvasScaler saler = GetComponentInParent<CanvasScaler>();
        rectTransformScreen = saler.GetComponent<RectTransform>();


        RectTransform me = GetComponent<RectTransform>();
        me.sizeDelta = new Vector2(rectTransformScreen.sizeDelta.x, me.sizeDelta.y);

        levelIndex = index;

        levelInfoData = LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef;
        levelID = (int)levelInfoData.levelInfo.levelID;

        levelName.text = levelInfoData.name;
        namePosition = levelName.rectTransform.anchoredPosition;

        lockPosition = lockClosed.rectTransform.anchoredPosition;

        // Gradients whose colour is almost fully transparent (alpha at most 0.01) are switched off
        // rather than drawn.
        gradientTop.GetComponent<GuiImageAnim>().SetColor(levelInfoData.levelColorInfo.gradientLevelList0);
        if (levelInfoData.levelColorInfo.gradientLevelList0.a <= 0.01f)
            gradientTop.gameObject.SetActive(false);

        gradientBottom.GetComponent<GuiImageAnim>().SetColor(levelInfoData.levelColorInfo.gradientLevelList1);
        if (levelInfoData.levelColorInfo.gradientLevelList1.a <= 0.01f)
            gradientBottom.gameObject.SetActive(false);

        // Exactly one of the two panels ends up active; Show, Hide and their instant variants
        // check activeSelf to choose which animations to run.
        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            unlockedLevelOpen.SetActive(true);
            lockedLevelOpen.SetActive(false);
        }
        else
        {
            unlockedLevelOpen.SetActive(false);
            lockedLevelOpen.SetActive(true);
        }

        levelStaticImage.GetComponent<Image>().sprite = levelInfoData.spritePreview;

        darkModeSwitch.Initialize(this);


        dimmerOpen.color = new Color(0, 0, 0, 0.5f);

        // Key price is shown as x followed by the number, e.g. x3.
        levelUnlockPriceInKeys.text = "x" + LevelKeysManager.Instance.GetLevelUnlockPrice(levelID);

        // All unlock buttons start hidden; Show turns on the right ones for locked levels.
        unlockedLevelTemporaryButtonForDiamonds.SetActive(false);
        unlockedLevelTemporaryButton.SetActive(false);
        unlockForIAP.SetActive(false);

        // Levels sold through an in-app purchase hide the whole key-unlock group, not just the
        // unlockForKeys object.
        if (LevelManager.Instance.GetLevelInfoWithID(levelID).IAP.Length > 0)
            unlockForKeys.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-reads the unlock state. Because Show returns early while visible, the flag is cleared
    /// first so the show animations of the newly active panel play.
    /// </summary>
    public void Refresh()
    {
        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            unlockedLevelOpen.SetActive(true);
            lockedLevelOpen.SetActive(false);
        }
        else
        {
            unlockedLevelOpen.SetActive(false);
            lockedLevelOpen.SetActive(true);
        }
        if (visible)
        {
            visible = false;
            Show();
        }
    }

    /// <summary>
    /// At value 0 the name sits lowered at 0.7 alpha and both dimmers are at full strength; at
    /// value 1 the name is at its rest position and fully opaque, and the dimmers are clear.
    /// </summary>
    public void UpdateForSize(float value)
    {
        if (unlockedLevelOpen)
        {
            Color col = dimmerOpen.color;
            col.a = 0.5f - (value * 0.5f);
            dimmerOpen.color = col;
        }

        // Lock position in the coordinate space of the card's grandparent; its y decides both the
        // lock fade and how far the name drops.
        Vector3 pos = this.gameObject.transform.parent.parent.InverseTransformPoint(lockClosed.transform.position);

        if (lockedLevelOpen)
        {
            // Above 700 the lock fades by up to 0.6 over the next 100 units, e.g. y = 750 gives f
            // = 0.5 and alpha 0.7, and y of 800 or more gives alpha 0.4.
            if (pos.y > 700)
            {
                float f = Mathf.Clamp01((pos.y - 700) / 100);
                Color col = lockClosed.color;
                col.a = 1 - 0.6f * f;
                lockClosed.color = col;
            }
            else
            {
                // The lock takes the name's colour with alpha 0.7 + 0.3 × value.
                Color col = levelName.color;
                col.a = 0.7f + (value * 0.3f);
                lockClosed.color = col;

                RectTransform me = GetComponent<RectTransform>();
                Vector2 lockPos = lockPosition;
                // The lock slides from its rest x toward half the card width, e.g. rest x 0, width
                // 1080 and value 0.5 give x 270.
                lockPos.x = lockPosition.x + ((me.sizeDelta.x / 2f) - lockPosition.x) * value;
                lockClosed.rectTransform.anchoredPosition = lockPos;

                // Locked-panel dimmer alpha goes from 0.65 at value 0 down to 0 at value 1.
                Color colDimmer = lockedLevelOpen.GetComponent<Image>().color;
                colDimmer.a = 0.65f - value * 0.65f;
                lockedLevelOpen.GetComponent<Image>().color = colDimmer;
            }
        }

        Color nameColor = levelName.color;
        nameColor.a = 0.7f + (value * 0.3f);
        levelName.color = nameColor;

        // The name drops by (1 - value) × 143 when the lock is above the grandparent's origin,
        // otherwise by (1 - value) × 98; e.g. value 0.5 above the origin lowers it by 71.5.
        if (pos.y > 0)
        {
            Vector2 namePos = namePosition;
            namePos.y = namePos.y - (1 - value) * 143f;
            levelName.rectTransform.anchoredPosition = namePos;
        }
        else
        {
            Vector2 namePos = namePosition;
            namePos.y = namePos.y - (1 - value) * 98f;
            levelName.rectTransform.anchoredPosition = namePos;
        }
    }

    /// <summary>
    /// Swaps the static preview for the render image and shows the board's shared preview ball and
    /// shadow; the ball's play sprite appears only for unlocked levels.
    /// </summary>
    public void ShowRenderImage()
    {
        levelStaticImage.SetActive(false);
        levelRenderImage.SetActive(true);

        LevelSelectBoardController.Instance.previewBallAnim.Show();
        LevelSelectBoardController.Instance.previewShadowAnim.Show();
        if (GameDataManager.Instance.IsLevelUnlocked(this.levelID))
        {
            LevelSelectBoardController.Instance.previewBallAnim.GetComponent<PlayerPreviewObject>().PlaySprite.gameObject.SetActive(true);
        }
        else
        {
            LevelSelectBoardController.Instance.previewBallAnim.GetComponent<PlayerPreviewObject>().PlaySprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Animated show: the panel animations start now, while input is unblocked through ShowCallback
    /// after 0.5 seconds.
    /// </summary>
    public void Show()
    {
        if (visible)
            return;
        visible = true;

        // Only the card at the board's current index whose level has a 3D preview object switches
        // to the live render image.
        if (LevelSelectBoardController.Instance.currentLevelIndexOnList == levelIndex)
        {
            if (LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.preview3dObject != null)
            {
                ShowRenderImage();
            }
        }


        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].Show();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].Show();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].Show();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            // Levels with an IAP hide both the key and IAP panels here but still fill the IAP
            // price text from the first product ID.
            if( levelInfoData.levelInfo.IAP.Length == 0 )
            {
                unlockForKeys.SetActive(true);
                unlockForIAP.SetActive(false);
            }
            else
            {
                unlockForKeys.SetActive(false);
                unlockForIAP.SetActive(false);

                if( priceOfUnlockIAP == null )
                    priceOfUnlockIAP = unlockForIAP.transform.Find("TxtPrice").GetComponent<Text>();

                priceOfUnlockIAP.text = PluginsBinding.Instance.GetInAppFormattedPrice( levelInfoData.levelInfo.IAP[0] );
            }


            // The chineseAndroid build always offers the diamonds button; other builds offer the
            // video button only when the board allows it and the level has no IAP; otherwise
            // neither button shows.
            if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
            {
                unlockedLevelTemporaryButtonForDiamonds.SetActive(true);
                unlockedLevelTemporaryButton.SetActive(false);
            }
            else if (LevelSelectBoardController.Instance.CanShowUnlockForVideoButton())
            {
                unlockedLevelTemporaryButtonForDiamonds.SetActive(false);

                if (levelInfoData.levelInfo.IAP.Length == 0)
                {
                    unlockedLevelTemporaryButton.SetActive(true);
                }
                else
                {
                    unlockedLevelTemporaryButton.SetActive(false);
                }
            }
            else
            {
                unlockedLevelTemporaryButtonForDiamonds.SetActive(false);
                unlockedLevelTemporaryButton.SetActive(false);
            }


            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].Show();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].Show();
            }
        }

        // Cancelling both pending callbacks stops an earlier Hide from swapping back to the static
        // image, and restarts the 0.5 second input delay.
        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        Invoke("ShowCallback", 0.5f);
    }

    private void ShowCallback()
    {
        blockInput = false;
    }

    /// <summary>
    /// Same branches as Show, but every animation jumps to its end state and input is unblocked at
    /// once.
    /// </summary>
    public void ShowInstant()
    {
        if (visible)
            return;
        visible = true;

        if (LevelSelectBoardController.Instance.currentLevelIndexOnList == levelIndex)
        {
            if (LevelManager.Instance.levelsInfoList[levelIndex].LevelInfoDataRef.preview3dObject != null)
            {
                ShowRenderImage();
            }
        }


        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].ShowImmediately();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].ShowImmediately();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                // Image animations use ShowWithoutAnim rather than ShowImmediately.
                animsImageForOpenShow[i].ShowWithoutAnim();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            if( levelInfoData.levelInfo.IAP.Length == 0 )
            {
                unlockForKeys.SetActive(true);
                unlockForIAP.SetActive(false);
            }
            else
            {
                unlockForKeys.SetActive(false);
                unlockForIAP.SetActive(false);

                if( priceOfUnlockIAP == null )
                    priceOfUnlockIAP = unlockForIAP.transform.Find("TxtPrice").GetComponent<Text>();

                priceOfUnlockIAP.text = PluginsBinding.Instance.GetInAppFormattedPrice( levelInfoData.levelInfo.IAP[0] );
            }


            if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
            {
                unlockedLevelTemporaryButtonForDiamonds.SetActive(true);
                unlockedLevelTemporaryButton.SetActive(false);
            }
            else if (LevelSelectBoardController.Instance.CanShowUnlockForVideoButton())
            {
                unlockedLevelTemporaryButtonForDiamonds.SetActive(false);

                if (levelInfoData.levelInfo.IAP.Length == 0)
                {
                    unlockedLevelTemporaryButton.SetActive(true);
                }
                else
                {
                    unlockedLevelTemporaryButton.SetActive(false);
                }
            }
            else
            {
                unlockedLevelTemporaryButtonForDiamonds.SetActive(false);
                unlockedLevelTemporaryButton.SetActive(false);
            }


            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].ShowImmediately();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].ShowImmediately();
            }
        }

        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        ShowCallback();
    }

    /// <summary>
    /// Animated hide: input is blocked at once, while the swap back to the static preview waits 0.5
    /// seconds in HideCallback, so the render image stays up while the hide animations run.
    /// </summary>
    public void Hide()
    {
        if (!visible)
            return;
        visible = false;

        blockInput = true;

        // The preview ball and shadow belong to LevelSelectBoardController, so any card's hide
        // hides them.
        LevelSelectBoardController.Instance.previewBallAnim.Hide();
        LevelSelectBoardController.Instance.previewShadowAnim.Hide();

        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].Hide();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].Hide();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].Hide();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].Hide();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].Hide();
            }
        }

        // Cancelling ShowCallback stops a pending unblock from re-enabling input on a hidden card.
        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        Invoke("HideCallback", 0.5f);
    }

    private void HideCallback()
    {
        levelStaticImage.SetActive(true);
        levelRenderImage.SetActive(false);
    }

    /// <summary>
    /// Restores the static preview without touching visibility, animations or pending callbacks.
    /// </summary>
    public void ForceHideRenderTexture()
    {
        levelStaticImage.SetActive(true);
        levelRenderImage.SetActive(false);
    }

    /// <summary>
    /// Same panels as Hide, but the static image is restored first and every animation snaps to
    /// hidden.
    /// </summary>
    public void HideInstant()
    {
        if (!visible)
            return;
        visible = false;

        blockInput = true;

        levelStaticImage.SetActive(true);
        levelRenderImage.SetActive(false);

        LevelSelectBoardController.Instance.previewBallAnim.Hide();
        LevelSelectBoardController.Instance.previewShadowAnim.Hide();

        if (unlockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForOpenShow.Length; i++)
            {
                animsRectForOpenShow[i].HideImmediately();
            }

            for (int i = 0; i < animsTextForOpenShow.Length; i++)
            {
                animsTextForOpenShow[i].HideImmediately();
            }

            for (int i = 0; i < animsImageForOpenShow.Length; i++)
            {
                animsImageForOpenShow[i].HideImmediately();
            }
        }

        if (lockedLevelOpen.activeSelf)
        {
            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].HideImmediately();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].HideImmediately();
            }
        }

        CancelInvoke("HideCallback");
        CancelInvoke("ShowCallback");
        HideCallback();
    }

    /// <summary>
    /// Both updates read darkModeSwitch.state, so they need calling again after the mode changes.
    /// </summary>
    public void UpdateLevelObject()
    {
        UpdateCrowns();
        UpdateTxts();
    }

    /// <summary>
    /// Crowns show only once the level is at 100 percent in the selected mode; then the first
    /// crownCount holders light, e.g. three holders, two crowns and 100 percent give on, on, off,
    /// while 80 percent turns all three off.
    /// </summary>
    public void UpdateCrowns()
    {
        bool isDark = darkModeSwitch.state == DarkModeSwitch.State.dark ? true : false;

        //crowns and progress
        int crownCount = GameDataManager.Instance.GetLevelCrowns(levelID, isDark);

        bool lockCrowns = false;
        if (GameDataManager.Instance.GetLevelProgress(levelID, isDark) >= 100)
        {
        }
        else
        {
            lockCrowns = true;
        }

        for (int i = 0; i < crownHolders.Length; i++)
        {
            if (lockCrowns)
            {
                crownHolders[i].SetEnabled(false);
            }
            else
            {
                if (i < crownCount)
                {
                    crownHolders[i].SetEnabled(true);
                }
                else
                {
                    crownHolders[i].SetEnabled(false);
                }
            }
        }
    }

    /// <summary>
    /// Writes progress as a percentage and shows the combo row only when the best combo in the
    /// selected mode is above zero.
    /// </summary>
    public void UpdateTxts()
    {
        int progress = GameDataManager.Instance.GetLevelProgress(levelID, darkModeSwitch.state == DarkModeSwitch.State.dark);
        textProgress.text = progress + "%";

        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            // A temporary unlock shows its marker; otherwise the dark-mode switch unlocks when
            // selected-mode progress is exactly 100 and the normal mode has at least three crowns.
            if (GameDataManager.Instance.IsLevelUnlockedTemporary(levelID))
            {
                temporaryUnlockObject.SetActive(true);
            }
            else if( progress == 100 && GameDataManager.Instance.GetLevelCrowns( levelID, false ) >= 3 )
            {
                darkModeSwitch.Unlock();
            }
        }

        int combo = GameDataManager.Instance.GetLevelMaxCombo(levelID, darkModeSwitch.state == DarkModeSwitch.State.dark);
        if (combo > 0)
        {
            objectCombo.SetActive(true);

            if (GameDataManager.Instance.IsLevelPerfectCombo(levelID, darkModeSwitch.state == DarkModeSwitch.State.dark))
            {
                // Perfect combos use the perfectCombo key and the highlight colour; the count is
                // appended, e.g. a combo of 12 appends " x 12".
                textCombo.GetComponent<TextTranslator>().SetKey("perfectCombo", " x " + combo);
                textCombo.color = GameColorManager.Instance.highlightTextGUIColor;
            }
            else
            {
                textCombo.GetComponent<TextTranslator>().SetKey("Combo", " x " + combo);
            }
        }
        else
        {
            objectCombo.SetActive(false);
        }
    }

    /// <summary>
    /// Replaces the name set in Initialize with the translated one from levelInfo.
    /// </summary>
    public void UpdateLevelName()
    {
        levelName.text = levelInfoData.levelInfo.levelNameTranslated;
    }

    /// <summary>
    /// Records the temporary unlock in GameDataManager, then swaps to the unlocked panel and plays
    /// its show animations without changing the visible flag.
    /// </summary>
    public void TemporaryUnlockLevel()
    {
        temporaryUnlockObject.SetActive(true);
        GameDataManager.Instance.TemporaryUnlockLevel(this.levelID);

        unlockedLevelOpen.SetActive(true);
        lockedLevelOpen.SetActive(false);

        for (int i = 0; i < animsRectForOpenShow.Length; i++)
        {
            animsRectForOpenShow[i].Show();
        }

        for (int i = 0; i < animsTextForOpenShow.Length; i++)
        {
            animsTextForOpenShow[i].Show();
        }

        for (int i = 0; i < animsImageForOpenShow.Length; i++)
        {
            animsImageForOpenShow[i].Show();
        }
    }

    /// <summary>
    /// Clears the temporary unlock recorded for GameManager's current level ID and restores the
    /// video button for non-IAP levels; if the level is still locked, it swaps back to the locked
    /// panel and replays that panel's animations.
    /// </summary>
    public void ClearTemporaryUnlockedLevel()
    {
        temporaryUnlockObject.SetActive(false);
        GameDataManager.Instance.ClearTemporaryUnlocked(GameManager.Instance.currentLevelID);

        if (levelInfoData.levelInfo.IAP.Length == 0)
        {
            unlockedLevelTemporaryButton.SetActive(true);
        }
        else
        {
            unlockedLevelTemporaryButton.SetActive(false);
        }


        if (GameDataManager.Instance.IsLevelUnlocked(levelID))
        {
            unlockedLevelOpen.SetActive(true);
            lockedLevelOpen.SetActive(false);
        }
        else
        {
            unlockedLevelOpen.SetActive(false);
            lockedLevelOpen.SetActive(true);

            for (int i = 0; i < animsRectForCloseShow.Length; i++)
            {
                animsRectForCloseShow[i].Show();
            }

            for (int i = 0; i < animsTextForCloseShow.Length; i++)
            {
                animsTextForCloseShow[i].Show();
            }
        }
    }

    public bool ComboObjectActive()
    {
        return objectCombo.activeSelf;
    }

    // START BUTTON
    public void OnButtonStartPressed()
    {
        // Ignored while input is blocked or the card is hidden; otherwise LevelManager starts this
        // card's level.
        if (blockInput)
            return;

        if (visible)
        {
            LevelManager.Instance.StartLevelButtonPressed(this.levelID);
        }
        else
            return;
    }



    /// <summary>
    /// Both notifications are handed to LevelSelectBoardController.
    /// </summary>
    public void ShowComboNotification()
    {
        LevelSelectBoardController.Instance.ShowComboNotification();
    }

    public void ShowCrownsNotification()
    {
        LevelSelectBoardController.Instance.ShowCrownsNotification();
    }

    /// <summary>
    /// Visual side of a permanent unlock: drops the temporary marker, shows the unlocked panel and
    /// plays its animations; nothing is written to GameDataManager here.
    /// </summary>
    public void UnlockLevel()
    {
        temporaryUnlockObject.SetActive(false);

        unlockedLevelOpen.SetActive(true);
        lockedLevelOpen.SetActive(false);

        for (int i = 0; i < animsRectForOpenShow.Length; i++)
        {
            animsRectForOpenShow[i].Show();
        }

        for (int i = 0; i < animsTextForOpenShow.Length; i++)
        {
            animsTextForOpenShow[i].Show();
        }

        for (int i = 0; i < animsImageForOpenShow.Length; i++)
        {
            animsImageForOpenShow[i].Show();
        }
    }

    
}
