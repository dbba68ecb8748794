/*
 * Records in UpdateUI whether the character data has a special skill, and GetSpecialSkill returns
 * that flag until the next UpdateUI.
 */
using UnityEngine;

public class UISysMCharaSpecialSkillGet : UISysMCharaBaseSetActive
{
    private bool mIsSpecialSkill;

    public override void UpdateUI()
    {
        mIsSpecialSkill = false;

        if (_data._mSpecialSkill != null)
        {
            mIsSpecialSkill = true;
        }
    }

    public bool GetSpecialSkill()
    {
        return mIsSpecialSkill;
    }
}
