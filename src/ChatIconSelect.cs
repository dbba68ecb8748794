/*
 * A popup that combines a chat icon picker and a chat text size picker. Start builds a distinct
 * list of the player's master characters of type Character, and the scroller lays them out five
 * per row in CharaCellView rows. Picking a character stores its id under "chat_icon", which
 * ChatCellView reads for the player's own messages, and closes the popup. Three child toggles map
 * to text sizes 15, 17 and 19 on ChatScenePresenter.
 */
using DB.Master;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChatIconSelect: CommonUIPopupContents, IEnhancedScrollerDelegate
{
    [SerializeField]
    private EnhancedScroller _Scroller = null;
    [SerializeField]
    private EnhancedScrollerCellView _Cell = null;

    private List<DB.Master.m_character> _MCharaList;

    private Toggle[]    _ToggleArr;

    public override HeaderMode _headerMode {
        get { return HeaderMode.common; }
    }

    public override bool _showSideMenu {
        get { return true; }
    }

    public override SideMenuCategory _sideMenuCategory {
        get { return SideMenuCategory.none; }
    }

    void Start() {
        _MCharaList = Player.Instance.Charas.ConvertAll(a => a._mChara);
        // Distinct drops repeated master entries, as judged by m_character's own equality, when
        // several owned characters share one.
        _MCharaList = _MCharaList.Distinct().ToList();

        _Scroller.Delegate = this;

        for (int i = 0; i < _MCharaList.Count; i++)
        {
            if (_MCharaList[i].type != (int)CharacterType.Character)
            {
                _MCharaList.RemoveAt(i);
                // Stepping i back makes the element shifted into slot i get checked too.
                i--;
            }
        }
        
        // The order GetComponentsInChildren returns decides which of sizes 15, 17 and 19 each of
        // the first three toggles stands for.
        _ToggleArr = GetComponentsInChildren<Toggle>();
        
        Toggle.ToggleEvent ev = new Toggle.ToggleEvent();
        ev.AddListener(OnToggle);

         // The toggles are set up before the listener is attached, so showing the current size
         // does not call SetTextSize.
         for (int i = 0; i <_ToggleArr.Length; i++){
            _ToggleArr[i].isOn = false;
        }

        if( ChatScenePresenter.i._TextSize == 15){
            _ToggleArr[0].isOn = true;
        }
        if(ChatScenePresenter.i._TextSize == 17)
        {
            _ToggleArr[1].isOn = true;
        }
        if (ChatScenePresenter.i._TextSize == 19)
        {
            _ToggleArr[2].isOn = true;
        }

        for (int i = 0; i <_ToggleArr.Length; i++){
            // One shared ToggleEvent replaces each toggle's onValueChanged; OnToggle ignores its
            // argument and checks all three, so if several are on, the last matching size set
            // wins.
            _ToggleArr[i].onValueChanged = ev;
        }
    }

    private void OnToggle(bool aChk) {
        if(_ToggleArr[0].isOn){
            ChatScenePresenter.i.SetTextSize(15);
        }
        if (_ToggleArr[1].isOn)
        {
            ChatScenePresenter.i.SetTextSize(17);
        }
        if (_ToggleArr[2].isOn)
        {
            ChatScenePresenter.i.SetTextSize(19);
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        int dummy =  0;

        if (_MCharaList != null)
        {
            // The row count rounds up: 12 characters give 12 / 5 = 2 full rows plus 1 partial row,
            // 3 in all.
            if (_MCharaList.Count % 5 != 0) dummy = 1;
            return (_MCharaList.Count / 5) + dummy;
        }
        return 0;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 112f;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        CharaCellView cell = scroller.GetCellView(_Cell) as CharaCellView;
        cell.gameObject.SetLayerRecursively(LayerMask.NameToLayer("POPUP"), true);

        // A row covers list indices cellIndex * 5 to cellIndex * 5 + 4; the last row may hold
        // fewer, e.g. row 2 of 12 characters gets only indices 10 and 11.
        int fixCi = cellIndex * 5;

        if (_MCharaList != null)
        {
            List<DB.Master.m_character> mCharaList = new List<DB.Master.m_character>();
            for (int i = 0; i < 5; i++)
            {
                int cutCi = fixCi + i;
                if (_MCharaList.Count > cutCi) mCharaList.Add(_MCharaList[cutCi]);
            }

            cell.SetChara(mCharaList, (mchara) =>
            {
                // Choosing a character saves its id and closes the popup on top through
                // PopUpMan.CloseLast.
                Player.Instance.SetInt("chat_icon", mchara.id);
                PopUpMan.CloseLast();
            });
            return cell;
        }
        return null;
    }

}
