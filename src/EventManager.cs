using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's GameAnalytics wrapper. Each call is reported through BELNERENProvider.SendEvent, one
/// category per kind of event, with enum arguments sent as their member names.
/// </summary>
public static class EventManager
{

    /// <summary>
    /// Category of the currency source/sink reports sent by LogResourcessEvent.
    /// </summary>
    public const string GA_RESOURCE_EVENT = "ga_resource";
    /// <summary>
    /// Category of the design (button tap) reports sent by TrackGAEvent.
    /// </summary>
    public const string GA_DESIGN_EVENT = "ga_design";

    /// <summary>
    /// Design events: taps on the energy board.
    /// </summary>
    public enum GAEventType
    {
        ScrEnergy_Video_Tap,
        ScrEnergy_Buy_Tap,
        ScrEnergy_Infinite_Tap,
        ScrEnergy_Diamonds_Purchased
    }

    /// <summary>
    /// Where a resource came from or went to, reported as the GameAnalytics item type.
    /// </summary>
    public enum ResourceItemType
    {
        progression,
        Gameplay,
        Recorvery,
        ADS,
        IAP,
        Diamonds,
        Energy_Buy
    }

    /// <summary>
    /// What exactly produced or consumed a resource, reported as the GameAnalytics item id.
    /// </summary>
    public enum ResourceItemID
    {
        crown_bonus,
        perfect_bonus,
        in_game_diamond_collect,
        Lost_Game,
        Wait_Time,
        Watch_Video,
        Energy_Pack,
        Energy_Buy
    }

    /// <summary>
    /// Reports an amount of a currency gained (Source) or spent (Sink), with its item type and id.
    /// </summary>
    public static void LogResourcessEvent(GACurrencyDef currency, GAResourceFlowType flow, ResourceItemType itemType, ResourceItemID itemId, int amount)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("currency", currency.ToString());
        parameters.Add("flow", flow.ToString());
        parameters.Add("item_type", itemType.ToString());
        parameters.Add("item_id", itemId.ToString());
        parameters.Add("amount", amount.ToString());
        BELNERENProvider.SendEvent(GA_RESOURCE_EVENT, parameters);
    }

    /// <summary>
    /// Reports a design event by its name.
    /// </summary>
    public static void TrackGAEvent(GAEventType eventType)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("event", eventType.ToString());
        BELNERENProvider.SendEvent(GA_DESIGN_EVENT, parameters);
    }
}
