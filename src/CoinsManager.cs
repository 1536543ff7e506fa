/*
 * Holds the player's coin balance, shows it in UI texts, and handles coin purchases by in-app
 * purchase or rewarded video. The balance is read lazily from GameDataManager. Every assignment to
 * Coins stores it and refreshes all coinsTxt labels, so purchase grants and reloads after a cloud
 * load or logout all go through that one setter. The video reward amount is read from config once
 * PluginManager is ready. Purchase buttons only log and request the product; AddCoinsPack and
 * AddCoinsForVideoAd credit coins when called. While the currency shop is shown, a coroutine polls
 * video availability to show the video button.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;


public class CoinsManager : MonoBehaviour
{
    private static CoinsManager instance = null;
    public static CoinsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CoinsManager)) as CoinsManager;
                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }

    public Text[] coinsTxt;
    public Text[] coinsForVideoTxts;

    /// <summary>
    /// -1 means "not loaded yet", so the getter reads the stored value on first access. A stored
    /// value of -1 would be read again on every access.
    /// </summary>
    private ObscuredInt coins = -1;
    public int Coins
    {
        get
        {
            if (coins == -1)
            {
                coins = GameDataManager.GetInt(GameDataManager.PrefsType.coins, 0);
            }

            return coins;
        }

        set
        {
            coins = value;

            GameDataManager.SetInt(GameDataManager.PrefsType.coins, coins);

            // "N0" gives group separators and no decimals, e.g. 12345 becomes "12,345" in a
            // culture that uses commas.
            string coinsString = coins.ToString("N0");

            for (int i = 0; i < coinsTxt.Length; i++)
            {
                coinsTxt[i].text = coinsString;
            }
            
        }
    }



    /// <summary>
    /// Indexed by packID in AddCoinsPack. Ids 0–2 match coinsPack1–3 in ButtonBuyIAPPack; any other
    /// id throws IndexOutOfRangeException.
    /// </summary>
    int[] packCoinsAmount = { 12, 30, 78 };

    void AllPlayerPrefsChanged ()
    {
        Coins = GameDataManager.GetInt(GameDataManager.PrefsType.coins, 0);
    }

    void Awake()
    {
        // Stays hidden until HandleShow checks whether a video is available.
        videoAdButton.SetActive(false);
        // Both events fire after stored data is replaced, so the balance is reloaded through the
        // setter and the labels are refreshed.
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
    }

    void OnDestroy()
    {
        // Removes the handlers from these static events so they no longer call into this destroyed
        // component.
        PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
    }

    void Start()
    {
        // Self-assignment runs the setter. The getter loads the stored balance, which is then
        // saved back and written to every label.
        Coins = Coins;

        if (PluginManager.IsPluginManagerReady)
        {
            UpdatePMParameters();
        }
        else
        {
            // If config is not ready yet, the labels are filled when the ready event fires.
            PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;
        }
    }

    void UpdatePMParameters ()
    {
        coinsAmountForVideoWatch = ParametersFromConfig.COINS_AMOUNT_FOR_VIDEO_WATCH;

        for (int i = 0; i < coinsForVideoTxts.Length; i++)
        {
            // For example, an amount of 25 is shown as "+25".
            coinsForVideoTxts[i].text = "+" + coinsAmountForVideoWatch;
        }
    }


    
    #region IAP
    public void ButtonBuyIAPPack(int packID)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);


        // Each known pack logs a click purchase event and then requests its product. A packID
        // outside 0–2 does nothing.
        switch (packID)
        {
            case 0:
                BELNERENInfocCalls.Purchase(
                    BELNERENInfocCalls.PurchaseItem.coins_12, 
                    BELNERENInfocCalls.PurchaseAction.click, 
                    BELNERENInfocCalls.GetPurchaseScene(), 
                    string.Empty, 
                    0, 
                    string.Empty, 
                    string.Empty);

                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.coinsPack1);
                break;

            case 1:
                BELNERENInfocCalls.Purchase(
                    BELNERENInfocCalls.PurchaseItem.coins_30,
                    BELNERENInfocCalls.PurchaseAction.click,
                    BELNERENInfocCalls.GetPurchaseScene(),
                    string.Empty,
                    0,
                    string.Empty,
                    string.Empty);

                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.coinsPack2);
                break;

            case 2:
                BELNERENInfocCalls.Purchase(
                    BELNERENInfocCalls.PurchaseItem.coins_78,
                    BELNERENInfocCalls.PurchaseAction.click,
                    BELNERENInfocCalls.GetPurchaseScene(),
                    string.Empty,
                    0,
                    string.Empty,
                    string.Empty);

                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.coinsPack3);
                break;
        }
    }

    public void AddCoinsPack (int packID)
    {
        Coins += packCoinsAmount[packID];
    }
    #endregion


    #region VIDEO
    ObscuredInt coinsAmountForVideoWatch;

    public GameObject videoAdButton;

    public void ButtonBuyForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addCoins);
    }

    public void AddCoinsForVideoAd ()
    {
        Coins += coinsAmountForVideoWatch;

        // The setter has already stored the balance; this also calls GameDataManager's Save.
        GameDataManager.Instance.Save();
    }

    public void VideoAdClosed ()
    {
        // Polling starts only if the shop board is still showing when the video closes.
        if (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop)
        {
            StartCoroutine("HiddingVideoButtonFix");
        }
    }


    
    #region UPDATE ON SHOW
    public void HandleShow()
    {
        UpdateCoinsBoard();
    }

    void UpdateCoinsBoard ()
    {
        // Availability is queried fresh on each showing, not cached.
        videoAdButton.SetActive(CanShowWideoAdButton());
    }

    
    bool CanShowWideoAdButton ()
    {           
        if (PluginsBinding.Instance.galmelorDebug)
        {            
            Debug.Log("CanShowWideoAdButton = " + PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addCoins));
        }
               
        return PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addCoins);        
    }


    //if video rewarded availabled in frame different than frame of this function's call
    IEnumerator HiddingVideoButtonFix()
    {
        // Polls every half second of real time, unaffected by timeScale. It runs at least once and
        // stops when a video becomes available or the shop board is no longer current.
        yield return new WaitForSecondsRealtime(0.5f);

        bool canShow = false;
        do
        {
            canShow = CanShowWideoAdButton();
            videoAdButton.SetActive(canShow);
            yield return new WaitForSecondsRealtime(0.5f);

        } while (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !canShow);        
    }
    #endregion


    #endregion
}
