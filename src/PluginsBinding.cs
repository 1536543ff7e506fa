/*
 * Starts store purchases through Billing and rewarded or interstitial videos through AdNetwork,
 * and routes each callback to the manager that grants the reward. A purchase runs BuyProduct,
 * which remembers the current board and shows waitingForIAP, then PurchaseFinished, which reports
 * the result, goes back a board and grants the pack. A rewarded video runs ShowVideo, optionally
 * waits, then VideoFinished, which reports, grants the bonus if watched and tells each currency
 * manager the video closed. adTimes is the one piece of state shared between the video and
 * interstitial paths, and both pass it to the Ads report.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The game's side of the store and ad plug-ins: starts purchases and rewarded videos and hands
/// each result to the manager that grants it, with the Purchase and Ads reports. While a purchase
/// runs the waitingForIAP board is shown.
/// </summary>
public class PluginsBinding : MonoBehaviour
{
    /// <summary>
    /// Found lazily with FindObjectOfType on first access and cached; it stays null if no
    /// PluginsBinding is in the scene.
    /// </summary>
    private static PluginsBinding instance = null;
    public static PluginsBinding Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(PluginsBinding)) as PluginsBinding;
            return instance;
        }
    }

    /// <summary>
    /// Each member's ToString() is the id passed to Billing, so renaming a member changes which
    /// store product is bought or priced.
    /// </summary>
    public enum ProductName
    {
        coinsPack1,
        coinsPack2,
        coinsPack3,
        smallDiamondsPack,
        mediumDiamondsPack,
        bigDiamondsPack,
        keysPack1,
        keysPack2,
        keysPack3,
        goldKeysPack1,
        goldKeysPack2,
        revivePack1,
        revivePack2,
        revivePack3,
        buyEnergy,
        infinityEnergy,
        unlockDespacito,
        starterPack,
        proPack,
        specialOfferSkin
    }

    /// <summary>
    /// Picks both the reward granted after a watched video and the ads scene it is reported under.
    /// </summary>
    public enum BonusType
    {
        addCoins,
        addDiamonds,
        addKeys,
        addRevives,
        doubleGoldenKeys,
        luckyBox,
        refillEnergy
    }

    /// <summary>
    /// Logs the analytics reports and other details to the console.
    /// </summary>
    public bool galmelorDebug;
    /// <summary>
    /// While the build is in store review, energy refills for videos are not offered.
    /// </summary>
    public bool inReview;
    /// <summary>
    /// Not saved, so it restarts at zero each session. It goes up once per finished rewarded video,
    /// watched or not, and once per interstitial, and is passed as the count in every Ads report.
    /// </summary>
    private int adTimes;

    public bool IsInReview()
    {
        return inReview;
    }

    /// <summary>
    /// The price text comes from Billing under the same enum-name id that BuyProduct uses.
    /// </summary>
    public string GetInAppFormattedPrice(ProductName product)
    {
        return Billing.GetFormattedPrice(product.ToString());
    }

    #region purchases
    public void BuyProduct(ProductName product)
    {
        // Read before SwitchBoard, because afterwards currentBoard would be waitingForIAP; the
        // callback's closure carries this value to PurchaseFinished.
        BoardManager.Board boardOfPurchase = BoardManager.Instance.currentBoard;
        BoardManager.Instance.SwitchBoard(BoardManager.Board.waitingForIAP);
        Billing.Purchase(product.ToString(), paid => PurchaseFinished(product, paid, boardOfPurchase));
    }

    private void PurchaseFinished(ProductName product, bool paid, BoardManager.Board boardOfPurchase)
    {
        // The purchase is reported first, with the item from GetPurchaseItem and success or fail,
        // and then BackBoard leaves waitingForIAP, whether or not the purchase was paid.
        BELNERENInfocCalls.Purchase(GetPurchaseItem(product), paid ? BELNERENInfocCalls.PurchaseAction.success : BELNERENInfocCalls.PurchaseAction.fail, BELNERENInfocCalls.GetPurchaseScene());
        BoardManager.Instance.BackBoard();

        // Only revivePack1 bought while the continue board was current counts; any other pack
        // bought from that board never reaches the continue controller.
        bool fromContinueBoard = boardOfPurchase == BoardManager.Board.continueFromCheckpoint && product == ProductName.revivePack1;
        // An unpaid purchase grants nothing. Only the continue flow is told about the failure.
        if (!paid)
        {
            if (fromContinueBoard)
                ContinueFromCheckpointController.Instance.AfterBuyFailed();
            return;
        }

        // The pack number passed is zero-based, so coinsPack1 maps to AddCoinsPack(0) and
        // coinsPack3 maps to AddCoinsPack(2).
        switch (product)
        {
            case ProductName.coinsPack1: CoinsManager.Instance.AddCoinsPack(0); break;
            case ProductName.coinsPack2: CoinsManager.Instance.AddCoinsPack(1); break;
            case ProductName.coinsPack3: CoinsManager.Instance.AddCoinsPack(2); break;
            case ProductName.smallDiamondsPack: DiamondsManager.Instance.AddSmallDiamondsPack(); break;
            case ProductName.mediumDiamondsPack: DiamondsManager.Instance.AddMediumDiamondsPack(); break;
            case ProductName.bigDiamondsPack: DiamondsManager.Instance.AddBigDiamondsPack(); break;
            case ProductName.keysPack1: LevelKeysManager.Instance.AddKeyPack(0); break;
            case ProductName.keysPack2: LevelKeysManager.Instance.AddKeyPack(1); break;
            case ProductName.keysPack3: LevelKeysManager.Instance.AddKeyPack(2); break;
            case ProductName.goldKeysPack1: LevelKeysManager.Instance.AddGoldKeyPack(0); break;
            case ProductName.goldKeysPack2: LevelKeysManager.Instance.AddGoldKeyPack(1); break;
            case ProductName.revivePack1: ReviveManager.Instance.AddRevivesPack(0); break;
            case ProductName.revivePack2: ReviveManager.Instance.AddRevivesPack(1); break;
            case ProductName.revivePack3: ReviveManager.Instance.AddRevivesPack(2); break;
            case ProductName.buyEnergy: EnergyManager.Instance.AddEnergyIAppBuy(); break;
            case ProductName.infinityEnergy: EnergyManager.Instance.InfiniteEnergy(); break;
            case ProductName.unlockDespacito: DailyBonusController.Instance.UnlockHotLevelIAPSuccess(); break;
            case ProductName.starterPack: DiamondsManager.Instance.AddStarterPack(); break;
            case ProductName.proPack: DiamondsManager.Instance.AddProPack(); break;
            case ProductName.specialOfferSkin:
                ReviveManager.Instance.AddSpecialOffer(ReviveManager.SpecialOffer.coconutBall_Sungalasses);
                DailyBonusController.Instance.AddCounter(DailyMissionFrame.DailyMissionType.buySkin);
                break;
        }

        // Runs after ReviveManager has added the pack, so the continue controller is called once
        // the revives have been granted.
        if (fromContinueBoard)
            ContinueFromCheckpointController.Instance.AfterBuySuccessful();
    }

    /// <summary>
    /// starterPack and proPack have no case here and fall to default, so their purchases are
    /// reported as empty.
    /// </summary>
    private static BELNERENInfocCalls.PurchaseItem GetPurchaseItem(ProductName product)
    {
        switch (product)
        {
            case ProductName.coinsPack1: return BELNERENInfocCalls.PurchaseItem.coins_12;
            case ProductName.coinsPack2: return BELNERENInfocCalls.PurchaseItem.coins_30;
            case ProductName.coinsPack3: return BELNERENInfocCalls.PurchaseItem.coins_78;
            case ProductName.smallDiamondsPack: return BELNERENInfocCalls.PurchaseItem.small_diamond_pack;
            case ProductName.mediumDiamondsPack: return BELNERENInfocCalls.PurchaseItem.medium_diamond_pack;
            case ProductName.bigDiamondsPack: return BELNERENInfocCalls.PurchaseItem.large_diamond_pack;
            case ProductName.keysPack1: return BELNERENInfocCalls.PurchaseItem.keys_6;
            case ProductName.keysPack2: return BELNERENInfocCalls.PurchaseItem.keys_20;
            case ProductName.keysPack3: return BELNERENInfocCalls.PurchaseItem.keys_50;
            case ProductName.goldKeysPack1: return BELNERENInfocCalls.PurchaseItem.goldenKeys_25;
            case ProductName.goldKeysPack2: return BELNERENInfocCalls.PurchaseItem.goldenKeys_55;
            case ProductName.revivePack1: return BELNERENInfocCalls.PurchaseItem.small_hearts_box;
            case ProductName.revivePack2: return BELNERENInfocCalls.PurchaseItem.medium_hearts_box;
            case ProductName.revivePack3: return BELNERENInfocCalls.PurchaseItem.large_hearts_box;
            case ProductName.buyEnergy: return BELNERENInfocCalls.PurchaseItem.lives_50;
            case ProductName.infinityEnergy: return BELNERENInfocCalls.PurchaseItem.lives_inf;
            case ProductName.unlockDespacito: return BELNERENInfocCalls.PurchaseItem.despacito;
            case ProductName.specialOfferSkin: return BELNERENInfocCalls.PurchaseItem.coconut;
            default: return BELNERENInfocCalls.PurchaseItem.empty;
        }
    }
    #endregion

    #region ads
    /// <summary>
    /// Both checks ignore their argument and return AdNetwork's single rewarded-video availability,
    /// so the answer is the same for every bonus type and placement.
    /// </summary>
    public bool IsVideoAvailable(BonusType bonusType)
    {
        return AdNetwork.IsRewardedVideoAvailable();
    }

    public bool IsAnyVideoAdAvaileable(string placement)
    {
        return AdNetwork.IsRewardedVideoAvailable();
    }

    public void ShowVideo(BonusType bonusType, float delay = 0f)
    {
        // The coroutine runs on this MonoBehaviour, so it lives only as long as this component
        // stays active.
        StartCoroutine(ShowVideoCor(bonusType, delay));
    }

    private IEnumerator ShowVideoCor(BonusType bonusType, float delay)
    {
        // A delay of zero or less skips the wait, and the video is requested in the same frame.
        // The realtime wait still counts down while timeScale is 0.
        if (delay > 0f)
            yield return new WaitForSecondsRealtime(delay);

        AdNetwork.ShowRewardedVideo(watched => VideoFinished(bonusType, watched));
    }

    private void VideoFinished(BonusType bonusType, bool watched)
    {
        // adTimes is incremented before the report, so the first video of a session is reported
        // with a count of 1.
        adTimes++;
        BELNERENInfocCalls.Ads(GetAdsScene(bonusType), BELNERENInfocCalls.AdsType.reward_video, watched ? BELNERENInfocCalls.AdsAction.succes_show : BELNERENInfocCalls.AdsAction.fail_show, true, adTimes, string.Empty, 0);

        if (watched)
        {
            switch (bonusType)
            {
                // The coins bonus is also what a continue-board video pays, and the continue
                // controller is only told when that board is current at the time the video closes.
                case BonusType.addCoins:
                    CoinsManager.Instance.AddCoinsForVideoAd();
                    if (BoardManager.Instance.currentBoard == BoardManager.Board.continueFromCheckpoint)
                        ContinueFromCheckpointController.Instance.ActionAfterCoinVideoAd();
                    break;
                // These two bonuses also refresh their shop boards. The other bonuses call no
                // refresh here.
                case BonusType.addDiamonds: DiamondsManager.Instance.AddDiamondsForVideo(); DiamondsManager.Instance.UpdateShopBoard(); break;
                case BonusType.addKeys: LevelKeysManager.Instance.AddKeysForVideoAd(); LevelKeysManager.Instance.UpdateShopBoard(); break;
                case BonusType.addRevives: ReviveManager.Instance.AddRevivesForVideoAd(); break;
                case BonusType.doubleGoldenKeys: LevelKeysManager.Instance.DoubleGoldenKeysPopup(); break;
                case BonusType.luckyBox: LuckyBoxManager.Instance.StartLotteryForVideoAd(); break;
                case BonusType.refillEnergy: EnergyManager.Instance.AddEnergyVideoBuy(); break;
            }
        }

        // These four calls run whether or not the video was watched.
        CoinsManager.Instance.VideoAdClosed();
        DiamondsManager.Instance.VideoAdClosed();
        LevelKeysManager.Instance.VideoAdClosed();
        ReviveManager.Instance.VideoAdClosed();
        // Only an unwatched video closes the lucky box here. A watched one has already started the
        // lottery through StartLotteryForVideoAd above.
        if (!watched)
            LuckyBoxManager.Instance.VideoAdClosed();
    }

    /// <summary>
    /// addDiamonds has no case, so diamond videos are reported under the empty scene. Coin videos
    /// are reported as revive.
    /// </summary>
    private static BELNERENInfocCalls.AdsScene GetAdsScene(BonusType bonusType)
    {
        switch (bonusType)
        {
            case BonusType.addCoins: return BELNERENInfocCalls.AdsScene.revive;
            case BonusType.addKeys: return BELNERENInfocCalls.AdsScene.get_keys_in_key_store;
            case BonusType.addRevives: return BELNERENInfocCalls.AdsScene.get_hearts_in_heart_store;
            case BonusType.doubleGoldenKeys: return BELNERENInfocCalls.AdsScene.doubleGoldenKeys;
            case BonusType.luckyBox: return BELNERENInfocCalls.AdsScene.luckybox;
            case BonusType.refillEnergy: return BELNERENInfocCalls.AdsScene.get_hp_in_ball_store;
            default: return BELNERENInfocCalls.AdsScene.empty;
        }
    }

    public void CacheInterstitialAd()
    {
        AdNetwork.CacheInterstitial();
    }

    /// <summary>
    /// Players who bought no ads see none, unless the interstitial stands for a reward (force).
    /// Shown as the level loads, while the unlock's board (level card or event popup) is current.
    /// </summary>
    public void ShowInterstitialAd(bool force)
    {
        // Force skips the no-ads check, so players who bought no-ads still see an interstitial
        // when force is true.
        if (GameManager.Instance.EnabledNoAds && !force)
            return;

        adTimes++;
        // No completion callback is passed, so the report below is sent as a success as soon as
        // the show is requested.
        AdNetwork.ShowInterstitial(null);
        // The level board maps to temp_unlock_level, and any other current board is reported as
        // the event popup.
        BELNERENInfocCalls.Ads(BoardManager.Instance.currentBoard == BoardManager.Board.level ? BELNERENInfocCalls.AdsScene.temp_unlock_level : BELNERENInfocCalls.AdsScene.temp_unlock_level_event_popup, BELNERENInfocCalls.AdsType.interstitial, BELNERENInfocCalls.AdsAction.succes_show, false, adTimes, string.Empty, 0);
    }
    #endregion
}
