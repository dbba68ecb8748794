/*
 * Static combat formulas: skill power, damage, healing, debuff, chain bonus, extra hits, and the
 * hit and critical rolls. Damage and healing read multipliers from the PlayerPrefs keys EnemyNum
 * and LongSkilDM, which give 0 when unset, and the rolls draw from UnityEngine.Random. Integer and
 * float division are mixed throughout, so the order of operations changes the numbers.
 */
using UnityEngine;

public static class VGQuestDamagecalc
{
    //キャラクター収録スキルダメージ計算
    public static int CharacterEffect(int skillPower, int characterLevel, int levelCorrectionValue)
    {
        // Widening to long before multiplying keeps the product from overflowing: power 500, level
        // 10, correction 200 gives 1000000 / 10000 = 100.
        int effectpower = (int)((long)skillPower * characterLevel * levelCorrectionValue / 10000);

        return effectpower;
    }

    //干渉倍率計算
    public static int ConflictCalc(int attack, int skillpower, int skill, int targetdef, float skilldebuf, int skilldown)
    {
        int attackEffect = attack * skillpower + skill;
        int targetEffect = (int)(targetdef * skilldebuf) - skilldown;
        // Only targetEffect is halved, with integer division: attack 100, skillpower 2, skill 10
        // gives 210; def 80, debuf 1, down 0 gives 80; the result is 210 - 40 = 170.
        return attackEffect - targetEffect / 2;
    }

    //敵の弾ダメージ算出式
    public static int EnemyBulletCalc(int attack, int skillEffect, int skillEffectValue,
        int attributeValue, int position, float chainbonus, int support, int supportClub, bool _isCritical,
        int rivalDefend, int rivalAgl, int gearLuck, int gearAgl, int gearConvert)
    {
        // attack * skillEffect / 1000 is integer division, so with skillEffect 1, as Beam passes,
        // it adds nothing below attack 1000.
        float avattack = attack + attack * skillEffect / 1000;
        //ダメージ量計算
        float attackPower = avattack * skillEffectValue / 25f * (1 + attributeValue * position / 25f);
        float targetEffect = (rivalDefend / 1.5f) + (rivalAgl / 4);

        float damageCalc = attackPower * PlayerPrefs.GetFloat("EnemyNum") + (attackPower * PlayerPrefs.GetFloat("EnemyNum") * ((attributeValue + position + support + chainbonus + supportClub) / 5f) - targetEffect) / 2.5f;

        // targetEffect is subtracted a second time here. Beam's inputs with attack 500, def 60,
        // agl 20 and EnemyNum 1 give attackPower 2080, targetEffect 45 and damageCalc 2080 + 2035
        // / 2.5 = 2894, so the result is (2894 - 45) / 20 = 142.
        float damageavCalc = (damageCalc - targetEffect) / 20;
        // Only negative values become 1; a result between 0 and 1 still truncates to 0.
        if (damageavCalc < 0)
        {
            damageavCalc = 1;
        }


        return (int)damageavCalc;
    }


    //弾ダメージ算出式
    public static int BulletCalc(int attack, int skillEffect, int skillEffectValue,
        int attributeValue, int position, float chainbonus, int support, int supportClub, bool _isCritical,
        int rivalDefend, int rivalAgl, int gearLuck, int gearAgl, int gearConvert, int power, int cLv, int lv_correction)
    {
        // Because of the integer division, power under 1000 makes attackLvup, and with it
        // attackPower, 0.
        float attackLvup = power / 1000 + power / 1000 * cLv * lv_correction / 1000;


        //ダメージ量計算
        float attackPower = attack * attackLvup / 45 * (1 + attributeValue * position / 45f);
        float targetEffect = (rivalDefend / 1.5f) + (rivalAgl / 4);

        // LongSkilDM adds a percent bonus on attackPower plus a flat 1. That sum is counted again,
        // scaled by the average of the five bonus terms, with targetEffect taken off, then divided
        // by 25.
        float damageCalc = attackPower + (attackPower * (PlayerPrefs.GetFloat("LongSkilDM") * 0.01f) + 1) + ((attackPower + (attackPower * (PlayerPrefs.GetFloat("LongSkilDM") * 0.01f) + 1)) *
            ((attributeValue + position + support + chainbonus + supportClub) / 5f) - targetEffect) / 25;

        float damageavCalc = (damageCalc - targetEffect) / 20;
        if (damageavCalc < 0)
        {
            damageavCalc = 1;
        }
        return (int)damageavCalc;
    }

    //回復量計算
    public static int Recovery(int con, int skillEffectValue,
        int attributeValue, int position, int supportClub, int gearLuck, int gearAgl, int gearConvert, int power, int cLv, int lv_correction)
    {
        // Both divisions are integer, as in BulletCalc: power 2500 at level 10 with correction
        // 100 gives 2 + 2.
        float attackLvup = power / 1000 + power / 1000 * cLv * lv_correction / 1000;
        float attackPower = con * attackLvup / 375;
        float damageCalc = attackPower + (attackPower * (PlayerPrefs.GetFloat("LongSkilDM") * 0.01f) + 1);
        if (damageCalc < 0)
        {
            damageCalc = 1;
        }
        return (int)damageCalc;
    }
    //減算値計算
    public static int DeBuffValue(int currentStatus, float value)
    {
        // value is read in ten-thousandths and scaled by 0.1: value 5000 takes 0.05 of the status,
        // so a status of 200 gives 10.
        int debuff = (int)(currentStatus * (value / 10000 * 0.1f));

        return debuff;
    }

    //連撃計算
    public static float ChainBonus(float _chain)
    {
        return 1 + _chain * 0.1f;
    }
    //回数計算
    public static int GetHit(int _pAgl, int _eAgl)
    {
        int loopCount = 1;

        // A ratio below 1 keeps a single hit. Otherwise there is one roll per whole or partial
        // unit of the ratio, each adding a hit at 50 percent, or at 50 times the fraction for the
        // last partial unit: ratio 2.5 rolls at 50, 50 and 25, for 1 to 4 hits.
        float dif = (float)_pAgl / (float)_eAgl;
        if (dif >= 1)
        {
            while (true)
            {
                float rate = dif;
                if (rate > 1)
                {
                    rate = 1;
                }
                int rand = UnityEngine.Random.Range(0, 100);

                if (rand < (int)(50 * rate))
                {
                    loopCount = loopCount + 1;

                }
                dif--;
                if (dif <= 0)
                {
                    break;
                }
            }
        }
        return loopCount;
    }

    //命中計算
    public static bool Hitpercent(int _pAgl, int _pSkillRevision, int _eAgl, int _eSkillRevision)
    {
        bool hit;
        // Each side's agility is integer-divided by 5 before the 0.1 scaling: 120 against 60 gives
        // 100 + 2.4 - 1.2 = 101.2, a sure hit.
        float dif = (float)(100 + (_pAgl + _pSkillRevision) / 5 * 0.1) - (float)((_eAgl + _eSkillRevision) / 5 * 0.1);
        // The assignments inside the conditions leave hit false when dif is exactly 100; below 100
        // it hits with dif percent chance, and always when dif is above 75.
        if (hit = dif > 100)
        {
            hit = true;
        }
        else if (hit = dif < 100)
        {
            hit = dif > Random.Range(0f, 100f);
            if (dif > 75)
            {
                hit = true;
            }


        }
        return hit;
    }

    //クリティカル計算
    public static bool CriticalPercent(float _pLuck, float _eLuck)
    {
        bool Crit = false;
        // dif at or below 0 never crits. Luck 300 against 100 gives (0.75 - 0.5) * 1.5 = 0.375, so
        // a roll under 37 in 0..99 crits.
        float dif = ((_pLuck / (_pLuck + _eLuck)) - 0.5f) * 1.5f;

        var critPercent = (int)(dif * 100);
        critPercent = Mathf.Abs(critPercent);
        int num = Random.Range(0, 100);

        if (dif == 0)
        {
            return Crit;
        }

        if (dif > 0)
        {
            if (num < critPercent)
            {
                Crit = true;
            }
        }

        return Crit;
    }

    public static bool Critical(float _pLuck, int _pSkillEffect, float _eLuck, int _eSkillEffect)
    {
        bool Crit = false;

        // Roll in 0..199. Ratio 0, 1, 2 or 3 and above sets the base threshold to 30, 50, 75 or 95, and the
        // remainder / 1000 is added. 250 vs 100 gives 75.05, about 37.5%.
        float rand = UnityEngine.Random.Range(0, 200) ;
        //乗算値計算
        int sa = Mathf.FloorToInt(_pLuck / _eLuck);

        //減算値計算
        float dif = (_pLuck % _eLuck) / 1000;

        if (sa <= 0)
        {
            float value = (30 + dif); if (value > rand) Crit = true;
        }

        if (sa == 1)
        {
            float value = (50 + dif); if (value > rand) Crit = true;
        }

        if (sa == 2)
        {
            float value = (75 + dif); if (value > rand) Crit = true;
        }

        if (sa >= 3)
        {
            float value = (95 + dif); if (value > rand) Crit = true;
        }


        return Crit;
    }
}
