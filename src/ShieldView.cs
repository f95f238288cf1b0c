/*
 * Builds the scrolling shield list and runs the 3000-gold random unlock. Init clones a template
 * cell per saved shield into a column 232 units apart. The list sits below a buy row that is
 * present only while some shield is still missing. OnClickBuy spends gold, draws a missing shield
 * by weight and removes the buy row if nothing is left. It then scrolls the unlocked cell into
 * view and plays its unlock animation.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using ZALRIZA;
using UnityEngine;
using UnityEngine.UI;

public class ShieldView : MonoBehaviour
{
    public Image BuyBgImg;
    public TextMeshProUGUI TitleTxt;
    public TextMeshProUGUI TitleTxt2;
    public TextMeshProUGUI GoldTxt;
    public GameObject CoinIconCanObj;
    public GameObject CoinIconNoObj;
    public Button BuyBtn;
    public GameObject CellObj;
    public RectTransform ContentTrans;
    public ScrollRect ScrollRect;

    private const int _BuyNeedGold = 3000;
    private List<ShieldCell> _cellList = new List<ShieldCell>();

    public void Init()
    {
        GoldTxt.text = _BuyNeedGold.ToString();

        //添加子项
        float _posY;
        // With the buy row present, the column starts at -242; without it, at -10. The 232-unit
        // gap equals one row, which RefreshBuyCellVisible relies on.
        if (EquipmentDataManager.Instance.IsAllShieldGot)
        {
            BuyBgImg.gameObject.SetActive(false);
            _posY = -10;
        }
        else
        {
            BuyBgImg.gameObject.SetActive(true);
            _posY = -242;
        }

        List<ShieldData> _list = EquipmentDataManager.Instance.ShieldSaveData.DataList;
        // Clones go under the template's own parent, and the template is hidden afterwards.
        Transform _trans = CellObj.transform.parent;
        for (int i = 0, _length = _list.Count; i < _length; i++)
        {
            GameObject _obj = Instantiate(CellObj, _trans);
            _obj.name = "Cell" + i;
            _obj.transform.localPosition = new Vector3(10, _posY - i * 232);
            ShieldCell _cell = _obj.GetComponent<ShieldCell>();
            _cell.Init(_list[i]);
            _cellList.Add(_cell);
        }

        CellObj.SetActive(false);

        // At least one shield entry is required here. For 5 shields with the buy row, the last
        // cell is at y -1170, giving a content height of 1170 + 222 + 5 = 1397.
        ContentTrans.sizeDelta = new Vector2(ContentTrans.sizeDelta.x,
            -_cellList[_cellList.Count - 1].transform.localPosition.y + 222 + 5);
    }

    public void RefreshBuyCell()
    {
        if (!BuyBgImg.gameObject.activeSelf)
        {
            return;
        }

        if (DataManager.Instance.Gold >= _BuyNeedGold)
        {
            BuyBgImg.color = new Color(0.6313726f, 0.52156866f, 0.7529412f);
            Color _color = Color.white;
            TitleTxt.color = _color;
            TitleTxt2.color = _color;
            GoldTxt.color = _color;
            CoinIconCanObj.SetActive(true);
            CoinIconNoObj.SetActive(false);
            // Enabling or disabling the Button component turns clicks on or off.
            BuyBtn.enabled = true;
        }
        else
        {
            BuyBgImg.color = new Color(0.64705884f, 0.5568628f, 0.6509804f);
            Color _color = new Color(0.75686276f, 0.75686276f, 0.75686276f);
            TitleTxt.color = _color;
            TitleTxt2.color = _color;
            GoldTxt.color = _color;
            CoinIconCanObj.SetActive(false);
            CoinIconNoObj.SetActive(true);
            BuyBtn.enabled = false;
        }
    }

    public void RefreshView()
    {
        for (int i = 0, _length = _cellList.Count; i < _length; i++)
        {
            _cellList[i].RefreshView();
        }
    }

    private void RefreshBuyCellVisible()
    {
        // Acts only after every shield is owned; it then removes the buy row and moves every cell
        // up one row.
        if (!EquipmentDataManager.Instance.IsAllShieldGot)
        {
            return;
        }

        BuyBgImg.gameObject.SetActive(false);
        for (int i = 0, _length = _cellList.Count; i < _length; i++)
        {
            Vector3 _localPos = _cellList[i].transform.localPosition;
            _localPos.y += 232;
            _cellList[i].transform.localPosition = _localPos;
        }

        ContentTrans.sizeDelta = new Vector2(ContentTrans.sizeDelta.x, ContentTrans.sizeDelta.y - 232);
    }

    public void OnClickBuy()
    {
        // Gold is checked again at click time and the row's affordability look is refreshed.
        if (DataManager.Instance.Gold < _BuyNeedGold)
        {
            RefreshBuyCell();
            return;
        }

        List<int> _idList = EquipmentDataManager.Instance.ShieldNotGotIdList;
        if (_idList.Count <= 0)
        {
            // When nothing is left to draw, the buy row is only removed.
            RefreshBuyCellVisible();
            return;
        }

        int _id = GetRandomShield(_idList);
        DataManager.Instance.ChangeGold(-_BuyNeedGold);
        EquipmentView.Instance.RefreshGold();
        EquipmentDataManager.Instance.ShieldAddCount(_id, 1);

        RefreshBuyCellVisible();
        // The scrollable distance is the content height minus the visible list height, measured as
        // the screen height less 297.
        float _maxBottom = ContentTrans.sizeDelta.y - (AdjustScreenControl.TrueHeight - 297);
        int _offsetCount = BuyBgImg.gameObject.activeSelf ? 1 : 2;
        // For id 3 with the buy row still shown and a scrollable distance of 1000, the position is
        // 1 - 2 * 232 / 1000 = 0.536, clamped to 0..1.
        float _index = Mathf.Clamp01(1 - (_id - _offsetCount) * 232 / _maxBottom);
        ScrollRect.DOVerticalNormalizedPos(_index, 0.5f).onComplete = delegate
        {
            // Shield ids are expected to start at 1 and follow the order of the save data list.
            _cellList[_id - 1].PlayUnlockAnim();
        };
    }

    //根据权重随机
    private int GetRandomShield(List<int> idList)
    {
        List<int> _tempList = new List<int>();
        int _totalWeight = 0;
        for (int i = 0, _length = idList.Count; i < _length; i++)
        {
            int _weight = EquipmentDataManager.Instance.GetShieldConfigData(idList[i]).Weight;
            _tempList.Add(_weight);
            _totalWeight += _weight;
        }

        // With weights 5, 3 and 2, draws 0 to 4 pick the first id, 5 to 7 the second and 8 to 9
        // the third, since the upper bound is exclusive.
        int _randomWeight = Random.Range(0, _totalWeight);
        int _temp = 0;
        for (int i = 0, _length = idList.Count; i < _length; i++)
        {
            int _temp2 = _temp + _tempList[i];
            if (_randomWeight >= _temp && _randomWeight < _temp2)
            {
                return idList[i];
            }

            _temp = _temp2;
        }

        // Reached when no range matches, for instance when every weight is 0 and the draw is 0;
        // the first id is returned.
        Debug.LogError("盾牌随机Error");
        return idList[0];
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
