using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System;
using System.Linq;
using DB;
using DB.Master;

/// <summary>
/// Popup listing owned parts as toggles, four per scroller row. On confirm it returns the parts
/// that are toggled on, and only one toggle stays on at a time.
/// </summary>
public class PartsMerge_MaterialSelectPopUp : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>ポップアップの種類</summary>
    public enum PopUpKind
    {
        None,       // 未設定
        BaseSelect, // 素体選択
        partsSelect,// パーツ選択
        
    }

    public RectTransform animationArea;

    /// <summary>戻るボタン</summary>
    public Button backButton;
    /// <summary>決定ボタン</summary>
    public Button selectButton;
    /// <summary>警告テキスト</summary>
    public Text noMaterialText;

    /// <summary>Scroller</summary>
    public EnhancedScroller scroller;
    /// <summary>Cell view</summary>
    public EnhancedScrollerCellView cellViewPrefab;

    /// <summary>ポップアップの種類</summary>
    public PopUpKind popUpKind = PopUpKind.None;

    /// <summary>ボタンの押されたナンバー</summary>
    public int m_buttonNum = -1;

    /// <summary>選択ボタン押したときのコールバック</summary>
    UnityEngine.Events.UnityAction<int, PopUpKind, List<TParts>> m_selectCallback;
    /// <summary>キャンセルボタン押したときのコールバック</summary>
    UnityEngine.Events.UnityAction<int> m_cancelCallback;
    /// <summary>必要パーツリスト</summary>
    CustomizePartsMergeScenePresenter.RequiredParts m_requiredParts;

    /// <summary>１行で表示するデータリスト</summary>
    public List<List<MaterialToggleButton.Data>> dataList = new List<List<MaterialToggleButton.Data>>();

    /// <summary>1行ぶんのデータ</summary>
	private List<MaterialToggleButton.Data> m_materialLineData = new List<MaterialToggleButton.Data>();

    /// <summary>
    /// 態勢生成
    /// </summary>
    public void Initialized()
    {
        // 各ボタンイベント処理定義
        backButton.SetOnClick(_ =>
        {
            // Both callbacks stay null until SetData runs, so before that the buttons do nothing.
            if (m_cancelCallback != null)
            {
                m_cancelCallback(m_buttonNum);
            }
        });
        selectButton.SetOnClick(_ => {
            if (m_selectCallback != null)
            {
                // The selection is rebuilt from the toggle states at the moment of the press.
                m_selectCallback(m_buttonNum, popUpKind, GetSelectedPartsList());
            }
        });
    }

    /// <summary>情報セット</summary>
    public void SetData( int buttonNum
                        ,List<int> partsIdList
                        ,List<ulong> selectedPartsUidList
                        ,List<ulong> notShowUidList
                        ,int canSelectNum
                        ,UnityEngine.Events.UnityAction<int, PopUpKind, List<TParts>> selectCallback
                        ,UnityEngine.Events.UnityAction<int> cancelCallback)
    {
        foreach (var partsId in partsIdList)
        {
            Debug.Log("必要パーツID：" + partsId);
        }

        m_selectCallback = selectCallback;
        m_cancelCallback = cancelCallback;

        scroller.Delegate = this;

        // dataList and the partial row are not reset here, so each call appends rows after any
        // already present. cnt is not reset between part ids, so one row can mix ids.
        int cnt = 0;
        int buttonCount = 0;
        for (int j = 0; j < partsIdList.Count; j++)
        {
            // ----- 所持パーツのうち条件にあったものをリストアップ -----
            IEnumerable<TParts> all = null;
            all = Player.Instance.Parts.Where(x => x.Id == partsIdList[j]).Select(x => x);
            // An id of -1 means any part: the id filter is replaced by every owned part.
            if (partsIdList[j] == -1)
            {
                all = Player.Instance.Parts.Select(x => x);
            }
            // ----- 上でアップしたものをリストに代入 -----
            foreach (var x in all)
            {
                // Hidden parts take no button number, so the numbering stays gapless.
                if (notShowUidList.Contains(x.uId))
                {// 表示してはいけないパーツだったらスキップ
                    continue;
                }
                var materialToggleData = new MaterialToggleButton.Data();
                // buttonNum doubles as the position: row buttonNum / 4, column buttonNum % 4. This
                // holds only because rows are filled to four in order.
                materialToggleData.buttonNum = buttonCount;
                buttonCount++;
                materialToggleData.laval = x._mGear.name;
                materialToggleData.partsId = x.Id;
                materialToggleData.uid = x.uId;
                materialToggleData.gearName = x._mGear.name;
                // Indexed by gear_parts_type, so that value must be 0 to 6.
                string[] partsName = { "フロントアーマー", "リアアーマー", "ライトアーマー", "レフトアーマー", "トップアーマー", "エンジン", "タイヤ" };
                var table = MasterBase<m_gear_parts>.GetAll(false).Where(mp => mp.id == (x.Id)).Select(mp => partsName[mp.gear_parts_type]);
                // If several master rows match, the last name wins. If none match, partsTymeName
                // is left unset.
                foreach (var item in table)
                {
                    materialToggleData.partsTymeName = item;
                }

                // Parts already selected start toggled on.
                if (selectedPartsUidList.Contains(x.uId))
                {// リストに含まれていたらトグルボタン True
                    materialToggleData._isToggleOn.Value = true;
                }

                this.m_materialLineData.Add(materialToggleData);
                // Row width. It must match the 4 used when mapping buttonNum back to a row and
                // column.
                var listMax = 4; // リストの最大量;

                // リストの数で 一行に置けるりすとを分ける。
                cnt++;
                if (cnt >= listMax)
                { // 一行分のデータができたら
                    this.dataList.Add(this.m_materialLineData);
                    this.m_materialLineData = new List<MaterialToggleButton.Data>();
                    cnt = 0;
                }
            }
        }

        // The last row may hold fewer than four entries.
        if (m_materialLineData.Count >= 1)
        { // 一行未満が存在したら
            this.dataList.Add(m_materialLineData);
        }

        // No rows means no part matched after filtering, so the warning text shows instead of the
        // grid.
        if (this.dataList.Count == 0)
        {
            Debug.Log("必要素材を所持していません。");
            noMaterialText.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("必要素材を所持している");
            noMaterialText.gameObject.SetActive(false);
        }

        // Reloaded only after dataList is complete, so the cell count is current.
        scroller.ReloadData(0);
    }

    /// <summary>Number of cells</summary>
    /// <param name="scroller">The Delegate is expected to fill a cell with 
    /// data from the data source based on the dataindex and cellindex
    /// the cell view is expected to be recycled and therefore its data 
    /// should be cleared and overwritten</param>
	/// <returns>The number of cells to use</returns>
	public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return this.dataList.Count;
    }

    /// <summary>Get Cell Size</summary>
    /// <param name="scroller">The Delegate is expected to fill a cell with 
    /// data from the data source based on the dataindex and cellindex
    /// the cell view is expected to be recycled and therefore its data 
    /// should be cleared and overwritten</param>
	/// <returns>The scene size of the cell</returns>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same fixed height.
        return 57f;
    }

    /// <summary>Cell view</summary>
    /// <param name="scroller">The Delegate is expected to fill a cell with 
    /// data from the data source based on the dataindex and cellindex
    /// the cell view is expected to be recycled and therefore its data 
    /// should be cleared and overwritten</param>
	/// <returns>The Cell for the scroller to use</returns>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // locate a cell view.
        var cellView = scroller.GetCellView(this.cellViewPrefab) as PartsMergeMaterialSelectPopUpCellView;

        // name the view the dataindex for debugging
        cellView.name = "Cell " + dataIndex.ToString();

        // pass the data to the cell view
        cellView.SetData(this.dataList [ dataIndex ], (data) => {

            Debug.Log("トグル：" + data.buttonNum + "  " + data._isToggleOn + "  id:" + data.partsId + "  uid:" + data.uid);

            // Example: buttonNum 9 maps to row 2, column 1. Integer division already rounds down,
            // so Floor changes nothing for non-negative numbers.
            var num = Mathf.Floor(data.buttonNum / 4);
            // Copies the cell's toggle state object into the matching entry, so later reads of
            // dataList see it.
            dataList[ (int)num ][ data.buttonNum % 4 ]._isToggleOn = data._isToggleOn;

            CheckToggleState(data.buttonNum, data._isToggleOn.Value);

        });

        // return the cell to the scroller
        return cellView;
    }

    /// <summary>
    /// トグルのチェック状態管理
    /// </summary>
    /// <param name="buttonNum">ボタンナンバー</param>
    /// <param name="isOn">ON/OFF</param>
    private void CheckToggleState(int buttonNum, bool isOn)
    {
        // Single selection: turning one toggle on clears every other one. Turning one off changes
        // nothing else.
        if (isOn)
        {
            foreach (var d in dataList)
            {// 表示されているトグルをチェック
                foreach (var m in d)
                {// 一行分のトグルをチェック
                    if (m.buttonNum != buttonNum)
                    {// 今は off
                        m._isToggleOn.Value = false;
                    }
                }
            }
        }
    }

    /// <summary>選択されたもの</summary>
    private List<TParts> GetSelectedPartsList()
    {
        List<TParts> partsList = new List<TParts>();
        foreach (var d in dataList)
        {// 表示されているトグルをチェック
            foreach (var m in d)
            {// 一行分のトグルをチェック
                if (m._isToggleOn.Value)
                {
                    // Only uId and Id are filled; other TParts fields keep their defaults.
                    TParts parts = new TParts();
                    parts.uId = m.uid;
                    parts.Id = m.partsId;
                    partsList.Add(parts);
                }
            }
        }
        return partsList;
    }
}
