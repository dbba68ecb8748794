using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the draw performance: face down with its rarity back until Animation turns it,
/// then the crew's icon and its label (new crew, limit break or got).
/// </summary>
public class Production_GachaCharaIcon : ProductionBase
{
    public enum IconTextType
    {
        New,
        ItemGet,
    }

    [SerializeField]
    Image _back;
    [SerializeField]
    Image _chara;
    [SerializeField]
    GameObject _new;
    [SerializeField]
    GameObject _limitBreak;
    [SerializeField]
    GameObject _itemGet;

    public TChara _TChara;
    public int mNumber;
    public bool mIsOpen;
    public bool m_isRainbow;
    public IconTextType m_iconTextType;

    public void Initialize(IconTextType aType, TChara aChara, Sprite aBack)
    {
        m_iconTextType = aType;
        _TChara = aChara;
        _back.sprite = aBack;
        SingletonBehaviour<ResourceMan>.i.SetCharaIcon(aChara.Id, _chara);
        ResetValue();
    }

    /// <summary>
    /// Turns the card face up.
    /// </summary>
    public override void Animation(System.Action callback = null)
    {
        _back.gameObject.SetActive(false);
        _chara.gameObject.SetActive(true);
        ChangeIconText(m_iconTextType == IconTextType.New, false);
        if (callback != null)
            callback();
    }

    public override void ResetValue()
    {
        _back.gameObject.SetActive(true);
        _chara.gameObject.SetActive(false);
        _new.SetActive(false);
        _limitBreak.SetActive(false);
        _itemGet.SetActive(false);
    }

    /// <summary>
    /// Shows the new-crew label, the limit-break label, or (neither) the got label.
    /// </summary>
    public void ChangeIconText(bool aNew, bool aLimitBreak)
    {
        _new.SetActive(aNew);
        _limitBreak.SetActive(aLimitBreak);
        _itemGet.SetActive(!aNew && !aLimitBreak);
    }
}
