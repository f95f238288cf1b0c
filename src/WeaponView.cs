/*
 * Builds and drives the scrolling weapon list, with one WeaponCell per weapon in the save data.
 * Init clones the template cell into a column and sizes the scroll content to fit. FrameUpdate,
 * called from outside, advances each cell's damage roll, then works out from the scroll offset
 * which cells are on screen so their "new" badges can appear.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponView : MonoBehaviour
{
    public GameObject CellObj;
    public RectTransform ContentTrans;

    private List<WeaponCell> _cellList = new List<WeaponCell>();

    public void Init()
    {
        var list = EquipmentDataManager.Instance.WeaponSaveData.DataList;
        var parentTrans = CellObj.transform.parent;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            var obj = Instantiate(CellObj, parentTrans);
            obj.name = "Cell" + i;
            // Cells are spaced 232 units apart, starting at y = -10.
            obj.transform.localPosition = new Vector3(10, -10 - i * 232);
            var cell = obj.GetComponent<WeaponCell>();
            cell.Init(list[i]);
            _cellList.Add(cell);
        }

        CellObj.SetActive(false);
        // Content height is the last cell's depth plus 227. With three cells the last sits at
        // -474, giving 701.
        ContentTrans.sizeDelta = new Vector2(ContentTrans.sizeDelta.x, -_cellList[_cellList.Count - 1].transform.localPosition.y + 222 + 5);
    }

    public void RefreshView()
    {
        for (int i = 0, len = _cellList.Count; i < len; i++)
        {
            _cellList[i].RefreshView();
        }
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
        // Clearing the seen flags makes each visible cell check its "new" badge again on this
        // opening.
        for (int i = 0, len = _cellList.Count; i < len; i++)
        {
            _cellList[i].ResetIsLooked();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void FrameUpdate()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        for (int i = 0, len = _cellList.Count; i < len; i++)
        {
            _cellList[i].FrameUpdate();
        }

        JudgeCellLooked();
    }

    private void JudgeCellLooked()
    {
        var height = AdjustScreenControl.TrueHeight - 307;
        var offsetY = ContentTrans.localPosition.y;
        // The visible area is the screen height minus 307. For example, with 1000 visible and a
        // 500 scroll offset, the minimum index is 2 and the maximum is ceil(1500 / 232) = 7, so
        // cells 2 to 6 count as seen.
        var maxIndex = Mathf.CeilToInt((height + offsetY) / 232f);
        var minIndex = (int) (offsetY / 232f);
        for (int i = 0, len = _cellList.Count; i < len; i++)
        {
            _cellList[i].SetIsLooked(i >= minIndex && i < maxIndex);
        }
    }
}
