/*
 * Tracks the player's ordinary keys and gold keys, persists them through GameDataManager and
 * mirrors them into UI texts. It also handles key purchases, video ads for keys and the gold key
 * reward popup. Each property setter saves the value and then refreshes every bound text. Cloud
 * save loads and log-out prefs deletion both re-read the stored values. Purchase buttons only log
 * a click and request a product. The AddKeyPack and AddGoldKeyPack methods are what actually grant
 * keys.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelKeysManager : MonoBehaviour
{
    private static LevelKeysManager _instance = null;
    public static LevelKeysManager Instance
    {
        get
        {
            // Lazily finds the scene instance on first use and returns null if none exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(LevelKeysManager)) as LevelKeysManager;

                if (_instance == null)
                    return null;
            }

            return _instance;
        }
    } 

    /// <summary>
    /// -1 marks "not loaded yet", so the getter reads the stored value on first access.
    /// </summary>
    private ObscuredInt keys = -1;
    public Text[] keysTxt;

    private ObscuredInt goldKeys = -1;
    public Text[] goldKeysTxt;

    public GameObject videoAdButton;
    /// <summary>
    /// Persisted count of key video ads watched, compared against the daily limit from config.
    /// </summary>
    public int usedVideoAdsCounter { get { return GameDataManager.PlayerPrefsGetInt("usedKeyVideoAdsCounter", 0, false, true); } set { GameDataManager.PlayerPrefsSetInt("usedKeyVideoAdsCounter", value, false); } }

    int[] keyPacks = { 6, 20, 50 };
    int[] goldKeyPacks = { 25, 55 };

    int goldenKeyPopupAmount = 1;

    public Transform goldenKeyTrans;

    public int Keys
    {
        get
        {
            if (keys == -1)
                keys = GameDataManager.GetInt(GameDataManager.PrefsType.keys);

            return keys;
        }

        set
        {
            keys = value;
            GameDataManager.SetInt(GameDataManager.PrefsType.keys, keys);
            // "N0" formats with group separators, for example 1234 becomes "1,234" under an
            // English culture.
            string keysString = keys.ToString("N0");

            for (int i = 0; i < keysTxt.Length; i++)
            {
                keysTxt[i].text = keysString;
            }
        }
    }

    public int GoldKeys
    {
        get
        {
            if (goldKeys == -1)
                goldKeys = GameDataManager.GetInt(GameDataManager.PrefsType.goldKeys);

            return goldKeys;
        }

        set
        {
            goldKeys = value;            

            GameDataManager.SetInt(GameDataManager.PrefsType.goldKeys, goldKeys);
            // Gold keys are shown as a fraction, for example 7 becomes "7/100".
            string goldKeysString = goldKeys.ToString("N0") + "/100";            

            for (int i = 0; i < goldKeysTxt.Length; i++)
            {
                goldKeysTxt[i].text = goldKeysString;
            }
        }
    }

    void Awake()
    {        
        // Without these subscriptions the cached counts would keep their pre-load values after the
        // stored prefs are replaced.
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;

        // Self-assignment forces the lazy load and pushes the loaded values into every text.
        Keys = Keys;        
        GoldKeys = GoldKeys;
                
        videoAdButton.SetActive(false);
    }

    void OnDestroy()
    {
        // Unsubscribing stops the static events from calling into a destroyed instance.
        PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
    }

    private void AllPlayerPrefsChanged()
    {
        Keys = GameDataManager.GetInt(GameDataManager.PrefsType.keys);
        GoldKeys = GameDataManager.GetInt(GameDataManager.PrefsType.goldKeys);
    }

    /// <summary>
    /// Return IAPprice if level is IAP level and function calculate key level price in all other situations
    /// </summary>    
    public int GetLevelUnlockPrice(int levelID)
    {
        int levelIndex = LevelManager.Instance.GetLevelIndexWithLevelID(levelID);

        // Any level with an IAP entry returns the fixed sentinel 999 before the index-based
        // formula runs.
        if (LevelManager.Instance.GetLevelInfoWithIndex(levelIndex).IAP.Length > 0)
        {
            return 999;
        }

        if (levelIndex < 4)
            return 0;

        // Integer division prices levels in blocks of four. Indices 4 to 7 cost 5 and 8 to 11 cost
        // 10; for index 9, (9-4)/4+1 = 2, giving 10.
        return (((levelIndex - 4) / 4) + 1) * 5;
    }

    /// <summary>
    /// Add or subtract keys : use + or -
    /// </summary>    
    public void AddKeys(int addKeys)
    {
        // A negative amount subtracts, and the same signed amount is also passed to the daily
        // mission counter.
        Keys += addKeys;
        DailyBonusController.Instance.AddCounter(DailyMissionFrame.DailyMissionType.getKeys, addKeys);
    }

    public void AddKeysForVideoAd()
    {
        // The counter is incremented before the keys are granted, so UsedAllVideoAdsToday already
        // sees this ad.
        usedVideoAdsCounter++;
        AddKeys(ParametersFromConfig.NUMBER_OF_KEYS_ADD_BY_VIDEO);
    }

    public void HandleShow()
    {
        UpdateShopBoard();
    }

    public void UpdateShopBoard()
    {
        videoAdButton.SetActive(CanShowWideoAdButton());
    }

    private bool CanShowWideoAdButton()
    {
        if (PluginsBinding.Instance.galmelorDebug)
        {
            Debug.Log("CanShowWideoAdButton = " + ((PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addKeys) && !UsedAllVideoAdsToday()) + " ::: KEYS ::: UsedAllAdsToday = " + UsedAllVideoAdsToday()) + " ::: IsVideoAvailable: " + PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addKeys) + ", usedVideoAdsCounter = " + usedVideoAdsCounter + ", videoAdsAvailableDuringOneDay = " + ParametersFromConfig.VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY);
        }

        return (PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addKeys) && !UsedAllVideoAdsToday());
    }

    private bool UsedAllVideoAdsToday()
    {
        // With a limit of 3, the button hides once the counter reaches 3.
        return usedVideoAdsCounter >= ParametersFromConfig.VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY;
    }

    public void ButtonBuyForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addKeys);
    }

    public void VideoAdClosed()
    {
        if (!UsedAllVideoAdsToday())
        {
            // Started by name as a coroutine, so it runs alongside other work on this object.
            StartCoroutine("HiddingVideoButtonFix");
        }
    }

    /// <summary>
    /// для корректного скрытия кнопки покупки ключей за видео при выключении интернета
    /// </summary>
    IEnumerator HiddingVideoButtonFix()
    {
        // Real-time waits keep running even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.5f);

        bool canShow = false;
        do
        {
            canShow = CanShowWideoAdButton();
            videoAdButton.SetActive(canShow);
            yield return new WaitForSecondsRealtime(0.5f);
            if (PluginsBinding.Instance.galmelorDebug)
            {
                Debug.Log("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow + ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);
            }
        } while (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && canShow == false);
    }

    public void BuyKeyPack(int packID)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        // Pack IDs 0 to 2 map to the 6, 20 and 50 key products; any other ID does nothing.
        switch (packID)
        {
            case 0:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.keys_6, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.keysPack1);
                break;
            case 1:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.keys_20, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.keysPack2);
                break;
            case 2:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.keys_50, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.keysPack3);
                break;
        }
    }

    public void AddKeyPack(int packID)
    {
        // Indexes keyPacks directly, so 0 gives 6, 1 gives 20, 2 gives 50, and any other ID throws
        // IndexOutOfRangeException.
        AddKeys(keyPacks[packID]);        
    }

    public void BuyGoldKeyPack(int packID)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        switch (packID)
        {
            case 0:
                // Unlike key packs, gold pack analytics take the scene from GetPurchaseScene
                // instead of always using the shop.
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.goldenKeys_25, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.GetPurchaseScene());
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.goldKeysPack1);
                break;
            case 1:
                BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.goldenKeys_55, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.GetPurchaseScene());
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.goldKeysPack2);
                break;
        }

    }

    public void AddGoldKeyPack(int packID)
    {
        // 0 adds 25 and 1 adds 55; other IDs throw IndexOutOfRangeException.
        GoldKeys += goldKeyPacks[packID];
    }

    public void ButtonDoubleGoldenKeyForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.doubleGoldenKeys);   
    }

    public void ButtonCloseGoldenKeyPopup()
    {
        // Hiding the current board's controls keeps further taps away during the reward animation.
        BoardManager.Instance.boards[(int)BoardManager.Instance.currentBoard].HideControls();

        GoldKeys += goldenKeyPopupAmount;

        ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.goldKey, goldenKeyTrans.position, goldenKeyPopupAmount);

        // Half a second lets the particle animation start before the popup closes through the back
        // button.
        Invoke("CloseGoldenKeyPopup", 0.5f);
    }

    void CloseGoldenKeyPopup()
    {
        GameManager.Instance.BackButton();
    }

    public void DoubleGoldenKeysPopup()
    {
        // Stopping by name first means repeated calls restart the animation and never grant the
        // doubled reward twice in parallel.
        StopCoroutine("DoubleGoldenKeysAnim");
        StartCoroutine("DoubleGoldenKeysAnim");
    }

    IEnumerator DoubleGoldenKeysAnim()
    {
        BoardManager.Instance.boards[(int)BoardManager.Instance.currentBoard].HideControls();

        yield return new WaitForSecondsRealtime(0.66f);

        // Doubles the one-key popup reward, so 2 gold keys are added after 0.66 s. The popup
        // closes about 0.33 s later.
        GoldKeys += goldenKeyPopupAmount * 2;

        ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.goldKey, goldenKeyTrans.position, goldenKeyPopupAmount * 2);

        yield return new WaitForSecondsRealtime(0.33f);

        CloseGoldenKeyPopup();
    }
}
