using System;
using System.Collections.Generic;
using DB.Master;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroller row of character icons (master crews, or the player's crews), one button each; a
/// tap hands that character on.
/// </summary>
public class CharaCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Button[] _BtnCharas;

    /// <summary>
    /// Runs each time a row of crews has been shown (the tutorials wait for the icons).
    /// </summary>
    public static Action _OnCharaTweenDone;

    List<TChara> _TCharaList;
    Action<TChara> _OnClickTChara;

    /// <summary>
    /// Shows the player's crews on the first buttons (level and marks as their labels) and hides
    /// the rest.
    /// </summary>
    public void SetTChara(List<TChara> aCharaList, Action<TChara> aOnClick)
    {
        _TCharaList = aCharaList;
        _OnClickTChara = aOnClick;
        RefreshCellView();
        if (_OnCharaTweenDone != null)
        {
            _OnCharaTweenDone();
        }
    }

    /// <summary>
    /// Shows the crews again with their current level, picks and lock.
    /// </summary>
    public override void RefreshCellView()
    {
        if (_TCharaList == null)
        {
            return;
        }
        for (int i = 0; i < _BtnCharas.Length; i++)
        {
            bool lShow = i < _TCharaList.Count;
            _BtnCharas[i].gameObject.SetActive(lShow);
            if (!lShow)
            {
                continue;
            }
            TChara lChara = _TCharaList[i];
            SingletonBehaviour<ResourceMan>.i.SetCharaIcon(lChara.Id, _BtnCharas[i].GetComponent<Image>());
            string lLabel = lChara._mChara.name + " Lv" + lChara.Lv + "/" + lChara.MaxLv;
            if (lChara._isSelected) lLabel += " [選択]";
            if (lChara._isSelectedAsMergeFeed != 0) lLabel += " [素材" + lChara._isSelectedAsMergeFeed + "]";
            if (lChara.New_isLimitBreakMergeFeed) lLabel += " [限界突破]";
            if (lChara._isLocked) lLabel += " [ロック]";
            if (lChara._isAttachedOnMyGear) lLabel += " [搭乗中]";
            _BtnCharas[i].GetComponentInChildren<Text>(true).text = lLabel;
            _BtnCharas[i].SetOnClick(lChara, _ => _OnClickTChara(lChara));
        }
    }

    /// <summary>
    /// Shows the characters on the first buttons and hides the rest.
    /// </summary>
    public void SetChara(List<m_character> aCharaList, Action<m_character> aOnClick)
    {
        for (int i = 0; i < _BtnCharas.Length; i++)
        {
            bool lShow = i < aCharaList.Count;
            _BtnCharas[i].gameObject.SetActive(lShow);
            if (!lShow)
            {
                continue;
            }
            m_character lChara = aCharaList[i];
            SingletonBehaviour<ResourceMan>.i.SetCharaIcon(lChara.id, _BtnCharas[i].GetComponent<Image>());
            _BtnCharas[i].SetOnClick(lChara, _ => aOnClick(lChara));
        }
    }
}
