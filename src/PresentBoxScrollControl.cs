/*
 * Acts as the EnhancedScroller delegate for a present-box list. Start registers it, fills m_data
 * with six fixed entries and writes their count into the total label. After that the scroller asks
 * for the number of cells, a uniform height of m_CellSize for each, and each cell view, which is
 * taken from the scroller's pool for the prefab and handed its entry.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;

public class PresentBoxScrollControl : MonoBehaviour, IEnhancedScrollerDelegate {
	
	//データソース
	private List<PresentBoxData> m_data;
	public EnhancedScroller m_scroller;
	//生成したオブジェクトをリスト内にどんな間隔を空けて表示するのか
	public float m_CellSize = 100.0f;
	//生成するオブジェクト
	public EnhancedScrollerCellView m_cellViewPrefab;
	public Text allPresentNum;

	/// <summary>Initialize the data</summary>
	void Start () {
		
		//自身をEnhancedScrollのデリゲートに代入
		m_scroller.Delegate = this;
		
		//データソースの初期化
		m_data = new List<PresentBoxData>();
		
		//ダーミーデータの挿入
		m_data.Add(new PresentBoxData() {_id = 1, _date = "2017/3/29/10:09", _description = "デイリーミッションクリア報酬", _num = 1 });
		m_data.Add(new PresentBoxData() {_id = 2, _date = "2017/3/29/10:34", _description = "ステージ3-1初クリア報酬", _num = 1  });
		m_data.Add(new PresentBoxData() {_id = 3, _date = "2017/3/29/10:57", _description = "ウィークリーミッションクリア報酬", _num = 3});
		m_data.Add(new PresentBoxData() {_id = 4, _date = "2017/3/29/11:22", _description = "マルチ初顔合わせ報酬", _num = 3 });
		m_data.Add(new PresentBoxData() {_id = 5, _date = "2017/3/29/11:41", _description = "不具合・メンテナンスのお詫び", _num = 5});
		m_data.Add(new PresentBoxData() { _id = 6, _date = "2017/3/29/12:15", _description = "10万ダウンロード達成記念", _num = 10 });

		allPresentNum.text = "全"+ m_data.Count + "件" ;
	}

	/// <summary>データの取得</summary>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{

		//使用するセルを取得
		PresentBoxCellView cellView = scroller.GetCellView(m_cellViewPrefab) as PresentBoxCellView;
		// The prefab must carry a PresentBoxCellView, since otherwise the as-cast gives null and
		// this line throws. The name records the data index, for example Hoge3 for the fourth
		// entry.
		cellView.name = "Hoge" + dataIndex.ToString();

		//セルにデータの割り当て
		cellView.SetData(m_data[dataIndex]);

		return cellView;
	}
	
	/// <summary>Obtener el tamanio de los datos</summary>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return m_CellSize;
	}

	/// <summary>Obtener la cantidad de los datos a mostrar</summary>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		// m_data is created only in Start, the same place this delegate is registered.
		return m_data.Count;
	}
	
}
