/*
 * Exposes game tuning values as static read-only properties backed by remote configuration. On
 * every read, each getter checks that PluginManager reports itself ready, fetches the string
 * stored under a key, and parses it with int.Parse or bool.Parse. If the manager is not ready, or
 * the fetch or parse throws, the exception is swallowed and the hard-coded value on the getter's
 * last line is returned. Nothing is cached, so a value can change between reads once remote
 * parameters become available.
 */
using UnityEngine;

public class ParametersFromConfig {
    #region GAME
    /// <summary>
    /// For properties already starting with GAME_, the remote key is the name with a leading
    /// underscore; for the others, the key is the name prefixed with _GAME_.
    /// </summary>
    public static int GAME_START_ENERGY {
        get {
            try {
                // A null, blank or non-integer value such as "15.0" makes int.Parse throw, which
                // lands in the empty catch.
                if(PluginManager.IsPluginManagerReady) {
                    // Returning inside try means a parsed value bypasses the fallback; only an
                    // exception or an unready manager reaches it.
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_START_ENERGY" ) );
                }
            }
            catch(System.Exception) {
            }
            return 15;
        }
    }

    public static int GAME_ENERGY_INCREASE_INTERVAL_IN_SEC {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_ENERGY_INCREASE_INTERVAL_IN_SEC" ) );
                }
            }
            catch(System.Exception) {
            }
            // Fallback of 120 seconds, i.e. two minutes.
            return 120;
        }
    }

    public static int GAME_NEW_MISSIONS_INTERVAL_IN_MIN {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_NEW_MISSIONS_INTERVAL_IN_MIN" ) );
                }
            }
            catch(System.Exception) {
            }
            // 480 minutes, i.e. eight hours.
            return 8 * 60;
        }
    }

    /// <summary>
    /// The key carries a _GAME_ prefix that the property name lacks, as does every key from here
    /// down.
    /// </summary>
    public static int PRIZE_FOR_REFILL_WITH_DIAMONDS {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_PRIZE_FOR_REFILL_WITH_DIAMONDS" ) );
                }
            }
            catch(System.Exception) {
            }
            return 100;
        }
    }
    public static int NUMBER_OF_BALLS_REFILL_BY_DIAMONDS {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    // A failure on one key affects only that property; the others still read their
                    // own remote values.
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_NUMBER_OF_BALLS_REFILL_BY_DIAMONDS" ) );
                }
            }
            catch(System.Exception) {
            }
            return 5;
        }
    }
    public static int NUMBER_OF_BALLS_REFILL_BY_VIDEO {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_NUMBER_OF_BALLS_REFILL_BY_VIDEO" ) );
                }
            }
            catch(System.Exception) {
            }
            return 10;
        }
    }
    public static bool SHOW_REFILL_BY_VIDEO {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    // bool.Parse accepts only true or false, case-insensitively and with
                    // surrounding whitespace. Values such as 1 or yes throw and yield the
                    // fallback.
                    return bool.Parse(PluginManager.GetRemoteParameter( "_GAME_SHOW_REFILL_BY_VIDEO" ) );
                }
            }
            catch(System.Exception) {
            }
            // Like every SHOW_ property except SHOW_THIS_TIME_ON_US, this falls back to false.
            return false;
        }
    }
    public static int AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER" ) );
                }
            }
            catch(System.Exception) {
            }
            return 1;
        }
    }
    public static bool SHOW_REFILL_BY_DIAMONDS {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return bool.Parse(PluginManager.GetRemoteParameter( "_GAME_SHOW_REFILL_BY_DIAMONDS" ) );
                }
            }
            catch(System.Exception) {
            }
            return false;
        }
    }
    public static bool SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return bool.Parse(PluginManager.GetRemoteParameter( "_GAME_SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO" ) );
                }
            }
            catch(System.Exception) {
            }
            return false;
        }
    }
    public static bool SHOW_ADD_DIAMONDS_BY_VIDEO {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return bool.Parse(PluginManager.GetRemoteParameter( "_GAME_SHOW_ADD_DIAMONDS_BY_VIDEO" ) );
                }
            }
            catch(System.Exception) {
            }
            return false;
        }
    }

    public static int COINS_AMOUNT_FOR_VIDEO_WATCH {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_COINS_AMOUNT_FOR_VIDEO_WATCH" ) );
                }
            }
            catch(System.Exception) {
            }
            return 2;
        }
    }
    /// <summary>
    /// Each of the three per-day video limits reads its own key and falls back to 5 independently.
    /// </summary>
    public static int VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY" ) );
                }
            }
            catch(System.Exception) {
            }
            return 5;
        }
    }
    public static int VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY" ) );
                }
            }
            catch(System.Exception) {
            }
            return 5;
        }
    }
    public static int NUMBER_OF_KEYS_ADD_BY_VIDEO {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_NUMBER_OF_KEYS_ADD_BY_VIDEO" ) );
                }
            }
            catch(System.Exception) {
            }
            return 2;
        }
    }
    public static int HEARTS_AMOUNT_FOR_VIDEO_WATCH {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_HEARTS_AMOUNT_FOR_VIDEO_WATCH" ) );
                }
            }
            catch(System.Exception) {
            }
            return 1;
        }
    }
    public static int VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY" ) );
                }
            }
            catch(System.Exception) {
            }
            return 5;
        }
    }
    public static int DAILY_FREE_HEARTS {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_DAILY_FREE_HEARTS" ) );
                }
            }
            catch(System.Exception) {
            }
            return 5;
        }
    }
    public static bool DISABLE_SPECIAL_OFFER {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return bool.Parse(PluginManager.GetRemoteParameter( "_GAME_DISABLE_SPECIAL_OFFER" ) );
                }
            }
            catch(System.Exception) {
            }
            return false;
        }
    }
    public static bool SHOW_THIS_TIME_ON_US {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    return bool.Parse(PluginManager.GetRemoteParameter( "_GAME_SHOW_THIS_TIME_ON_US" ) );
                }
            }
            catch(System.Exception) {
            }
            // The only boolean property here whose fallback is true.
            return true;
        }
    }
    public static int MAX_REVIVES_PER_ONE_GAME_NEW {
        get {
            try {
                if(PluginManager.IsPluginManagerReady) {
                    // The key keeps the _NEW suffix from the property name, so a remote entry
                    // without it is not read.
                    return int.Parse(PluginManager.GetRemoteParameter( "_GAME_MAX_REVIVES_PER_ONE_GAME_NEW" ) );
                }
            }
            catch(System.Exception) {
            }
            return 2;
        }
    }


    #endregion
}
