/*
 * Keeps the player's revive count ("hearts"), stores it through GameDataManager and shows it on
 * every Text in revivalsTxt, and hands out a daily bonus of free revives plus one key once per
 * server UTC date. Start loads the count, then waits for the config values and the server time.
 * Resuming the app on the level board can open the daily-bonus board. Its OK button stamps the
 * date, strips yesterday's unspent free revives, grants new ones and saves. Video ads and
 * purchased packs add hearts later, through the callbacks at the end of the class.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReviveManager : MonoBehaviour
{
    public bool debugDailyBonusInEditor;

    public Text[] revivalsTxt;

    /// <summary>
    /// Cached on first use by a scene search. The getter returns null when no ReviveManager exists
    /// in the scene.
    /// </summary>
    private static ReviveManager instance = null;
    public static ReviveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ReviveManager)) as ReviveManager;

                if (instance == null)
                {
                    return null;
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// -1 marks "not read yet". The Hearts getter replaces it with the stored value on first
    /// access.
    /// </summary>
    private ObscuredInt hearts = -1;
    public int Hearts
    {
        get
        {
            if (this.hearts == -1)
                this.hearts = GameDataManager.GetInt(GameDataManager.PrefsType.revivals);
            return this.hearts;
        }
        // Each write is persisted at once and pushed to every label. "N0" adds group separators,
        // so 1234 shows as "1,234" under an English culture.
        set
        {
            this.hearts = value;
            GameDataManager.SetInt(GameDataManager.PrefsType.revivals, this.hearts);
            string amount = this.hearts.ToString("N0");
            for (int i = 0; i < this.revivalsTxt.Length; i++) {
                this.revivalsTxt[i].text = amount;
            }
        }
    }
    #region ------ Only for ads ------
    private ObscuredInt heartsAmountForVideoWatch;
    /// <summary>
    /// Counts the revive video ads watched today. ChangeDate resets it to 0, and UsedAllAdsToday
    /// compares it with the daily limit.
    /// </summary>
    public int usedVideoAdsCounter
    {
        get
        {
            return GameDataManager.PlayerPrefsGetInt("usedHeartsVideoAdsCounter", 0, false, true);
        }
        set
        {
            GameDataManager.PlayerPrefsSetInt("usedHeartsVideoAdsCounter", value, false);
        }
    }
    private ObscuredInt videoAdsAvailableDuringOneDay;
    #endregion
    public Text[] dailyBonusRevivalsTxt;
    public Transform dailyBonusKeyIconTrans;

    #region daily bonus show
    public GameObject dailyBonusFull;
    public GameObject dailyBonusHeartsReminder;
    public GameObject[] buySkinObjects;
    public GameObject[] buyNoAdsObjects;
    private bool canShowReminder = true;
    private enum OkButtonAction
    {
        addFreeReviveAndChangeDate,
        closeOnly
    }
    private OkButtonAction currentOkButtonAction;
    #endregion

    #region Add free revives
    /// <summary>
    /// The part of Hearts that came from today's bonus, kept so it can be taken back when the date
    /// changes. Example: with DAILY_FREE_HEARTS 3, hearts go from 10 to 13 with 3 free. One use
    /// leaves 12 hearts with 2 free. The next day's ChangeDate then leaves 10 hearts with 0 free.
    /// </summary>
    public int FreeRevivals
    {
        get
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] FreeRevivals ::: get ::: " + GameDataManager.PlayerPrefsGetInt("freeRevivals", 0, false, true));
            return GameDataManager.PlayerPrefsGetInt("freeRevivals", 0, false, true);
        }

        set
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] FreeRevivals ::: set ::: " + value);
            GameDataManager.PlayerPrefsSetInt("freeRevivals", value, false);
        }
    }

    /// <summary>
    /// ChangeDate sets this to 1. CheckIfNeedToShowFreeHeartsReminder requires it to be above 0.
    /// </summary>
    public int ShowReminderAfterLaunchCount
    {
        get
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ShowReminderAfterLaunchCount ::: get ::: " + GameDataManager.PlayerPrefsGetInt("showRevivalsReminder", 0, false, true));
            return GameDataManager.PlayerPrefsGetInt("showRevivalsReminder", 0, false, true);
        }

        set
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ShowReminderAfterLaunchCount ::: set ::: " + value);
            GameDataManager.PlayerPrefsSetInt("showRevivalsReminder", value, false);
        }
    }
    #endregion

    public GameObject videoAdButton;
    public Text revivalsForVideoTxt;

    /// <summary>
    /// Indexed by packID in AddRevivesPack, in the same 0–2 order as the products in
    /// ButtonBuyIAPPack. Any other index throws IndexOutOfRangeException.
    /// </summary>
    private int[] packRevivesAmount = new int[] {10, 25, 72 }; // Pack revives amount

    /// <summary>
    /// Re-reads the stored count after a cloud load or a logout has replaced the prefs, skipping
    /// the cached value. Going through the setter also refreshes the labels.
    /// </summary>
    private void AllPlayerPrefsChanged()
    {
        Hearts = GameDataManager.GetInt(GameDataManager.PrefsType.revivals);
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ---- PlayerPrefsChanged ::: Revivals = " + Hearts);
    }

    private void Awake()
    {
        // Paired with the removals in OnDestroy, so these handlers are detached once the object is
        // destroyed.
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
    }

    void OnDestroy()
    {
        PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
    }

    /// <summary>
    /// Runs on resume as well as on pause. Only a resume (pause false) can open the daily bonus.
    /// </summary>
    void OnApplicationPause(bool pause)
    {       
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("------ OAP " + pause);

        // In the editor with the debug flag set, clearing the stored date makes DateWasChanged
        // true on every resume, so the bonus can be tested repeatedly.
        if (debugDailyBonusInEditor && Application.isEditor)
        {            
            if (!pause)
            {
                Debug.LogError("Editor ::: reset lastReviveDailyBonusDateString");
                GameDataManager.SetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, string.Empty);
            }
        }

        // canShowReminder turns false once the bonus, the special offer or a positive check has
        // happened, which stops the bonus from reopening later in the same run.
        if (!pause && canShowReminder)
        {
            if(BoardManager.Instance.currentBoard == BoardManager.Board.level)
            {
                if (CheckIfNeedToShowDailyBonus())
                    ShowDailyBonusRevive();
            }
        }
    }

    bool allowAddKey_104 = true;

    void Start()
    {
        this.videoAdButton.SetActive(false);
        this.dailyBonusHeartsReminder.SetActive(false);
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("------ Start");
        // Assigning the value to itself runs the setter, which writes the loaded count to the
        // labels.
        this.Hearts = this.Hearts;
        
        // Config values may not be ready yet. In that case UpdatePMParameters runs from the ready
        // event instead of now.
        if (PluginManager.IsPluginManagerReady)
        {
            UpdatePMParameters();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;            
        }

        if (GameTimer.Instance.timeRecievedFromServer)
            OnServerDateRecieved();
        else
            GameTimer.Instance.OnTimeFromServerRecieved += OnServerDateRecieved;
    }

    /// <summary>
    /// The default DateTime parameter lets Start call this with no argument while it still matches
    /// the timer's event.
    /// </summary>
    void OnServerDateRecieved(System.DateTime dt = new System.DateTime())
    {
        // Removes unspent free revives from an earlier day but leaves the stored date alone. A
        // later ChangeDate then finds FreeRevivals at 0 and subtracts nothing twice.
        if (DateWasChanged())
        {
            this.Hearts -= this.FreeRevivals;
            this.FreeRevivals = 0;
        }
    }

    /// <summary>
    /// Copies the config values into the obscured fields and the labels. Until this runs,
    /// heartsAmountForVideoWatch and videoAdsAvailableDuringOneDay hold their default of 0.
    /// </summary>
    void UpdatePMParameters()
    {
        heartsAmountForVideoWatch = ParametersFromConfig.HEARTS_AMOUNT_FOR_VIDEO_WATCH;
        videoAdsAvailableDuringOneDay = ParametersFromConfig.VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY;
        for (int i = 0; i < this.dailyBonusRevivalsTxt.Length; i++) {
            this.dailyBonusRevivalsTxt[i].text = ParametersFromConfig.DAILY_FREE_HEARTS.ToString();
        }
        this.revivalsForVideoTxt.text = "+" + heartsAmountForVideoWatch;
        ArrangeDailyBonusPopupAndCurrencyShop();
    }

    /// <summary>
    /// The total always drops by one. The free count drops only while it is positive, so free
    /// revives are counted as used first.
    /// </summary>
    public void UseRevive()
    {
        Hearts--;

        if (FreeRevivals > 0)
            FreeRevivals--;
    }

    /// <summary>
    /// True when the stored claim date string differs from today's server UTC date string. This
    /// covers a date that was never stored or was cleared. Both sides use DateTime.ToString, so
    /// they only match when formatted the same way.
    /// </summary>
    public bool DateWasChanged()
    {
        if (PluginsBinding.Instance.galmelorDebug)
        {
            if (GameTimer.Instance.timeRecievedFromServer)
                Debug.Log("---- DateWasChanged ::: timeRecievedFromServer = " + GameTimer.Instance.timeRecievedFromServer + ", prefs: lastReviveDailyBonusDateString = " + GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString) + ", GetServerLocalTime().Date: " + GameTimer.Instance.GetServerDateTimeUTC().Date.ToString());
            else
                Debug.Log("---- DateWasChanged ::: timeRecievedFromServer = " + GameTimer.Instance.timeRecievedFromServer + ", prefs: lastReviveDailyBonusDateString = " + GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString));
        }

        return GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString) != GameTimer.Instance.GetServerDateTimeUTC().Date.ToString();
    }

    /// <summary>
    /// Checks the gates in order: first real session, the chineseAndroid build platform, then the
    /// first launch day. A missing FirstLaunchDay defaults to today, which also suppresses the
    /// bonus. Only after that is the claim date compared.
    /// </summary>
    public bool CheckIfNeedToShowDailyBonus()
    {
        if (GameManager.Instance.realSessionNumber <= 1)
            return false;

        if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
            return false;

        if (GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays()) == GameTimer.Instance.GetNowDays())
            return false;

        bool result = DateWasChanged();

        // A positive result also blocks the free-hearts reminder and any later bonus in this run.
        if (result)
        {
            canShowReminder = false;
        }
        

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- CheckIfNeedToShowDailyBonus ::: return " + result + ", realSessionNumber = " + GameManager.Instance.realSessionNumber);
        return result;
    }

    /// <summary>
    /// True only after today's bonus was claimed (the date is unchanged), while some free revives
    /// are left and the launch counter is positive.
    /// </summary>
    public bool CheckIfNeedToShowFreeHeartsReminder()
    {
        if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
            return false;

        if (GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays()) == GameTimer.Instance.GetNowDays())
            return false;

        bool result = canShowReminder && FreeRevivals > 0 && !DateWasChanged() && ShowReminderAfterLaunchCount > 0;

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- CheckIfNeedToShowFreeHeartsReminder ::: return " + result 
            + ", canShowReminder = " + canShowReminder 
            + ", FreeRevivals = " + FreeRevivals 
            + ", DateWasChanged() = " + DateWasChanged()
            + ", ShowReminderAfterLaunchCount = " + ShowReminderAfterLaunchCount);
        return result;
    }

    /// <summary>
    /// Starts a new bonus day. It takes back the free revives left over, and it resets the daily ad
    /// and ticket counters here and in the other managers. The date stamp is written last.
    /// </summary>
    void ChangeDate()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ChangeDate ::: Revivals = " + Hearts + ", FreeRevivals = " + FreeRevivals + ", GetServerLocalTime().Date: " + GameTimer.Instance.GetServerDateTimeUTC().Date.ToString() + " saved to prefs!");

        if (FreeRevivals > 0)
        {
            Hearts -= FreeRevivals;
            FreeRevivals = 0;
        }

        this.usedVideoAdsCounter = 0;
        LevelKeysManager.Instance.usedVideoAdsCounter = 0;
        DiamondsManager.Instance.usedVideoAdsCounter = 0;
        LuckyBoxManager.Instance.luckyBoxVideoCounter = 0;
        LuckyBoxManager.Instance.luckyBoxForDiamondsCounter = 0;
        Shop.Instance.shopSilverTicketCounter = 0;
        Shop.Instance.shopGoldTicketCounter = 0;
        ShowReminderAfterLaunchCount = 1;

        GameDataManager.SetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, GameTimer.Instance.GetServerDateTimeUTC().Date.ToString());      
    }

    /// <summary>
    /// Selects the granting OK action before switching to the daily-bonus board.
    /// </summary>
    public void ShowDailyBonusRevive()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ShowDailyBonusRevive");

        this.canShowReminder = false;
        currentOkButtonAction = OkButtonAction.addFreeReviveAndChangeDate;
        for (int i = 0; i < this.dailyBonusRevivalsTxt.Length; i++) {
            this.dailyBonusRevivalsTxt[i].text = ParametersFromConfig.DAILY_FREE_HEARTS.ToString();
        }
        ArrangeDailyBonusPopupAndCurrencyShop();
        BoardManager.Instance.SwitchBoard(BoardManager.Board.dailyBonus);
        DailyBonusController.Instance.dailyBonusShowType = BELNERENInfocCalls.GameActivityAction.showEventPageWhenLaunchTheGame;
    }

    public void ShowFreeHeartsReminder()
    {
    }

    /// <summary>
    /// ChangeDate must run before AddFreeRevive. Otherwise the assignment to FreeRevivals would
    /// overwrite yesterday's leftover before it was subtracted, and those revives would stay in
    /// Hearts for good. The Save calls persist the grant.
    /// </summary>
    public void ReviveDailyBonusButtonOk()
    {
        switch (currentOkButtonAction)
        {
            case OkButtonAction.addFreeReviveAndChangeDate:
                ChangeDate();
                AddFreeRevive();
                AddFreeKeys();
                GameDataManager.Instance.Save();
                break;
            case OkButtonAction.closeOnly:
                // Grants one key when the closeOnly popup is closed on the first launch after an
                // update to version "1.0.4". The flag limits this to once per instance.
                if (allowAddKey_104 && Application.version == "1.0.4" && GameDataManager.GetApplicationLaunchType == GameDataManager.ApplicationLaunchType.firstLaunchAfterUpdate)
                {
                    allowAddKey_104 = false;
                    AddFreeKeys();
                    GameDataManager.Instance.Save();
                }
                break;
        }
        // Closes the board in both cases.
        GameManager.Instance.BackButton(false);
    }

    /// <summary>
    /// The particle count is clamped to 5–20, so a bonus of 3 shows 5 hearts and 30 shows 20. The
    /// animation plays only when no level is loaded. FreeRevivals is assigned, not added to, and
    /// ChangeDate has already zeroed it.
    /// </summary>
    private void AddFreeRevive()
    {
        if (!LevelManager.Instance.isLevelLoaded)
            ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.heart, dailyBonusRevivalsTxt[0].transform.position, Mathf.Clamp(ParametersFromConfig.DAILY_FREE_HEARTS, 5, 20));

        FreeRevivals = ParametersFromConfig.DAILY_FREE_HEARTS;
        Hearts += FreeRevivals;        
    }

    /// <summary>
    /// Adds one key. The key animation plays only when no level is loaded.
    /// </summary>
    private void AddFreeKeys()
    {
        LevelKeysManager.Instance.AddKeys(1);

        if (!LevelManager.Instance.isLevelLoaded)
            ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.key, dailyBonusKeyIconTrans.position, 1);
    }

    public enum SpecialOffer
    {
        soccerBall,
        dotDotDotBall_DonCorleoneHat,
        coconutBall_Sungalasses
    }

    /// <summary>
    /// Unlocks the offer through Shop. Only soccerBall also adds keys, 10 of them.
    /// </summary>
    public void AddSpecialOffer(SpecialOffer offerType)
    {
        Shop.Instance.UnlockSpecialOffer(offerType);

        switch (offerType)
        {
            case SpecialOffer.soccerBall: LevelKeysManager.Instance.AddKeys(10); break;
            case SpecialOffer.dotDotDotBall_DonCorleoneHat: break;
            case SpecialOffer.coconutBall_Sungalasses: break;
        } 
    }

    /// <summary>
    /// With giveReward false, only the panel is activated. Skin offers are hidden when the config
    /// disables them; otherwise they are hidden once Shop reports the coconutBall_Sungalasses items
    /// unlocked. The no-ads buttons are hidden when no-ads is enabled.
    /// </summary>
    public void ArrangeDailyBonusPopupAndCurrencyShop(bool giveReward = true)
    {
        dailyBonusFull.SetActive(true);

        if (giveReward)
        {
            bool allowSpecialOffer = false;
            if (ParametersFromConfig.DISABLE_SPECIAL_OFFER)
            {
                for (int i = 0; i < this.buySkinObjects.Length; i++)
                {
                    this.buySkinObjects[i].SetActive(allowSpecialOffer);
                }
            }
            else
            {
                allowSpecialOffer = Shop.Instance.AreUnlockedCurrentSpecialOfferItems(SpecialOffer.coconutBall_Sungalasses);
                for (int i = 0; i < this.buySkinObjects.Length; i++)
                {
                    this.buySkinObjects[i].SetActive(!allowSpecialOffer);
                }
            }

            bool hideAds = GameManager.Instance.EnabledNoAds;

            for (int i = 0; i < this.buyNoAdsObjects.Length; i++)
            {
                this.buyNoAdsObjects[i].SetActive(!hideAds);
            }
        }
    }

    /// <summary>
    /// Does nothing during a level. The closeOnly action means OK grants nothing beyond the
    /// possible version key. This path activates the panel directly and does not rearrange the
    /// offer buttons.
    /// </summary>
    public void ButtonEventSpecialOffer()
    {
        if (LevelManager.Instance.isLevelLoaded)
            return;

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ShowSpecialOffer");

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        this.canShowReminder = false;
        currentOkButtonAction = OkButtonAction.closeOnly;
        for (int i = 0; i < this.dailyBonusRevivalsTxt.Length; i++) {
            this.dailyBonusRevivalsTxt[i].text = ParametersFromConfig.DAILY_FREE_HEARTS.ToString();
        }
        dailyBonusFull.SetActive(true);
        BoardManager.Instance.SwitchBoard(BoardManager.Board.dailyBonus);
        DailyBonusController.Instance.dailyBonusShowType = BELNERENInfocCalls.GameActivityAction.showEventPageWhenClickTheTopBanner;
    }

    #region Hosekeeping

    public void HandleShow()
    {
        UpdateShopBoard();
    }

    public void UpdateShopBoard()
    {
        videoAdButton.SetActive(false);
    }

    /// <summary>
    /// Before UpdatePMParameters has run, the limit is 0, so any counter value counts as all ads
    /// used.
    /// </summary>
    bool UsedAllAdsToday()
    {
        return this.usedVideoAdsCounter >= videoAdsAvailableDuringOneDay.GetDecrypted();
    }
    #endregion

    #region buy buttons handling
    public void CacheWideoAd()
    {
        PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addRevives);
    }

    /// <summary>
    /// The reward does not come here. It arrives through AddRevivesForVideoAd once PluginsBinding
    /// reports the video result.
    /// </summary>
    public void ButtonBuyForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addRevives);
    }

    /// <summary>
    /// Logs an analytics click and then starts the purchase. IDs 0, 1 and 2 map to revivePack1–3,
    /// and any other ID does nothing. Revives are added later through AddRevivesPack.
    /// </summary>
    public void ButtonBuyIAPPack(int packID)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        switch (packID)
        {
            case 0:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_hearts_box, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.GetPurchaseScene(), string.Empty, 0, string.Empty, string.Empty);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack1);
                break;
            case 1:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.medium_hearts_box, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.GetPurchaseScene(), string.Empty, 0, string.Empty, string.Empty);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack2);
                break;
            case 2:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.large_hearts_box, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.GetPurchaseScene(), string.Empty, 0, string.Empty, string.Empty);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack3);
                break;
        }        
    }

    #endregion

    #region handling events from PluginsBinding
    /// <summary>
    /// Counts the ad toward today's limit, adds the configured amount and saves at once.
    /// </summary>
    public void AddRevivesForVideoAd()
    {
        usedVideoAdsCounter++;
        Hearts += heartsAmountForVideoWatch;
        GameDataManager.Instance.Save();
    }


    public void VideoAdClosed()
    {
    }

    /// <summary>
    /// Example: packID 1 adds 25 hearts, and the setter stores and displays the new total.
    /// </summary>
    public void AddRevivesPack(int packID)
    {
        Hearts += packRevivesAmount[packID];
    }

    #endregion
}
