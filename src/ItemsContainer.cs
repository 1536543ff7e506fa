/*
 * ScriptableObject asset that holds the lists of cosmetic ball and hat items.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsContainer : ScriptableObject 
{
    #region Members Structure

    public List<CosmeticItem> balls;
    public List<CosmeticItem> hats;
    #endregion
}
