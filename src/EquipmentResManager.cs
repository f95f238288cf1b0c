/*
 * Loads the equipment art from Resources and keeps each loaded icon for later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentResManager : MonoBehaviour
{
    public static EquipmentResManager Instance { get; private set; }

    private readonly Dictionary<int, Sprite> _weaponIcons = new Dictionary<int, Sprite>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>The icon of an owned weapon, "EquipmentIcon/Weapon/{id}_1".</summary>
    public Sprite GetWeaponIcon(int id)
    {
        if (!_weaponIcons.TryGetValue(id, out var sprite))
        {
            sprite = Resources.Load<Sprite>("EquipmentIcon/Weapon/" + id + "_1");
            _weaponIcons[id] = sprite;
        }
        return sprite;
    }
}
