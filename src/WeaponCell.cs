/*
 * Shows one weapon in the equipment list, in one of three states: locked, owned, or equipped. Init
 * stores the weapon's save and config data and draws the cell. After a level-up from
 * WeaponLevelUpView, a callback refreshes the level and count and starts a damage roll.
 * FrameUpdate, called every frame by the owning list, advances that roll. SetIsLooked, driven by
 * the list's scroll check, shows the "new" badge the first time the cell scrolls into view and
 * tells EquipmentDataManager it has been seen.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponCell : MonoBehaviour
{
    public Image Bg;
    public GameObject IconForeObj1;
    public GameObject IconForeObj2;
    public GameObject IconForeObj3;
    public GameObject BtnLockObj;
    public GameObject EquipBtnObj;
    public GameObject EquipedTxtObj;
    public TextMeshProUGUI NameTxt;
    public TextMeshProUGUI DescTxt;
    
    public Image IconBg;
    public Image Icon;
    public GameObject LevelObj;
    public TextMeshProUGUI LevelTxt;
    public TextMeshProUGUI CountTxt;
    public GameObject LevelUpObj;
    public GameObject LevelUpNormalObj;
    public GameObject LevelUpEquipedObj;
    public Button LevelUpBtn;
    public GameObject LevelUpEffectObj;
    
    public GameObject TagLevelUpObj;
    public GameObject TagNewObj;

    private WeaponData _data;
    private WeaponConfigData _configData;
    private Sprite _lockSprite;
    private Sprite _unlockSprite;
    
    private int _damage;
    /// <summary>
    /// Damage roll state. _rollValue climbs by _rollOffset each FrameUpdate until it reaches
    /// _damage.
    /// </summary>
    private bool _isStartRoll;
    private float _rollValue;
    private float _rollOffset;
    /// <summary>
    /// _isLooked is true while the cell counts as on screen. It stops the "new" badge check from
    /// repeating every frame.
    /// </summary>
    private bool _isLooked;

    public void Init(WeaponData data)
    {
        _data = data;
        _configData = EquipmentDataManager.Instance.GetWeaponConfigData(_data.Id);

        RefreshView();
        Icon.SetNativeSize();
        LevelUpEffectObj.SetActive(false);
    }

    public void RefreshView()
    {
        // A negative Count means locked (status 1). Otherwise, the weapon in DataManager decides
        // between equipped (3) and owned (2).
        SetStatus(_data.Count < 0 ? 1 : DataManager.Instance.WeaponId == _data.Id ? 3 : 2);
    }

    private void SetStatus(int status)
    {
        if (status == 1)
        {
            Bg.color = new Color(0.4117647f, 0.4117647f, 0.4117647f);
            IconForeObj1.SetActive(true);
            IconForeObj2.SetActive(false);
            IconForeObj3.SetActive(false);
            BtnLockObj.SetActive(true);
            EquipBtnObj.SetActive(false);
            EquipedTxtObj.SetActive(false);
            NameTxt.text = "??????";
            DescTxt.text = "Damage ???";
            // Each sprite is loaded once and cached for later refreshes.
            if (!_lockSprite)
            {
                _lockSprite = Resources.Load<Sprite>("EquipmentIcon/Weapon/" + _data.Id + "_3");
            }

            Icon.sprite = _lockSprite;

            LevelObj.SetActive(false);
            LevelTxt.text = string.Empty;
            CountTxt.text = string.Empty;
            
            LevelUpObj.SetActive(false);
            // A locked cell cannot open the level-up view. RefreshCount turns the button back on
            // once the weapon is owned.
            LevelUpBtn.enabled = false;
        }
        else
        {
            if (status == 3)
            {
                Bg.color = new Color(0.08235294f, 0.7529412f, 0.3019608f);
                IconForeObj1.SetActive(false);
                IconForeObj2.SetActive(false);
                IconForeObj3.SetActive(true);
                BtnLockObj.SetActive(false);
                EquipBtnObj.SetActive(false);
                EquipedTxtObj.SetActive(true);
                
                
                LevelUpNormalObj.SetActive(false);
                LevelUpEquipedObj.SetActive(true);
            }
            else
            {
                Bg.color = new Color(0.30588236f, 0.42352942f, 0.62352943f);
                IconForeObj1.SetActive(false);
                IconForeObj2.SetActive(true);
                IconForeObj3.SetActive(false);
                BtnLockObj.SetActive(false);
                EquipBtnObj.SetActive(true);
                EquipedTxtObj.SetActive(false);
                
                LevelUpNormalObj.SetActive(true);
                LevelUpEquipedObj.SetActive(false);
            }

            NameTxt.text = _configData.Name;
            // _damage holds the damage shown now, and the next roll starts from it.
            _damage = EquipmentDataManager.Instance.GetOneWeaponDamage(_data.Id, -1);
            DescTxt.text = "Damage " + _damage;
            // A refresh cancels any roll in progress and shows the final damage at once.
            _isStartRoll = false;

            if (!_unlockSprite)
            {
                _unlockSprite = EquipmentResManager.Instance.GetWeaponIcon(_data.Id);
            }

            Icon.sprite = _unlockSprite;

            LevelObj.SetActive(true);
            RefreshLevel();
            
            RefreshCount();

        }
    }

    private void RefreshLevel()
    {
        LevelTxt.text = "Lv" + _data.Level;
    }

    private void RefreshCount()
    {
        var count = _data.Count;
        // At max level the count shows "/MAX" instead of the copies needed.
        if (_data.IsMaxLevel)
        {
            CountTxt.text = count + "/MAX";
        }
        else
        {
            CountTxt.text = count + "/" + _data.LevelUpNeedCount;
        }

        var isCanLevelUp = _data.IsCanLevelUp;
        LevelUpObj.SetActive(isCanLevelUp);
        LevelUpBtn.enabled = true;
        // The icon background is highlighted while a level-up is possible.
        IconBg.color = isCanLevelUp ? new Color(1f, 0.9764706f, 0.31764707f) : Color.white;
    }

    public void OnClickEquip()
    {
        DataManager.Instance.ChangeWeapon(_data.Id);
        TagNewObj.SetActive(false);
        RefreshTagObj();
    }

    public void OnClickLevelUp()
    {
        // WeaponLevelUpView runs this only after a level-up succeeds.
        System.Action callBack = () =>
        {
            RefreshLevel();
            RefreshCount();
            LevelUpEffectObj.SetActive(false);
            // Switching the effect off and on re-enables it even if it is already active, so it
            // plays again on repeated level-ups.
            LevelUpEffectObj.SetActive(true);
            Icon.transform.DOScale(1.3f, 0.17f).onComplete = () => Icon.transform.DOScale(1f, 0.17f);
            _rollValue = _damage;
            var temp = EquipmentDataManager.Instance.GetOneWeaponDamage(_data.Id, -1);
            // The damage rises over 12 frames. For example, from 100 to 136 gives 3 per frame. If
            // the damage is unchanged, the offset is 0 and the next FrameUpdate ends the roll at
            // once.
            _rollOffset = (temp - _damage) / 12f;
            _damage = temp;
            _isStartRoll = true;

            RefreshTagObj();
        };
        WeaponLevelUpView.Instance.Show(_data, _configData, callBack);
    }

    public void RefreshTagObj()
    {
        // The level-up badge is only updated while the "new" badge is hidden.
        if (!TagNewObj.activeSelf)
        {
            TagLevelUpObj.SetActive(_data.IsCanLevelUp);
        }
    }

    public void ResetIsLooked()
    {
        _isLooked = false;
    }
    public void SetIsLooked(bool isLooked)
    {
        // Repeated in-view calls do nothing until ResetIsLooked or an out-of-view call clears the
        // flag. Going out of view does not hide any badge.
        if (_isLooked && isLooked)
        {
            return;
        }

        _isLooked = isLooked;
        if (_isLooked)
        {
            var isShow = EquipmentDataManager.Instance.IsShowNewTagWeapon(_data.Id);
            TagNewObj.SetActive(isShow);
            RefreshTagObj();
            if (isShow)
            {
                // Once the "new" badge has been shown, the weapon's tag is changed to 2 in
                // EquipmentDataManager.
                EquipmentDataManager.Instance.ChangeWeaponTag(_data.Id, 2);
            }
        }
    }

    public void FrameUpdate()
    {
        if (!_isStartRoll)
        {
            return;
        }

        _rollValue += _rollOffset;
        // The roll stops when it reaches or passes the target, and the exact final value is shown.
        if (_rollValue >= _damage)
        {
            DescTxt.text = "Damage " + _damage;
            _isStartRoll = false;
        }
        else
        {
            DescTxt.text = "Damage " + (int) _rollValue;
        }
    }
}
