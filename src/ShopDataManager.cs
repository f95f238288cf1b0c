/*
 * Tells which shop purchases the player owns. The app store saves a bought product under its
 * product id in PlayerPrefs; nothing here sets them.
 */
using UnityEngine;

public class ShopDataManager : MonoBehaviour
{
    public static ShopDataManager Instance { get; private set; }

    public bool IsBuyAds => PlayerPrefs.GetInt("com.galrivio.thewarrior.ads") == 1;
    public bool IsBuyGift => PlayerPrefs.GetInt("com.galrivio.thewarrior.gift") == 1;

    private void Awake()
    {
        Instance = this;
    }
}
