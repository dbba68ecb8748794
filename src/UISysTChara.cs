/*
 * Declares the UI widget bases and roots that work on m_character master rows, and a crew root
 * that turns each TChara into its m_character row through GetData.
 */
using DB.Master;
using UnityEngine;

/// <summary>
/// m_characterを扱うUISysBase
/// </summary>
public abstract class UISysMCharaBase : UISysBase<m_character>
{
}

/// <summary>
/// UISysMCharaBaseのSetActive処理
/// </summary>
public abstract class UISysMCharaBaseSetActive : UISysBaseSetActive<m_character>
{
}

/// <summary>
/// UISysMCharaを管理するUISysRoot
/// </summary>
public class UISysMCharaRoot : UISysRoot<m_character>
{
}

/// <summary>
/// TCharaを管理するUISysTRoot。m_characterはUISysMCharaRootへ渡す
/// </summary>
[RequireComponent(typeof(UISysMCharaRoot))]
public class UISysTCharaRoot : UISysTRoot<TChara, UISysMCharaRoot, m_character>
{
    /// <summary>
    /// RequireComponent puts the UISysMCharaRoot on the same object; this mapping supplies the row
    /// that goes to it.
    /// </summary>
    protected override m_character GetData(TChara aVal)
    {
        return aVal._mChara;
    }
}

/// <summary>
/// 合成前後のTCharaの差分を表示するUISysRoot
/// </summary>
public class UISysCharaDiffRoot : UISysRoot<TChara>
{
}
