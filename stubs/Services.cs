/*
 * Stand-ins for the outside services the UI calls: the ad network (AdsManager), analytics
 * (StatsManager), the leaderboard (GameCenterManager) and the app store (IOSPurchaseManager).
 * None of them is reachable here. Ads are taken as loaded unless the host says otherwise, and a
 * rewarded video rewards only when one is loaded; the store never completes a purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZALRIZA
{
    public class AdsManager
    {
        public static AdsManager Instance { get; private set; } = new AdsManager();

        public bool IsLoadRewardedVideoComplete = true;

        /// <summary>Plays the video and reports whether it earned the reward.</summary>
        public void ShowRewardedInterstitial(Action<bool> callBack)
        {
            Debug.Log("Ads: rewarded video");
            callBack(IsLoadRewardedVideoComplete);
        }

        public void ShowInterstitial()
        {
            Debug.Log("Ads: interstitial");
        }
    }

    public class StatsManager
    {
        public static StatsManager Instance { get; private set; } = new StatsManager();

        public void LogEvent(string eventName)
        {
            Debug.Log("Stats: " + eventName);
        }

        public void LogEvent2(string eventName, Dictionary<string, object> parameters)
        {
            Debug.Log("Stats: " + eventName);
        }
    }

    public class GameCenterManager
    {
        public static GameCenterManager Instance { get; private set; } = new GameCenterManager();

        public void OpenRankList()
        {
            Debug.Log("Leaderboard: not available");
        }
    }
}

/// <summary>The app store: no store is reachable, so every purchase and restore stays unpaid.</summary>
public class IOSPurchaseManager
{
    public static IOSPurchaseManager Instance { get; private set; } = new IOSPurchaseManager();

    public void PurchaseShop(string productId)
    {
        Debug.Log("Store: " + productId + " not purchased");
    }

    public void RestorePurchases()
    {
        Debug.Log("Store: nothing to restore");
    }
}
