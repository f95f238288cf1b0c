/*
 * Holds the player's progress: gold, best and current score, level, and the equipped shield and
 * weapon, all kept in PlayerPrefs so they persist. The Change methods update a value and refresh
 * the views that show it.
 */
using System;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager Instance { get; private set; }

    public int Gold => PlayerPrefs.GetInt("Gold");
    public int MaxScore => PlayerPrefs.GetInt("MaxScore");
    public int CurScore => PlayerPrefs.GetInt("CurScore");
    /// <summary>0 when no shield is equipped.</summary>
    public int ShieldId => PlayerPrefs.GetInt("ShieldId");
    public int WeaponId => PlayerPrefs.GetInt("WeaponId", 1);

    /// <summary>The level being played, from 1; the combat raises it when a level is won.</summary>
    public int Level
    {
        get { return PlayerPrefs.GetInt("Level", 1); }
        set { PlayerPrefs.SetInt("Level", value); }
    }

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeGold(int addGold)
    {
        var oldGold = Gold;
        PlayerPrefs.SetInt("Gold", oldGold + addGold);
        StartView.Instance.RefreshGold(oldGold, addGold);
    }

    /// <summary>
    /// Adds to the current score, which never drops below zero, so int.MinValue clears it. A score
    /// above the best one becomes the new best.
    /// </summary>
    public void ChangeCurScore(int addScore)
    {
        var oldScore = CurScore;
        var score = (int)Math.Max(0, (long)oldScore + addScore);
        PlayerPrefs.SetInt("CurScore", score);
        if (score > MaxScore)
        {
            PlayerPrefs.SetInt("MaxScore", score);
        }
        StartView.Instance.RefreshCurScore(oldScore, addScore);
    }

    /// <summary>id 0 takes the shield off.</summary>
    public void ChangeShield(int id)
    {
        PlayerPrefs.SetInt("ShieldId", id);
        EquipmentView.Instance.ShieldView.RefreshView();
    }

    public void ChangeWeapon(int id)
    {
        PlayerPrefs.SetInt("WeaponId", id);
        EquipmentView.Instance.WeaponView.RefreshView();
    }
}
