/*
 * Holds the player's diamond balance, persists it through GameDataManager and keeps every
 * registered Text label showing the formatted amount. Shop buttons report through
 * BELNERENInfocCalls and request a product from PluginsBinding. The separate Add methods credit
 * packs, the starter and pro packs, and video rewards through the Diamonds setter, which saves the
 * balance and refreshes labels. The balance is reloaded when cloud save finishes loading or prefs
 * are deleted after logout. A rewarded-video button is shown only while a video is available, the
 * config allows it and the persisted use counter is below the daily limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DiamondsManager : MonoBehaviour {
#region Singleton: DiamondsManager
    
	static DiamondsManager instance = null;

	/// <summary>
	/// Looks up the scene instance the first time and caches it. When no DiamondsManager exists in
	/// the scene it returns null without caching.
	/// </summary>
	public static DiamondsManager Instance
	{ 
		get {
			if (instance == null) { 

				instance = FindObjectOfType(typeof(DiamondsManager)) as DiamondsManager;

				if (instance == null) {
					//if it is really not exist in the Scene 
					return null;
				}
			}

			return instance; 
		}
	}
#endregion

	public struct DiamondsShopValues {
		public int smallAmount;
		public int mediumAmount;
		public int bigAmount;
	}

	public static DiamondsShopValues DefaultDiamondsShopValues {
		get {
			DiamondsShopValues ret = new DiamondsShopValues ();
			ret.smallAmount = 6000;
			ret.mediumAmount = 12000;
			ret.bigAmount = 48000;
			return ret;
		}
	}
	/// <summary>
	/// Pack sizes start from the defaults and can be overridden in the Inspector. Awake writes them
	/// into the three amount labels.
	/// </summary>
	public DiamondsShopValues diamondsShopValues = DefaultDiamondsShopValues;

	/// <summary>
	/// Sets the label immediately. Later balance changes reach it through the delayed refresh in
	/// InvokeUpdateDiamondText.
	/// </summary>
	public void RegisterDiamondText(Text registerRef){
		diamondsTxts.Add (registerRef);
		string formatedDiamonds = diamonds.ToString("N0");
		registerRef.text = formatedDiamonds;
	}
    public Text smallAmountText;
    public Text mediumAmountText;
    public Text bigAmountText;
    [HideInInspector]
	public List<Text> diamondsTxts;

    public GameObject videoAdButton;
    /// <summary>
    /// Stays 0 until UpdatePMParameters runs. With a limit of 0, UsedAllVideoAdsToday is already
    /// true, so the video button stays hidden until the config value arrives.
    /// </summary>
    ObscuredInt videoAdsAvailableDuringOneDay;

    public int usedVideoAdsCounter
    {
        get
        {
            return GameDataManager.PlayerPrefsGetInt("usedDiamondsVideoAdsCounter", 0, false, true);
        }
        set
        {
            GameDataManager.PlayerPrefsSetInt("usedDiamondsVideoAdsCounter", value, false);
        }
    }

	ObscuredInt diamonds = 0;
	public int Diamonds
	{
		get
		{
            return diamonds;
		}
		// Every assignment saves the new balance and starts its own delayed label refresh, so
		// several quick changes each schedule one.
		set
		{
			diamonds = value;
			GameDataManager.SetInt (GameDataManager.PrefsType.diamonds, diamonds);

			string formatedDiamonds = diamonds.ToString("N0");
			StartCoroutine(InvokeUpdateDiamondText( formatedDiamonds));
		}
	}

	IEnumerator InvokeUpdateDiamondText(string txt)
	{
		yield return new WaitForSecondsRealtime (0.9f);
		// Destroyed labels compare equal to null in Unity, so they are dropped here rather than
		// written to.
		diamondsTxts.RemoveAll(t => t == null);
		for (int i = 0; i < diamondsTxts.Count; i++) {
			diamondsTxts [i].text = txt;
		}
	}
	
	void Awake()
	{
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;

        if (PluginManager.IsPluginManagerReady)
        {
            UpdatePMParameters();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;
        }

        // Assigning through the setter, not the field, also refreshes any labels registered so
        // far.
        Diamonds = GameDataManager.GetInt (GameDataManager.PrefsType.diamonds, 0);

        smallAmountText.text = "+" + Utils.CommaSeperated(diamondsShopValues.smallAmount);
        mediumAmountText.text = "+" + Utils.CommaSeperated(diamondsShopValues.mediumAmount);
        bigAmountText.text = "+" + Utils.CommaSeperated(diamondsShopValues.bigAmount);
	}

    void OnDestroy()
    {
        PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
    }

    void AllPlayerPrefsChanged()
    {
        Diamonds = GameDataManager.GetInt(GameDataManager.PrefsType.diamonds, 0);
    }

    void UpdatePMParameters()
    {
        videoAdsAvailableDuringOneDay = ParametersFromConfig.VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY;
    }

    /// <summary>
    /// Цены диамантов за левелы
    /// </summary>
    public int GetLevelUnlockPrice(int levelID)
    {
        // The first four level indices are free. After that the price rises by 10 for each block
        // of four: indices 4 to 7 cost 10, and index 9 gives ((9 - 4) / 4 + 1) * 10 = 20.
        int levelIndex = LevelManager.Instance.GetLevelIndexWithLevelID(levelID);


        if (levelIndex < 4)
        {
            return 0;
        }

        return (((int)((levelIndex - 4) / 4) + 1) * 10);
    }
    

#region Shop buttons
    public void BuySmallDiamondsPack()
    {
		BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID,LevelManager.Instance.currentLevelInfo.levelName,MissionsManager.Instance.PlayerLevel,Instance.diamondsShopValues.smallAmount,BELNERENInfocCalls.getDiamondsSource,BELNERENInfocCalls.GetDiamondsAction.small_diamond_box_click);
		BELNERENInfocCalls.Purchase (BELNERENInfocCalls.PurchaseItem.small_diamond_pack, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop,"",0,"","");

        // Only requests the purchase; this method does not change the balance.
        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.smallDiamondsPack);
    }

    public void BuyMediumDiamondsPack()
    {
		BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID,LevelManager.Instance.currentLevelInfo.levelName,MissionsManager.Instance.PlayerLevel,Instance.diamondsShopValues.mediumAmount,BELNERENInfocCalls.getDiamondsSource,BELNERENInfocCalls.GetDiamondsAction.medium_diamond_box_click);
		BELNERENInfocCalls.Purchase (BELNERENInfocCalls.PurchaseItem.medium_diamond_pack, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop,"",0,"","");

        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.mediumDiamondsPack);
    }

    public void BuyBigDiamondsPack()
    {
		BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID,LevelManager.Instance.currentLevelInfo.levelName,MissionsManager.Instance.PlayerLevel,Instance.diamondsShopValues.bigAmount,BELNERENInfocCalls.getDiamondsSource,BELNERENInfocCalls.GetDiamondsAction.large_diamond_box_click);
		BELNERENInfocCalls.Purchase (BELNERENInfocCalls.PurchaseItem.large_diamond_pack, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop,"",0,"","");

        PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.bigDiamondsPack);
    }


    public void AddSmallDiamondsPack()
    {
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce,Instance.diamondsShopValues.smallAmount,BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase,BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += Instance.diamondsShopValues.smallAmount;
    }

    public void AddMediumDiamondsPack()
    {
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce,Instance.diamondsShopValues.mediumAmount,BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase,BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += Instance.diamondsShopValues.mediumAmount;
    }

    public void AddBigDiamondsPack()
    {
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce,Instance.diamondsShopValues.bigAmount,BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase,BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += Instance.diamondsShopValues.bigAmount;
    }

    public void AddDiamondsForVideo()
    {
        // The persisted counter is raised first, and it is the value UsedAllVideoAdsToday checks
        // against the daily limit.
        usedVideoAdsCounter++;
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce,10,BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase,BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += 10;
    }

    public void AddStarterPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce,2000,BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase,BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        Diamonds += 2000;
        // Besides 2000 diamonds, the starter pack also grants energy and marks the welcome offer
        // as completed.
        EnergyManager.Instance.AddEnergyStarterPackBuy();
        WellcomeOfferController.Instance.WellcomeOfferSuccess();
    }

    public void AddProPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce,20000,BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase,BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
        Diamonds += 20000;
        EnergyManager.Instance.InfiniteEnergy24hProPackBuy();
        WellcomeOfferController.Instance.WellcomeOfferSuccess();
    }

    public bool HasMoney(int diamonds)
    {
        return Diamonds >= diamonds;
    }

    /// <summary>
    /// Subtracts without any check, so the balance goes below zero if it is smaller than the
    /// amount. HasMoney is the test for that.
    /// </summary>
    public void SpendMoney(int diamonds)
    {
        Diamonds -= diamonds;
    }

#endregion

    #region shop board

    public void HandleShow()
    {
        UpdateShopBoard();
    }

    public void UpdateShopBoard()
    {
        videoAdButton.SetActive(CanShowWideoAdButton());

    }

    bool CanShowWideoAdButton()
    {
        // All three conditions must hold: a video is available for diamonds, today's limit is not
        // used up, and the config flag enables the feature.
        return (PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addDiamonds) && !UsedAllVideoAdsToday() && ParametersFromConfig.SHOW_ADD_DIAMONDS_BY_VIDEO);
    }

    bool UsedAllVideoAdsToday()
    {
        return usedVideoAdsCounter >= videoAdsAvailableDuringOneDay;
    }

    public void ButtonBuyForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addDiamonds);
    }

    #endregion


    public void VideoAdClosed()
    {
        // Once the daily limit is reached the button is left as it is. Otherwise
        // HiddingVideoButtonFix keeps re-evaluating its visibility.
        if (UsedAllVideoAdsToday() == false)
        {
            StartCoroutine("HiddingVideoButtonFix");
        }
    }

    /// <summary>
    /// Checks visibility every half second, starting half a second after the close. It stops once
    /// the button can be shown or the player leaves the currency shop board. Each call of
    /// VideoAdClosed starts a separate loop.
    /// </summary>
    IEnumerator HiddingVideoButtonFix()
    {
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

        }
        while (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !canShow);
    }
}
