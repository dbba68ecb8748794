/*
 * Toggles between two skill pages, keeping the page icon and panel for the current PageMode
 * active. Start shows the Second page and hooks the front button. That button advances the mode
 * and wraps to First, but only when the character's data has a special skill. ManagedUpdate
 * repairs the panels when both share the same active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillSwitchiMode : ManagedBehaviour
{
	[SerializeField, Header("切り替え用ボタン")]
	private Button mFlontButton;

    [SerializeField , Header("パネル")]
    private GameObject[] mPanel;

    [SerializeField , Header("ページアイコン")]
    private GameObject[] mPageIcon;

    private System.Action mOnClickFrontButton;
    private PageMode mPageMode;

    private bool mIsSpecialSkill 
    {
        get 
        {
            // Reads the special-skill entry from the UISysMCharaBase on the same GameObject.
            return _uiSysMCharaBase._data._mSpecialSkill != null;
        }
    }

    UISysMCharaBase _UISysMCharaBase;

    UISysMCharaBase _uiSysMCharaBase
    {
        get 
        {
            // Cached after the first GetComponent; Unity's null check also fetches again if the
            // cached component was destroyed.
            if (!_UISysMCharaBase)
            {
                _UISysMCharaBase = GetComponent<UISysMCharaBase>();
            }

            return _UISysMCharaBase;
        }
    }

    void Start()
    {
        mPageMode = PageMode.Second;
        // PageMode's integer value indexes both mPageIcon and mPanel, so it must be a valid index
        // into each.
        PageIcon((int)mPageMode);
        PanelChange((int)mPageMode);

        // 現在位置から既定の移行を行う
        mFlontButton.SetOnClick(null, _ =>
        {
            if (!mIsSpecialSkill) { return; }

            mPageMode++;

            if (mPageMode > PageMode.Second)
            {
                mPageMode = PageMode.First;
            }
            PageIcon((int)mPageMode);
            PanelChange((int)mPageMode);
        });
    }

    protected override void ManagedUpdate()
    {
        base.ManagedUpdate();
        // 最初に両方消えているのを修正する
        if (mPanel[0].activeSelf == mPanel[1].activeSelf)
        {
            mPanel[0].SetActive(false);
            mPanel[1].SetActive(true);
        }
    }

    private void PageIcon(int num)
    {
        foreach (var count in mPageIcon)
        {
            count.SetActive(false);
        }

        mPageIcon[num].SetActive(true);
        Debug.Log("PageMode.PageIcon"+num);
    }

    public void PanelChange(int num) 
    {
        foreach (var count in mPanel) 
        {
            count.SetActive(false);
        }
        Debug.Log("PageMode.PanelChange" + num);
        mPanel[num].SetActive(true);
    }
}
