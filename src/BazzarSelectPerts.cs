/*
 * Acts as the data source for its scroller. Start sets this object as the scroller's delegate
 * before the first ReloadUI, so every row request reads Partslist after it has been filled. The
 * static Instance gives other code a handle on the live screen. The list is not kept in step with
 * the player's parts; each reload rebuilds it from Player.Instance.Parts.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;

/// <summary>
/// The bazaar's sell screen: the player's parts that can be listed (on no gear, not listed).
/// Tapping one opens the price setting (BazaarCoinSettingContents) in a popup; ReloadUI lists the
/// parts again after a sale.
/// </summary>
public class BazzarSelectPerts : MonoBehaviour, IEnhancedScrollerDelegate
{
    public static BazzarSelectPerts Instance;

    public EnhancedScroller m_partsScroller;
    public EnhancedScrollerCellView m_partsCellPrefab;

    private List<TParts> Partslist = new List<TParts>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        m_partsScroller.Delegate = this;
        ReloadUI();
    }

    void OnDestroy()
    {
        // Cleared only while it still points here, so a newer screen whose Awake has already
        // replaced it keeps its handle.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void ReloadUI()
    {
        // FindAll builds a new list, so a part equipped or listed since the last reload leaves
        // this screen only when this runs again.
        Partslist = Player.Instance.Parts.FindAll(a => !a._isEquipped && !a.IsBazaar);
        m_partsScroller.ReloadData();
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return Partslist.Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 185f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        BazaarOpenCellView cellView = scroller.GetCellView(m_partsCellPrefab) as BazaarOpenCellView;
        cellView.gameObject.SetActive(true);
        cellView.NodeObjInfo = Partslist[dataIndex];
        cellView.HideDate();
        cellView.OnClicObjButton.Subscribe(obj =>
        {
            // The screen state changes only when the bazaar presenter exists; the popup opens
            // either way.
            if (BazaarScenePresenter.Instance != null)
            {
                BazaarScenePresenter.Instance._screenType.Value = ScreenType.SelectPartsPop;
            }
            var cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
            cp.SetTitle("出品");
            cp.SetBody("", true);
            cp.SetContent("Bazaar/BazaarCoinSettingContents", true).GetComponent<BazaarCoinSettingContents>().Init((TParts)obj);
        });
        return cellView;
    }
}
