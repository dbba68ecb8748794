using System;
using System.Collections.Generic;
using DB.Master;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A scroller row of character icons, one button each; a tap hands that character on.
/// </summary>
public class CharaCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Button[] _BtnCharas = new Button[0];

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
