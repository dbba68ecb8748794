/*
 * Fills a scroller cell that shows up to two materials side by side. Each setter finds the cell's
 * UISysMMaterialRoot or UISysMMaterialCount children, inactive ones included, and writes the first
 * entry. A null second argument hides the second child; otherwise the second child is shown and
 * filled. SetMaterialReq fills the count views, then hands the requirements' materials to the
 * master-row SetMaterial so both rows match.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class MaterialCellView : EnhancedScrollerCellView
{
    /// <summary>
    /// Needs at least two children of each type, and reads the first argument without a null check.
    /// </summary>
    public void SetMaterial(TMaterial aTMaterial, TMaterial aTMaterial2)
    {
        var uisysMaterial = GetComponentsInChildren<UISysMMaterialRoot>(true);
        uisysMaterial[0]._data = aTMaterial.mMaterial;
        if (aTMaterial2 == null)
        {
            uisysMaterial[1].gameObject.SetActive(false);
        }
        else
        {
            uisysMaterial[1].gameObject.SetActive(true);
            uisysMaterial[1]._data = aTMaterial2.mMaterial;
        }
    }
    public void SetMaterial(DB.Master.m_material aMMaterial, DB.Master.m_material aMMaterial2)
    {
        var uisysMaterial = GetComponentsInChildren<UISysMMaterialRoot>(true);
        uisysMaterial[0]._data = aMMaterial;
        if (aMMaterial2 == null)
        {
            uisysMaterial[1].gameObject.SetActive(false);
        }
        else
        {
            uisysMaterial[1].gameObject.SetActive(true);
            uisysMaterial[1]._data = aMMaterial2;
        }
    }

    public void SetMaterialReq(DB.Master.m_gear_parts_creation_detail aMMaterialReq, DB.Master.m_gear_parts_creation_detail aMMaterialReq2)
    {
        var uiSysMMaterialCount = GetComponentsInChildren<UISysMMaterialCount>(true);
        uiSysMMaterialCount[0]._MaterialReq = aMMaterialReq;
        if (aMMaterialReq2 == null)
        {
            uiSysMMaterialCount[1].gameObject.SetActive(false);
        }
        else
        {
            uiSysMMaterialCount[1].gameObject.SetActive(true);
            uiSysMMaterialCount[1]._MaterialReq = aMMaterialReq2;
        }

        // The same null test as above picks whether the second material slot is hidden or filled.
        if (aMMaterialReq2 == null)
        {
            SetMaterial(aMMaterialReq._mMaterial, null);
        }
        else
        {
            SetMaterial(aMMaterialReq._mMaterial, aMMaterialReq2._mMaterial);
        }
    }
}
