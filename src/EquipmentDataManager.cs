/*
 * Keeps the weapon and shield collections: the config tables, what the player owns, weapon levels
 * and "new" tags, all saved to PlayerPrefs. A weapon or shield whose Count is negative is not
 * owned; the first copy found brings Count to 0, and each further copy adds one. A weapon levels
 * up by spending LevelUpNeedCount copies and the gold for its level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponConfigData
{
    public int Id;
    public string Name;
    /// <summary>Damage at level 1, and what each further level adds.</summary>
    public int Damage;
    public int LevelDamage;
}

public class WeaponData
{
    public int Id;
    public int Count;
    public int Level;
    /// <summary>0 no tag, 1 newly found and not yet seen in the list, 2 seen.</summary>
    public int Tag;

    public bool IsMaxLevel => Level > EquipmentDataManager.WeaponLevelUpNeedGold.Length;

    /// <summary>Copies spent on the next level; read only below the max level.</summary>
    public int LevelUpNeedCount => EquipmentDataManager.WeaponLevelUpNeedCount[Level - 1];

    /// <summary>Enough copies and gold for the next level.</summary>
    public bool IsCanLevelUp => !IsMaxLevel && Count >= LevelUpNeedCount && DataManager.Instance.Gold >= EquipmentDataManager.WeaponLevelUpNeedGold[Level - 1];
}

public class ShieldConfigData
{
    public int Id;
    public string Name;
    public int BraveHits;
    /// <summary>Chance of being drawn, relative to the other missing shields.</summary>
    public int Weight;
}

public class ShieldData
{
    public int Id;
    public int Count;
}

public class EquipmentSaveData<T>
{
    public List<T> DataList = new List<T>();
}

public class EquipmentDataManager : MonoBehaviour
{
    /// <summary>Copies and gold spent to leave levels 1 to 4; level 5 is the max.</summary>
    public static readonly int[] WeaponLevelUpNeedCount = { 2, 4, 8, 16 };
    public static readonly int[] WeaponLevelUpNeedGold = { 100, 300, 600, 1000 };

    private static readonly WeaponConfigData[] _weaponConfigs =
    {
        new WeaponConfigData { Id = 1, Name = "Short Sword", Damage = 10, LevelDamage = 3 },
        new WeaponConfigData { Id = 2, Name = "Hand Axe", Damage = 14, LevelDamage = 4 },
        new WeaponConfigData { Id = 3, Name = "Spear", Damage = 18, LevelDamage = 5 },
        new WeaponConfigData { Id = 4, Name = "War Hammer", Damage = 24, LevelDamage = 6 },
        new WeaponConfigData { Id = 5, Name = "Great Sword", Damage = 30, LevelDamage = 8 },
        new WeaponConfigData { Id = 6, Name = "Dragon Blade", Damage = 40, LevelDamage = 10 }
    };

    private static readonly ShieldConfigData[] _shieldConfigs =
    {
        new ShieldConfigData { Id = 1, Name = "Wooden Shield", BraveHits = 1, Weight = 5 },
        new ShieldConfigData { Id = 2, Name = "Iron Buckler", BraveHits = 2, Weight = 4 },
        new ShieldConfigData { Id = 3, Name = "Knight Shield", BraveHits = 3, Weight = 3 },
        new ShieldConfigData { Id = 4, Name = "Tower Shield", BraveHits = 4, Weight = 2 },
        new ShieldConfigData { Id = 5, Name = "Aegis", BraveHits = 5, Weight = 1 }
    };

    public static EquipmentDataManager Instance { get; private set; }

    public EquipmentSaveData<WeaponData> WeaponSaveData { get; } = new EquipmentSaveData<WeaponData>();
    public EquipmentSaveData<ShieldData> ShieldSaveData { get; } = new EquipmentSaveData<ShieldData>();

    private void Awake()
    {
        Instance = this;
        foreach (var config in _weaponConfigs)
        {
            // Saved as "count,level,tag"; the first weapon is owned from the start.
            var save = PlayerPrefs.GetString("Weapon" + config.Id, config.Id == 1 ? "0,1,0" : "-1,1,0").Split(',');
            WeaponSaveData.DataList.Add(new WeaponData { Id = config.Id, Count = int.Parse(save[0]), Level = int.Parse(save[1]), Tag = int.Parse(save[2]) });
        }
        foreach (var config in _shieldConfigs)
        {
            ShieldSaveData.DataList.Add(new ShieldData { Id = config.Id, Count = PlayerPrefs.GetInt("Shield" + config.Id, -1) });
        }
    }

    public WeaponConfigData GetWeaponConfigData(int id)
    {
        return _weaponConfigs.First(config => config.Id == id);
    }

    public ShieldConfigData GetShieldConfigData(int id)
    {
        return _shieldConfigs.First(config => config.Id == id);
    }

    private WeaponData GetWeaponData(int id)
    {
        return WeaponSaveData.DataList.First(data => data.Id == id);
    }

    private void SaveWeapon(WeaponData data)
    {
        PlayerPrefs.SetString("Weapon" + data.Id, data.Count + "," + data.Level + "," + data.Tag);
    }

    /// <summary>The weapon's damage at a level; -1 means its current level.</summary>
    public int GetOneWeaponDamage(int id, int level)
    {
        var config = GetWeaponConfigData(id);
        return config.Damage + config.LevelDamage * ((level < 0 ? GetWeaponData(id).Level : level) - 1);
    }

    /// <summary>Spends the copies and gold for the next level; false when they are not enough.</summary>
    public bool WeaponLevelUp(int id)
    {
        var data = GetWeaponData(id);
        if (!data.IsCanLevelUp)
        {
            return false;
        }
        var needGold = WeaponLevelUpNeedGold[data.Level - 1];
        data.Count -= data.LevelUpNeedCount;
        data.Level++;
        SaveWeapon(data);
        DataManager.Instance.ChangeGold(-needGold);
        EquipmentView.Instance.RefreshGold();
        return true;
    }

    /// <summary>
    /// Opens a box of the given rank: rank copies of weapons, each weapon equally likely, added to
    /// the collection. A weapon found for the first time gets the "new" tag. Returns the ids drawn.
    /// </summary>
    public List<int> GetWeaponOpenBox(int rank)
    {
        var list = new List<int>();
        for (int i = 0; i < rank; i++)
        {
            var data = WeaponSaveData.DataList[Random.Range(0, WeaponSaveData.DataList.Count)];
            if (data.Count < 0)
            {
                data.Tag = 1;
            }
            data.Count++;
            SaveWeapon(data);
            list.Add(data.Id);
        }
        return list;
    }

    public bool IsShowNewTagWeapon(int id)
    {
        return GetWeaponData(id).Tag == 1;
    }

    public void ChangeWeaponTag(int id, int tag)
    {
        var data = GetWeaponData(id);
        data.Tag = tag;
        SaveWeapon(data);
    }

    /// <summary>True while some weapon is newly found and not yet seen.</summary>
    public bool IsShowNewTag()
    {
        return WeaponSaveData.DataList.Any(data => data.Tag == 1);
    }

    public bool IsShowCanLevelUpTag()
    {
        return WeaponSaveData.DataList.Any(data => data.IsCanLevelUp);
    }

    public List<int> ShieldNotGotIdList => ShieldSaveData.DataList.Where(data => data.Count < 0).Select(data => data.Id).ToList();

    public bool IsAllShieldGot => ShieldNotGotIdList.Count == 0;

    public void ShieldAddCount(int id, int count)
    {
        var data = ShieldSaveData.DataList.First(shield => shield.Id == id);
        data.Count += count;
        PlayerPrefs.SetInt("Shield" + id, data.Count);
    }
}
