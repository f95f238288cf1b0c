/*
 * Shows one shield in the collection list in one of three states: not owned, owned, or equipped.
 * The state is derived from the save data and the currently equipped id. Init reads the config
 * once, and RefreshView recomputes the state whenever ownership or equipment changes. The icon
 * sprites load lazily from Resources and are then cached per cell.
 */
using DG.Tweening;
using TMPro;
using ZALRIZA;
using UnityEngine;
using UnityEngine.UI;

public class ShieldCell : MonoBehaviour
{
    public Image Bg;
    public GameObject IconForeObj1;
    public GameObject IconForeObj2;
    public GameObject IconForeObj3;
    public GameObject BtnLockObj;
    public GameObject EquipBtnObj;
    public GameObject EquipNoBtnObj;
    public TextMeshProUGUI NameTxt;
    public TextMeshProUGUI DescTxt;
    public Image Icon;
    public Animator UnlockAnim;

    private ShieldData _data;
    private ShieldConfigData _configData;
    private Sprite _lockSprite;
    private Sprite _unlockSprite;

    public void Init(ShieldData data)
    {
        _data = data;
        // The config is looked up by the same id as the save entry and kept for the cell's name
        // and description.
        _configData = EquipmentDataManager.Instance.GetShieldConfigData(_data.Id);
        RefreshView();
        // RefreshView runs first, so the native size is taken from the sprite matching the current
        // state.
        Icon.SetNativeSize();
        NameTxt.text = _configData.Name;
        // A BraveHits value of 3 reads "Braves 3 hits".
        DescTxt.text = "Braves " + _configData.BraveHits + " hits";
    }

    public void RefreshView()
    {
        // A negative count means the shield is not owned (1). Otherwise the cell shows equipped
        // (3) when the id matches DataManager.ShieldId, and owned (2) when it does not.
        SetStatus(_data.Count < 0 ? 1 : DataManager.Instance.ShieldId == _data.Id ? 3 : 2);
    }

    /// <summary>
    /// 1=未获得 2=已获得 3=当前装备
    /// </summary>
    private void SetStatus(int status)
    {
        if (status == 1)
        {
            Bg.color=new Color(0.4117647f,0.4117647f,0.4117647f);
            IconForeObj1.SetActive(true);
            IconForeObj2.SetActive(false);
            IconForeObj3.SetActive(false);
            BtnLockObj.SetActive(true);
            EquipBtnObj.SetActive(false);
            EquipNoBtnObj.SetActive(false);

            if (!_lockSprite)
            {
                // Loaded only on the first use; shield 4 uses the path "EquipmentIcon/Shield/4_2".
                _lockSprite = Resources.Load<Sprite>("EquipmentIcon/Shield/"+_data.Id+"_2");
            }
            Icon.sprite = _lockSprite;
        }
        else if (status == 3)
        {
            Bg.color=new Color(0.08235294f,0.7529412f,0.3019608f);
            IconForeObj1.SetActive(false);
            IconForeObj2.SetActive(false);
            IconForeObj3.SetActive(true);
            BtnLockObj.SetActive(false);
            EquipBtnObj.SetActive(false);
            EquipNoBtnObj.SetActive(true);
        }
        else
        {
            Bg.color=new Color(0.30588236f,0.42352942f,0.62352943f);
            IconForeObj1.SetActive(false);
            IconForeObj2.SetActive(true);
            IconForeObj3.SetActive(false);
            BtnLockObj.SetActive(false);
            EquipBtnObj.SetActive(true);
            EquipNoBtnObj.SetActive(false);
        }
        // Both owned states share the "_1" sprite, which is likewise loaded once per cell.
        if (status != 1)
        {
            if (!_unlockSprite)
            {
                _unlockSprite = Resources.Load<Sprite>("EquipmentIcon/Shield/"+_data.Id+"_1");
            }
            Icon.sprite = _unlockSprite;    
        }
    }

    public void OnClickEquip()
    {
        DataManager.Instance.ChangeShield(_data.Id);
    }

    public void OnClickEquipNo()
    {
        // Passing 0 instead of this shield's id unequips it.
        DataManager.Instance.ChangeShield(0);
    }

    public void PlayUnlockAnim()
    {
        // Only enables the Animator; the state change waits for PlayUnlockAnimEnd.
        UnlockAnim.enabled = true;
    }

    //方便动画调用
    public void PlayUnlockAnimEnd()
    {
        RefreshView();
    }
}
