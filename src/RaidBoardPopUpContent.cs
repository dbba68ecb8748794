using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The raid board of the area map (QuestSelectScenePresenter.raidBoard): the raids the player can join,
/// as the search popup (searchPop) finds and sorts them; a row's sally opens the raid quest's detail.
/// </summary>
public class RaidBoardPopUpContent : MonoBehaviour
{
    /// <summary>
    /// 1 while the rows (RaidingCellVew) fill themselves, back to 0 when done.
    /// </summary>
    public int raidOpn;
    public RaidSearchPop searchPop;
    public RaidCellView cellPrefab;
    public Transform content;
    public Text txtSort;
    public Text txtSearch;
    public Button btnSearch;
    public Button btnClose;

    readonly List<RaidCellView> cells = new List<RaidCellView>();
    bool inited;

    /// <summary>
    /// Shows the board with every raid (the search's first page).
    /// </summary>
    public void Open()
    {
        gameObject.SetActive(true);
        if (!inited)
        {
            inited = true;
            cellPrefab.gameObject.SetActive(false);
            searchPop.Init();
            searchPop.OnSearch.Subscribe(Show).AddTo(this);
            btnSearch.SetOnClick(_ => searchPop.Open());
            btnClose.SetOnClick(_ => gameObject.SetActive(false));
        }
        searchPop.OnClickSearchAll();
    }

    void Show(RaidQuest.RaidBoardData aData)
    {
        foreach (RaidCellView cell in cells)
        {
            Destroy(cell.gameObject);
        }
        cells.Clear();
        foreach (RaidQuest.RaidData raid in aData.datas)
        {
            RaidCellView cell = Instantiate(cellPrefab, content);
            cell.gameObject.SetActive(true);
            cell.SetData(raid);
            int id = raid.quest_id;
            cell.btnSally.SetOnClick(_ =>
            {
                Player.Instance.Battle.SelectedAreaId = MasterBase<DB.Master.m_quest>.Instance.ById(id).area_id;
                QuestSelectScenePresenter.i.OnClickQuestPoint(id, null);
            });
            cells.Add(cell);
        }
        txtSort.text = searchPop.GetSortDisplayName().ToString();
        txtSearch.text = searchPop.GetSearchDisplayName().ToString();
    }
}
