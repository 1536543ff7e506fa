/*
 * Builds and sends analytics events for the game. Each public reporting method fills a fresh
 * string-to-string dictionary, starting with an "uptime" Unix timestamp, and turns enum arguments
 * into their integer values. It then hands the dictionary and one of the event-name constants to
 * BELNERENProvider.SendEvent. Some state outlives a single call: GameShowStart stores the start
 * time and first-launch flag that GameShowClose reads later, and static revive and diamond
 * counters grow in memory until they are cleared. Install time, per-level retry counts and the
 * session id are kept through GameDataManager prefs, so they survive restarts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region Definer

/// <summary>
/// Holds only static members, so every counter and context field below is one value shared by the
/// whole process.
/// </summary>
public static class BELNERENInfocCalls {

    /// <summary>
    /// Sent as the integer "type1" on the gameshow event, so start reports 1 and close reports 2.
    /// </summary>
    public enum GameShowMode {
        start = 1,
        close = 2
    }

    /// <summary>
    /// Event names passed to BELNERENProvider.SendEvent. Renaming a value changes which stream the
    /// service files the events under, even though callers still compile.
    /// </summary>
    public const string DANCINGBALL_GAMES_ACTIVE = "dancingball_games_active";
    public const string DANCINGBALL_GAMES_GAMESHOW = "dancingball_games_gameshow";
    public const string DANCINGBALL_GAMES_PUBLIC = "dancingball_games_public";
    public const string DANCINGBALL_GAMES_LEVELNUM = "dancingball_games_levelnum";
    public const string DANCINGBALL_GAMES_COMPLETE = "dancingball_games_complete";
    public const string DANCINGBALL_GAMES_UNLOCK = "dancingball_games_unlock";
    public const string DANCINGBALL_GAMES_GETLIFE = "dancingball_games_getlife";
    public const string DANCINGBALL_GAMES_GETDIAMONDS = "dancingball_games_getdiamonds";
    public const string DANCINGBALL_GAMES_SKINS = "dancingball_games_skins";
    public const string DANCINGBALL_GAMES_MISSON = "dancingball_games_misson";
    public const string DANCINGBALL_GAMES_REVIVE = "dancingball_games_revive";
    public const string DANCINGBALL_GAMES_PURCHASE = "dancingball_games_purchase";
    public const string DANCINGBALL_GAMES_ADS = "dancingball_games_ads";
    public const string DANCINGBALL_GAMES_CURRENCYCIRCULATION = "dancingball_games_currencycirculation";
    public const string DANCINGBALL_GAMES_MAINMENU = "dancingball_games_mainmenu";
    public const string DANCINGBALL_GAMES_LOTTERY = "dancingball_games_lottery";
    public const string DANCINGBALL_SHARE_SYSTEM = "dancingball_games_share";
    public const string DANCINGBALL_GAMES_LUCKYBOX = "dancingball_games_luckybox";
    public const string DANCINGBALL_GAMES_ACTIVITY = "dancingball_games_activity";


    /// <summary>
    /// Every enum used as a parameter is sent as its integer value, never as its name. Renumbering
    /// a member changes what is reported, while renaming it changes nothing in the sent data.
    /// </summary>
    public enum GetLivesSource {
        main_page = 1,
        begin_level = 2
    }

    public enum GetDiamondsSource {
        main_page = 1,
        lives_page = 2,
        mission_page = 3,
        skin_page = 4,
        result_page = 5,
    }

    public enum MissionsSystemScene {
        main_page = 1,
        result_page = 2,
        enter_at_result_page = 3,
        pause_scene = 4
    }

    public enum LevelUnlockAction {
        display_interface = 1,
        unlock_temporary_click = 2,
        unlock_by_keys_on_main_page = 3,
        unlock_by_keys_on_event_popup = 4
    }

    public enum LevelUnlockScene {
        next_classical_mode = 1,
        dark_mode = 2
    }

    public enum GetLivesAction {
        display_interface = 1,
        close_click = 2,
        watch_video_click = 3,
        pack_50_balls_click = 4,
        pack_infinite_click = 5
    }

    public enum GetDiamondsAction {
        display_interface = 1,
        return_click = 2,
        small_diamond_box_click = 3,
        medium_diamond_box_click = 4,
        large_diamond_box_click = 5
    }

    public enum MissionsSystemAction {
        display_interface = 1,
        collect_diamond = 2,
        skip_mission = 3,
        open_chest = 4
    }

    /// <summary>
    /// Each member's value equals the count in its name, so complete_3 is sent as 3.
    /// </summary>
    public enum MissionsSystemComplete {
        complete_0 = 0,
        complete_1 = 1,
        complete_2 = 2,
        complete_3 = 3,
        complete_4 = 4
    }

    /// <summary>
    /// The none member (0) lets CurrencyCirculation send a placeholder for whichever source does
    /// not apply, because both source fields are always added.
    /// </summary>
    public enum CurrencyCirculationAction {
        none = 0,
        produce = 1,
        consume = 2
    }

    public enum CurrencyCirculationProduceSource {
        none = 0,
        old_gamers = 1,
        level_achievement = 2,
        diamond_in_level = 3,
        mission_finish = 4,
        four_mission_finish = 5,
        diamond_packPurchase = 6,
    }

    public enum CurrencyCirculationConsumeSource {
        none = 0,
        purchase_ball = 1,
        purchase_hat = 2,
    }

    public enum ReviveAction {
        arrive_checkpoint = 1,
        display_interface = 2,
        close_btn = 3,
        continue_btn = 4
    }

    public enum Scene {
        shop = 1,
        mainOrEvent = 2,
        revivePage = 3
    }

    /// <summary>
    /// Only empty has an explicit value, so the other members are numbered in declaration order:
    /// lives_50 is 1, keys_6 is 11, noAds24h is 14 and goldenKeys_55 is 23. Inserting or reordering
    /// a member shifts the number sent for every member after it.
    /// </summary>
    public enum PurchaseItem {
        empty = 0,
        lives_50,
        lives_inf,
        small_diamond_pack,
        medium_diamond_pack,
        large_diamond_pack,
        small_hearts_box,
        medium_hearts_box,
        large_hearts_box,
        lives_30,
        lives_10,
        keys_6,
        keys_20,
        keys_50,
        noAds24h,
        skinBoooaaaall,
        coins_12,
        coins_30,
        coins_78,
        dotCorleone,
        despacito,
        coconut,
        goldenKeys_25,
        goldenKeys_55,

    }

    public enum PurchaseAction {
        display = 1,
        click,
        success,
        fail
    }

    /// <summary>
    /// Numbered implicitly from empty = 0, so ad_request is 1 and belated_ads_scene is 6, and
    /// doubleGoldenKeys in AdsScene below is 12.
    /// </summary>
    public enum AdsAction {
        empty = 0,
        ad_request = 1,
        ad_available,
        succes_show,
        fail_show,
        click_add,
        belated_ads_scene
    }

    public enum AdsType {
        empty = 0,
        interstitial,
        reward_video
    }

    public enum AdsScene {
        empty = 0,
        end_of_level,
        temp_unlock_level,
        get_free_hp,
        revive,
        skip_mission,
        get_hp_in_ball_store,
        get_hearts_in_heart_store,
        get_keys_in_key_store,
        speed_up_missions,
        temp_unlock_level_event_popup,
        luckybox,
        doubleGoldenKeys
    }

    public enum LotterySystemAction {
        display_interface = 1,
        diamond_ticket_500 = 2,
        diamond_ticket_2000 = 3
    }

    public enum ShareItem {
        result_page = 1,
        unlock_new_level = 2,
        skin = 3,
        hat = 4,
    }

    public enum LuckyboxSystemAction {
        diamond_ticket_500 = 1
    }

    public enum GameActivity {
        despacito = 1
    }

    public enum GameActivityAction {
        showEventPageWhenLaunchTheGame = 1,
        showEventPageWhenClickTheTopBanner = 2,
        showEventPageWhenClickTheLevelButton = 3,
    }

    public enum GameActivityScene {
        clickGoInUseCoinsItem = 1,
        clickCollectInUseCoinsItem = 2,
        clickGoInGetKeysItem = 3,
        clickCollectInGetKeysItem = 4,
        clickGoInOpenBoxesItem = 5,
        clickCollectInOpenBoxesItem = 6,
        clickBuyInCoconutItem = 7,
        clickCollectInCoconutItem = 8,
        clickBuyUnlockLevelInEventPage = 9,
        unlockTheDespacitoByGoldenKeys = 10,
        closeTheEventPage = 11,
    }

    public enum MainMenuAction {
        none = 0,
        levels = 1,
        skins = 2,
        lives = 3,
        diamonds = 4,
        missions = 5,
        setting = 6
    }

    public enum MainMenuSettingsAction {
        none = 0,
        restorePurchase = 1,
        music = 2,
        sounds = 3,
        language = 4,
        leaderboards = 5,
        tutorial = 6,
    }

    #endregion

    /// <summary>
    /// UTC epoch used as the zero point for every "uptime" value.
    /// </summary>
    private static DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
    /// <summary>
    /// Subtracts the epoch from the current UTC time and truncates the whole seconds to int. For
    /// example, 1970-01-01 00:01:30.7 UTC gives 90.
    /// </summary>
    private static int getUnixTimestamp() {
        System.TimeSpan diff = System.DateTime.UtcNow - epochStart;
        return (int)diff.TotalSeconds;
    }

    /// <summary>
    /// Sends only the uptime field; the event name carries all the other meaning.
    /// </summary>
    public static void ServiceActive() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_ACTIVE, keyValuePairs);
    }

    /// <summary>
    /// Written only by GameShowStart and read by GameShowClose. Until GameShowStart runs it keeps
    /// the default DateTime value, so the close event's duration is only meaningful after a start.
    /// </summary>
    static DateTime startTime;
    /// <summary>
    /// Cached by GameShowStart so that the close event reports the same first-play flag as the
    /// start event.
    /// </summary>
    static int newUserFlag = 0;
    public static void GameShowStart() {
        startTime = DateTime.Now;
        // The stored flag must be read before the next line overwrites it. The default of 1 makes
        // the very first launch report 1, and every later launch reports the stored 0.
        newUserFlag = GameDataManager.PlayerPrefsGetInt("FirstStartApp", 1, true, true);
        GameDataManager.PlayerPrefsSetInt("FirstStartApp", 0, true);

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("uptime", getUnixTimestamp().ToString());
        // The start event always reports zero survival time; only the close event carries a
        // measured duration.
        parameters.Add("survival_time", "0");
        parameters.Add("type1", ((int)GameShowMode.start).ToString());
        parameters.Add("firstplay", newUserFlag.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GAMESHOW, parameters);
    }

    public static void GameShowClose() {
        // Measured on local time from the moment GameShowStart ran.
        TimeSpan timeInGame = DateTime.Now - startTime;
        double playedSeconds = timeInGame.TotalSeconds;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("uptime", getUnixTimestamp().ToString());
        // TotalSeconds is a double, so the value can include a fractional part, formatted with the
        // current culture's number format.
        parameters.Add("survival_time", playedSeconds.ToString());
        parameters.Add("type1", ((int)GameShowMode.close).ToString());
        parameters.Add("firstplay", newUserFlag.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GAMESHOW, parameters);
    }


    /// <summary>
    /// Reads the PROCESSOR_ARCHITECTURE environment variable. It returns 0 when the variable is
    /// missing or empty or begins with "x86", and 1 otherwise, so "AMD64" gives 1 and "x86" gives
    /// 0.
    /// </summary>
    private static int is64Bit() {
        string architecture = System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
        if (string.IsNullOrEmpty(architecture) || architecture.Substring(0, 3) == "x86") {
            return 0;
        }
        return 1;
    }

    // dancingball_games_public
    public static void DancingBallPublic() {
        // A stored value of 0 means no install time has been recorded yet.
        long installTime = GameDataManager.PlayerPrefsGetInt("InfocFirstInstallTime", 0, true, true);
        if (installTime == 0) {
            // Records the current timestamp on the first call and saves it, so every later call
            // reports that same first-seen time.
            installTime = getUnixTimestamp();
            // Narrowed back to int because the prefs helper stores ints.
            GameDataManager.PlayerPrefsSetInt("InfocFirstInstallTime", (int)installTime, true);
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("type", "Android"); // 操作系统；Android/IOS
        parameters.Add("channel", string.Empty); // 投放渠道
        parameters.Add("x86", is64Bit().ToString()); // 10进制；64位对应1，32位对应0
        parameters.Add("child_channel", string.Empty); // 子渠道（用安装程序或图标类型来区分）
        parameters.Add("pkg_name", Application.identifier); // 程序包名
        parameters.Add("ver", Application.version); // 程序版本；比如：1.0.0
        parameters.Add("mcc", PM.Utils.PMNativeUtils.GetMCC());//  移动国家号码
        parameters.Add("language_setting", Application.systemLanguage.ToString()); // 语言设置
        parameters.Add("country_setting", PluginManager.GetDeviceLocalization()); // 国家设置
        parameters.Add("brand", PluginManager.GetDeviceTypeString()); // 品牌
        parameters.Add("model", SystemInfo.deviceModel);//设备型号
        parameters.Add("user_id", PM.Utils.PMNativeUtils.GetAdvertisingId()); // 用户的唯一标识
        parameters.Add("mnc", PM.Utils.PMNativeUtils.GetMNC());// 网络服务接入编号
        parameters.Add("installtime", installTime.ToString());//产品的安装时间
        parameters.Add("osver", SystemInfo.operatingSystem);//设备操作系统的版本
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_PUBLIC, parameters);
    }

    // dancingball_games_levelnum
    public static void LevelData(int level, string level_name, string level_mode, int player_level, string ball_name,
                                 string hat_name, int score, int perfect_streaks, int musics, int revives_coins, int revives_hearts, int times, int diamonds, int session) {
        // Some parameters go out under different key names: revives_coins is sent as "revives" and
        // revives_hearts as "revive_heart".
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("level_mode", level_mode);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("ball_name", ball_name);
        keyValuePairs.Add("hat_name", hat_name);
        keyValuePairs.Add("score", score.ToString());
        keyValuePairs.Add("perfect_streaks", perfect_streaks.ToString());
        keyValuePairs.Add("musics", musics.ToString());
        keyValuePairs.Add("revives", revives_coins.ToString());
        keyValuePairs.Add("revive_heart", revives_hearts.ToString());
        keyValuePairs.Add("diamonds", diamonds.ToString());
        keyValuePairs.Add("times", times.ToString());
        keyValuePairs.Add("session", session.ToString());
        // The event is sent before the debug text is built, so the logging below never delays or
        // changes what is reported.
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_LEVELNUM, keyValuePairs);

        // Joins every key and value into one multi-line string for the debug log below, one "key:
        // k = v;" entry per field.
        string paramString = string.Empty;
        foreach (KeyValuePair<string, string> kvp in keyValuePairs) {
            paramString += "key: " + kvp.Key + " = " + kvp.Value + ";\n";
        }
        Debug.Log("[GalmeLor] LevelData :: SEND EVENT :: " + Time.time + " (frame: " + Time.frameCount + ")\n" +
            " Cheetah.CMPSDKBindings.BELNERENReportData:\nparams:\n" + paramString);
    }


    /// <summary>
    /// The prefs key is the fixed prefix followed by the level id and the mode string. For example,
    /// level 4 in mode "classic" uses "levelRetryInfocCount4classic". A key never written reads as
    /// 0.
    /// </summary>
    public static int retryAmountForLevelID(int levelID, string gameMode) {
        return GameDataManager.PlayerPrefsGetInt("levelRetryInfocCount" + levelID + gameMode, 0, true, true);
    }

    public static void retryAmountIncreaseForLevelID(int levelID, string gameMode) {
        // Reads the current count and writes it back plus one, so each call adds exactly one retry
        // for that level and mode pair.
        GameDataManager.PlayerPrefsSetInt("levelRetryInfocCount" + levelID + gameMode, retryAmountForLevelID(levelID, gameMode) + 1, true);
    }

    /// <summary>
    /// Stored in prefs rather than in a field, so the value survives restarts; it reads 0 until
    /// something assigns it.
    /// </summary>
    public static int infocSessionID
    {
        get
        {
            return GameDataManager.PlayerPrefsGetInt("InfocSessionID",0,true, true);
        }
        set
        {
            GameDataManager.PlayerPrefsSetInt("InfocSessionID", value, true);
        }
    }

    // dancingball_games_complete
    public static void LevelComplete(int level, string level_name, string level_mode, int player_level, int times, int misson) {
        // The parameter named misson is sent under the key "mission".
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("level_mode", level_mode);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("times", times.ToString());
        keyValuePairs.Add("mission", misson.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_COMPLETE, keyValuePairs);
    }

    // dancingball_games_unlock
    public static void LevelUnlock(int level, string level_name, string level_mode, int player_level, LevelUnlockAction action, LevelUnlockScene scene) {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("level_mode", level_mode);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("scene", ((int)scene).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_UNLOCK, keyValuePairs);
    }

    /// <summary>
    /// Shared context that starts at main_page. Nothing in this class reads or writes it after
    /// initialisation, so it holds whatever value other code last assigned.
    /// </summary>
    public static GetLivesSource getLivesSource = GetLivesSource.main_page;

    // dancingball_games_getlife
    public static void GetLives(int level, string level_name, int player_level, GetLivesSource source, GetLivesAction action) {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("source", ((int)source).ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GETLIFE, keyValuePairs);
    }

    /// <summary>
    /// Shared context with a main_page default. Like getLivesSource, this class never updates it.
    /// </summary>
    public static GetDiamondsSource getDiamondsSource = GetDiamondsSource.main_page;

    // dancingball_games_getdiamonds
    public static void GetDiamonds(int level, string level_name, int player_level, int number, GetDiamondsSource source, GetDiamondsAction action) {
        // The number parameter is reported under the key "getnumber".
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("getnumber", number.ToString());
        keyValuePairs.Add("source", ((int)source).ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_GETDIAMONDS, keyValuePairs);
    }

    // dancingball_games_skins
    public static void SkinInterfaceData(int level, string level_name, int player_level, string ball_name, string hat_name, string ball_number, string hat_number) {
        // ball_number and hat_number are strings here, even though they hold numbers, so they are
        // passed through as given.
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("ball_name", ball_name);
        keyValuePairs.Add("hat_name", hat_name);
        // Calling ToString on a null ball_number or hat_number throws a NullReferenceException.
        keyValuePairs.Add("ball_number", ball_number.ToString());
        keyValuePairs.Add("hat_number", hat_number.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_SKINS, keyValuePairs);
    }

    //missionsSystemScene
    public static MissionsSystemScene missionsSystemScene = MissionsSystemScene.main_page;

    // dancingball_games_misson
    public static void MissionsSystem(int level, string level_name, int player_level, MissionsSystemScene scene, MissionsSystemComplete mission_complete, MissionsSystemAction action) {
        // mission_complete goes out as its enum value, which is 0 to 4.
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("scene", ((int)scene).ToString());
        keyValuePairs.Add("mission_complete", ((int)mission_complete).ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MISSON, keyValuePairs);
    }

    /// <summary>
    /// Total revives in the current round; it stays in memory only and resets only through
    /// ClearReviveTimes.
    /// </summary>
    private static int infocRevive = 0;
    /// <summary>
    /// Counts only revives whose continue type was fromCheckpoint.
    /// </summary>
    private static int infocReviveCoins = 0;
    /// <summary>
    /// Counts only revives whose continue type was heartSystem.
    /// </summary>
    private static int infocReviveHearts = 0;

    public static int GetReviveTimes() {
        return infocRevive;
    }

    public static int GetReviveCoinsTimes() {
        return infocReviveCoins;
    }

    public static int GetReviveHeartsTimes() {
        return infocReviveHearts;
    }

    /// <summary>
    /// The total always grows by one, but only the fromCheckpoint and heartSystem types add to a
    /// sub-counter. Any other type counts toward the total alone, so the total can exceed coins
    /// plus hearts. This requires ContinueFromCheckpointController.Instance to exist when it is
    /// called.
    /// </summary>
    public static void IncreaseReviveTimes() {
        infocRevive += 1;
        switch (ContinueFromCheckpointController.Instance.currentContinueType) {
            case ContinueFromCheckpointController.ContinueType.fromCheckpoint:
                infocReviveCoins += 1;
                break;
            case ContinueFromCheckpointController.ContinueType.heartSystem:
                infocReviveHearts += 1;
                break;
        }
    }

    /// <summary>
    /// Resets all three revive counters together, so they stay consistent with one another for the
    /// next round.
    /// </summary>
    public static void ClearReviveTimes() {
        infocRevive = 0;
        infocReviveCoins = 0;
        infocReviveHearts = 0;
    }

    /// <summary>
    /// Running diamond total for the current round, kept in memory only.
    /// </summary>
    private static int infocDiamonds = 0;

    public static int GetDiamondsGetsInThisRound() {
        return infocDiamonds;
    }

    /// <summary>
    /// Adds val as given, with no range check, so a negative val lowers the total.
    /// </summary>
    public static void IncreaseDiamondsGetsInThisRound(int val) {
        infocDiamonds += val;
    }

    public static void ClearDiamondsGetsInThisRound() {
        infocDiamonds = 0;
    }

    // dancingball_games_revive
    public static void Revive(int level, string level_name, string level_mode, ReviveAction action, int revive_time) {
        // revive_time is passed through as given; it is not read from the revive counters above.
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("level", level.ToString());
        keyValuePairs.Add("level_name", level_name);
        keyValuePairs.Add("level_mode", level_mode);
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("revive_time", revive_time.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_REVIVE, keyValuePairs);
    }

    // dancingball_games_purchase
    public static void Purchase(PurchaseItem item, PurchaseAction action, Scene scene, string remark = "", int order_time = 0, string order_token = "", string order_signature = "") {
        // The optional order fields default to an empty string and 0, so a display or click event
        // without an order still sends every key.
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("scene", ((int)scene).ToString());
        keyValuePairs.Add("item", ((int)item).ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("remark", remark);
        keyValuePairs.Add("order_time", order_time.ToString());
        keyValuePairs.Add("order_token", order_token);
        keyValuePairs.Add("order_signature", order_signature);
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_PURCHASE, keyValuePairs);

        // Prints each enum as both its name and its number, which makes the integer codes in the
        // sent event easy to match up. It runs only when the debug flag is set.
        if (PluginsBinding.Instance.galmelorDebug) {
            Debug.Log("Purchase ::: " + item + "(" + (int)item + "), " + action + "(" + (int)action + "), " + scene + "(" + (int)scene + "), " + remark);
        }
    }

    // dancingball_games_ads
    public static void Ads(AdsScene scene, AdsType ad_type, AdsAction action, bool commercial, int ad_times, string remark, int errorcode) {
        // The bool commercial is sent through bool.ToString, so it reads "True" or "False" rather
        // than an integer like the enum fields.
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("scene", ((int)scene).ToString());
        keyValuePairs.Add("ad_type", ((int)ad_type).ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("commercial", commercial.ToString());
        keyValuePairs.Add("ad_times", ad_times.ToString());
        keyValuePairs.Add("remark", remark);
        keyValuePairs.Add("errorcode", errorcode.ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_ADS, keyValuePairs);
    }
    /// <summary>
    /// Both source fields are always sent. A caller reporting a produce action would pass none (0)
    /// as the consume source, and the other way round.
    /// </summary>
    public static void CurrencyCirculation(CurrencyCirculationAction action, int number, CurrencyCirculationProduceSource produce_source, CurrencyCirculationConsumeSource consume_source) {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("number", number.ToString());
        keyValuePairs.Add("produce_source", ((int)produce_source).ToString());
        keyValuePairs.Add("consume_source", ((int)consume_source).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_CURRENCYCIRCULATION, keyValuePairs);
    }

    // dancingball_games_mainmenu
    public static void InterfaceClickLevels() {
        // Top-level menu clicks set the action and send setting_action as none (0). The settings
        // clicks further down do the reverse: InterfaceClickSounds, for example, sends action "0"
        // and setting_action "3".
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.levels).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickSkins() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.skins).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickLives() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.lives).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickDiamonds() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.diamonds).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickMissions() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.missions).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickSettings() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.setting).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.none).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    /// <summary>
    /// The settings clicks send action as none (0) and carry the choice only in setting_action.
    /// </summary>
    public static void InterfaceClickRestorePurchase() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.none).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.restorePurchase).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickMusic() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.none).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.music).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickSounds() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.none).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.sounds).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickLanguage() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.none).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.language).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickLeaderboards() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.none).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.leaderboards).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    public static void InterfaceClickTutorial() {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)MainMenuAction.none).ToString());
        keyValuePairs.Add("setting_action", ((int)MainMenuSettingsAction.tutorial).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_MAINMENU, keyValuePairs);
    }

    /// <summary>
    /// Maps the current board to the purchase scene. While a purchase is in progress
    /// (waitingForIAP), it looks at the board shown before that instead. currencyShop gives shop
    /// (1), continueFromCheckpoint gives revivePage (3), and every other board gives mainOrEvent
    /// (2).
    /// </summary>
    public static Scene GetPurchaseScene() {
        var lastBoard = BoardManager.Instance.currentBoard;
        if (lastBoard == BoardManager.Board.waitingForIAP) {
            lastBoard = BoardManager.Instance.GetLastBoard();
        }

        if (lastBoard == BoardManager.Board.currencyShop) {
            return Scene.shop;
        } else if (lastBoard == BoardManager.Board.continueFromCheckpoint) {
            return Scene.revivePage;
        } else {
            return Scene.mainOrEvent;
        }
    }

    // dancingball_games_lottery
    public static void LotterySystem(int player_level, LotterySystemAction action, string itemName = "") {
        // itemName is sent under the key "fragment" and is empty when omitted.
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("fragment", itemName);
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_LOTTERY, keyValuePairs);
    }

    // dancingball_games_share
    public static void ShareSystem(int player_level, ShareItem item, string itemName = "") {
        // Sent under the DANCINGBALL_SHARE_SYSTEM name, with itemName reported as "description".
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("player_level", player_level.ToString());
        keyValuePairs.Add("item", ((int)item).ToString());
        keyValuePairs.Add("description", itemName);
        BELNERENProvider.SendEvent(DANCINGBALL_SHARE_SYSTEM, keyValuePairs);
    }

    /// <summary>
    /// Sends only the uptime and the action's integer value.
    /// </summary>
    public static void LuckyboxSystem(LuckyboxSystemAction action) {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_LUCKYBOX, keyValuePairs);
    }

    /// <summary>
    /// Each of the three enums goes out as its own integer field, so one activity event records
    /// which activity, how its page was opened and which control was used.
    /// </summary>
    public static void GameActivitySystem(GameActivity activity, GameActivityAction action, GameActivityScene scene) {
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        keyValuePairs.Add("uptime", getUnixTimestamp().ToString());
        keyValuePairs.Add("activity", ((int)activity).ToString());
        keyValuePairs.Add("action", ((int)action).ToString());
        keyValuePairs.Add("scene", ((int)scene).ToString());
        BELNERENProvider.SendEvent(DANCINGBALL_GAMES_ACTIVITY, keyValuePairs);
    }

}
