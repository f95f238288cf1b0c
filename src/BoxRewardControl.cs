/*
 * The box reward screen: lists the weapons drawn from a box. They were added to the collection when
 * the box was drawn, so closing the screen only hides it.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class BoxRewardControl : MonoBehaviour
{
    public TextMeshProUGUI RewardTxt;

    public static BoxRewardControl Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        Hide();
    }

    /// <summary>
    /// isFree is true for a box that cost no gold; the shop's bought box passes false, and both are
    /// shown alike.
    /// </summary>
    public void Show(List<int> weaponIds, bool isFree)
    {
        RewardTxt.text = string.Join("\n", weaponIds.Select(id => EquipmentDataManager.Instance.GetWeaponConfigData(id).Name));
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
