/*
 * Shows one area's name in a map cell and turns a press of its sortie button into an OnClick
 * notification carrying that area. Init clears the cell, and SetData either fills it or clears it
 * when given null.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Def;
using DG.Tweening;

public class QuestMapCell : MonoBehaviour
{
    public Text txtName;
    public Subject<DB.Master.m_area> OnClick { get; set; }
    public GameObject prefabOutLine;
    public DB.Master.m_area mArea;

    public Image imgAreaBG;

    private Button _btnSortie;

    /// <summary>
    /// The button is found by child name on first access and cached, so the Find runs only once per
    /// cell.
    /// </summary>
    public Button btnSortie
    {
        get
        {
            if (_btnSortie == null)
            {
                _btnSortie = transform.Find("btnSortie").GetComponent<Button>();
                return _btnSortie;
            }
            return _btnSortie;
        }
    }

    public void Init()
    {
        mArea = null;
        txtName.text = string.Empty;
        // With OnClick null, the sortie handler below returns early, so a cleared cell ignores
        // presses.
        OnClick = null;
    }

    public void SetData(DB.Master.m_area master)
    {
        if (master == null)
        {
            this.Init();
            return;
        }

        mArea = master;

        txtName.text = master.name;

        // A fresh Subject is created on every SetData, so listeners must subscribe again after
        // each call.
        OnClick = new Subject<DB.Master.m_area>();
        btnSortie.SetOnClick(_ =>
        {
            if (OnClick == null)
            {
                return;
            }
            // All buttons are disabled before notifying, so a second press cannot start another
            // sortie.
            CommonUIMan.i.AllDisableButton();
            OnClick.OnNext(mArea);
        });
    }
}
