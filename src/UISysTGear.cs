/*
 * Declares the m_gear root and a gear root that maps each TGear to its _mGear row for the
 * UISysMGearRoot required beside it.
 */
using DB.Master;
using UnityEngine;

/// <summary>
/// m_gearを管理するUISysRoot
/// </summary>
public class UISysMGearRoot : UISysRoot<m_gear>
{
}

/// <summary>
/// TGearを管理するUISysTRoot。m_gearはUISysMGearRootへ渡す
/// </summary>
[RequireComponent(typeof(UISysMGearRoot))]
public class UISysTGearRoot : UISysTRoot<TGear, UISysMGearRoot, m_gear>
{
    protected override m_gear GetData(TGear aVal)
    {
        return aVal._mGear;
    }
}
