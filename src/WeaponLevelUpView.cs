/*
 * Popup for levelling up one weapon. Init must run first: it sets Instance, records the full width
 * of the copies bar and hides the view. Show takes the weapon's data and a callback, then
 * RefreshView fills in the level, damage gain, copies and gold cost. OnClickLevelUp asks
 * EquipmentDataManager to level the weapon, redraws, and runs the callback only when the level-up
 * succeeded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponLevelUpView : MonoBehaviour
{
    public Image Icon;
    public TextMeshProUGUI LevelTxt;
    public TextMeshProUGUI CountTxt;
    public RectTransform CountProgressCoverTrans;

    public TextMeshProUGUI NameTxt;
    public TextMeshProUGUI ValueTxt;
    public GameObject GoldObj;
    public TextMeshProUGUI GoldTxt;
    public GameObject BtnObj;
    public TextMeshProUGUI BtnTipTxt;
    public TextMeshProUGUI NoEnoughCountTxt;

    private float _defaultWidth;
    private Vector2 _size;

    private WeaponData _data;
    private WeaponConfigData _configData;
    private System.Action _callBack;
    
    public static WeaponLevelUpView Instance { get; private set; }

    public void Init()
    {
        Instance = this;
        // The full width read here scales the copies bar in RefreshView.
        _size = CountProgressCoverTrans.sizeDelta;
        _defaultWidth = _size.x;
        BtnTipTxt.raycastTarget = false;
        GoldTxt.raycastTarget = false;
        NoEnoughCountTxt.raycastTarget = false;
        gameObject.SetActive(false);
    }

    public void Show(WeaponData weaponData, WeaponConfigData configData, System.Action callBack)
    {
        _data = weaponData;
        _configData = configData;
        _callBack = callBack;

        Icon.sprite = EquipmentResManager.Instance.GetWeaponIcon(_data.Id);

        NameTxt.text = _configData.Name;
        RefreshView();
        gameObject.SetActive(true);

    }

    private void RefreshView()
    {
        LevelTxt.text = "Lv" + _data.Level;
        var damage = EquipmentDataManager.Instance.GetOneWeaponDamage(_data.Id,_data.Level);
        
        if (!_data.IsMaxLevel)
        {
            var damageNext = EquipmentDataManager.Instance.GetOneWeaponDamage(_data.Id, _data.Level + 1);
            // The red part shows the damage gained at the next level.
            ValueTxt.text = "Damage " + damage + "<#ff0000>(+" + (damageNext - damage) + ")</color>";
            var needCount = _data.LevelUpNeedCount;
            CountTxt.text = _data.Count + "/" + needCount;

            // Once the copies are enough, the bar is full and the gold cost decides whether the
            // button shows.
            if (_data.Count >= needCount)
            {
                _size.x = _defaultWidth;
                CountProgressCoverTrans.sizeDelta = _size;
                GoldObj.SetActive(true);
                // The gold table is indexed from zero, so a level 1 weapon uses entry 0.
                var needGold = EquipmentDataManager.WeaponLevelUpNeedGold[_data.Level - 1];
                GoldTxt.text = needGold.ToString();
                NoEnoughCountTxt.text = string.Empty;
                // The button only appears when the player has enough gold.
                BtnObj.SetActive(DataManager.Instance.Gold >= needGold);

            }
            else
            {
                // The cast keeps the division fractional. For example, 3 of 5 copies on a 300-wide
                // bar gives a width of 180.
                _size.x = (float) _data.Count / needCount * _defaultWidth;
                CountProgressCoverTrans.sizeDelta = _size;
                GoldObj.SetActive(false);
                NoEnoughCountTxt.text = "Find " + (needCount - _data.Count) + " more\n copies to LVL";
                BtnObj.SetActive(false);
            }
        }
        else
        {
            CountTxt.text = _data.Count + "/Max";
            ValueTxt.text = "Damage " + damage;
            _size.x = _defaultWidth;
            CountProgressCoverTrans.sizeDelta = _size;
            BtnObj.SetActive(false);
            GoldObj.SetActive(false);
            NoEnoughCountTxt.text = "MAX";
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Dropping the callback stops a later click from refreshing a cell for a closed popup.
        _callBack = null;
    }

    public void OnClickLevelUp()
    {
        var result = EquipmentDataManager.Instance.WeaponLevelUp(_data.Id);
        // The view is redrawn whether or not the level-up succeeded.
        RefreshView();
        if (result)
        {
            _callBack?.Invoke();
        }
    }

}
