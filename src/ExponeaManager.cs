using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's Exponea wrapper. Each call is reported through BELNERENProvider.SendEvent, one
/// category per kind of call, with enum arguments sent as their member names. It also holds the
/// parameters of the level that is ending (endLevelParameters), read by the game-over messages.
/// </summary>
public class ExponeaManager : MonoBehaviour
{
    private static ExponeaManager instance = null;
    public static ExponeaManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(ExponeaManager)) as ExponeaManager;
            return instance;
        }
    }

    /// <summary>
    /// Category of the player state updates sent by UpdateGameState.
    /// </summary>
    public const string EXPONEA_GAME_STATE = "exponea_game_state";
    /// <summary>
    /// Category of the plain events sent by TrackEvent.
    /// </summary>
    public const string EXPONEA_EVENT = "exponea_event";
    /// <summary>
    /// Category of the rewards sent by TrackRewardEvent.
    /// </summary>
    public const string EXPONEA_REWARD = "exponea_reward";
    /// <summary>
    /// Category of the payments in a virtual currency sent by TrackVirtualPaymentEvent.
    /// </summary>
    public const string EXPONEA_VIRTUAL_PAYMENT = "exponea_virtual_payment";

    /// <summary>
    /// Player state values kept by Exponea. life_balance is the energy count, -1 while infinite.
    /// </summary>
    public enum GameStateParameters
    {
        life_balance
    }

    public enum Event
    {
        run_out_of_lives
    }

    public enum RewardName
    {
        diamonds
    }

    public enum RewardCauseType
    {
        level_crown,
        level_perfect_combo,
        level_progression
    }

    public enum CauseOfResourcesSpend
    {
        energy_board
    }

    public enum TypeOfResourcesSpend
    {
        diamonds
    }

    /// <summary>
    /// What is known about the level that is ending.
    /// </summary>
    [System.Serializable]
    public class EndLevelParameters
    {
        /// <summary>
        /// none (the default) until a cause is set.
        /// </summary>
        public enum DeathCause
        {
            none,
            level_completed,
            tower_hole,
            quit,
            missed_barrier,
            missed_jump,
            missed_teleport,
            missed_turn,
            unnecessary_tap
        }

        public DeathCause deathCause = DeathCause.none;
    }

    public EndLevelParameters endLevelParameters = new EndLevelParameters();

    /// <summary>
    /// Reports the new value of a player state parameter.
    /// </summary>
    public void UpdateGameState(GameStateParameters parameter, int value)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("parameter", parameter.ToString());
        parameters.Add("value", value.ToString());
        BELNERENProvider.SendEvent(EXPONEA_GAME_STATE, parameters);
    }

    /// <summary>
    /// Reports an event by its name.
    /// </summary>
    public void TrackEvent(Event exponeaEvent)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("event", exponeaEvent.ToString());
        BELNERENProvider.SendEvent(EXPONEA_EVENT, parameters);
    }

    /// <summary>
    /// Reports an amount of a reward given to the player and why.
    /// </summary>
    public void TrackRewardEvent(RewardName reward, RewardCauseType cause, int amount)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("reward", reward.ToString());
        parameters.Add("cause", cause.ToString());
        parameters.Add("amount", amount.ToString());
        BELNERENProvider.SendEvent(EXPONEA_REWARD, parameters);
    }

    /// <summary>
    /// Reports a purchase paid in a virtual currency: what was bought, where, its price and the
    /// currency spent.
    /// </summary>
    public void TrackVirtualPaymentEvent(string itemName, CauseOfResourcesSpend cause, int price, TypeOfResourcesSpend currency)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("item", itemName);
        parameters.Add("cause", cause.ToString());
        parameters.Add("price", price.ToString());
        parameters.Add("currency", currency.ToString());
        BELNERENProvider.SendEvent(EXPONEA_VIRTUAL_PAYMENT, parameters);
    }
}
