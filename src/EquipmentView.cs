/*
 * The equipment screen, opened from the start screen (Show(0)) or from the success banner in play
 * (Show(1)). It holds the weapon and shield lists behind two tabs and the weapon level-up popup,
 * shows the gold, and steps the weapon list every frame. Hide slides the panel down and gives the
 * screen it came from its hidden parts back.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EquipmentView : MonoBehaviour
{
    public Transform ContentTrans;
    public TextMeshProUGUI GoldTxt;
    public WeaponView WeaponView;
    public ShieldView ShieldView;
    public WeaponLevelUpView WeaponLevelUpView;

    public static EquipmentView Instance { get; private set; }

    /// <summary>
    /// 0 when opened from the start screen, 1 from the play screen.
    /// </summary>
    private int _from;

    private void Awake()
    {
        Instance = this;
        WeaponView.Init();
        ShieldView.Init();
        WeaponLevelUpView.Init();
        gameObject.SetActive(false);
    }

    public void Show(int from)
    {
        _from = from;
        ContentTrans.DOKill();
        ContentTrans.localPosition = Vector3.zero;
        gameObject.SetActive(true);
        // Boxes may have brought new weapons since the lists were last drawn.
        WeaponView.RefreshView();
        ShieldView.RefreshView();
        RefreshGold();
        OnClickWeaponTab();
    }

    public void Hide()
    {
        if (_from == 1)
        {
            PlayView.Instance.EquipmentViewHideStart();
        }
        WeaponLevelUpView.Hide();
        ContentTrans.DOLocalMoveY(-AdjustScreenControl.TrueHeight, 0.3f).onComplete = () =>
        {
            gameObject.SetActive(false);
            if (_from == 1)
            {
                PlayView.Instance.EquipmentViewHideEnd();
            }
            else
            {
                StartView.Instance.ShowOrHideChildren(true);
            }
        };
    }

    public void RefreshGold()
    {
        GoldTxt.text = DataManager.Instance.Gold.ToString();
        ShieldView.RefreshBuyCell();
    }

    public void OnClickWeaponTab()
    {
        ShieldView.Hide();
        WeaponView.Show();
    }

    public void OnClickShieldTab()
    {
        WeaponView.Hide();
        ShieldView.Show();
    }

    private void Update()
    {
        WeaponView.FrameUpdate();
    }
}
