/*
 * Holds an enemy's runtime stats, built from either a regular quest enemy master row or a boss
 * master row. Both constructors copy the same fields and convert millisecond timings to seconds.
 * They also gather the AI rows that share the master's ai_id, and map each AI row's id to its
 * skill-effect row. hp is reactive, so listeners see every change, while maxHp keeps the starting
 * value. GetActionAI picks a weighted random AI row, and GetParamValue and SetParamValue read and
 * write stats by ParamType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using DB;

[System.Serializable]
public class VGQuestEnemyStatus
{
	public int						id;
	public string					name;
	public int						assetBundle;
	public int						weeknes;
	public int						model_scale;
	public int						attribute;
	public int						maxHp;
	public IntReactiveProperty		hp = new IntReactiveProperty();
	public int						attack;
	public int						defense;
	public int						luck;
	public int						mobility;
	// 技発動速度
	public float					attack_delay;
	// 技発動間隔
	public float					attack_interval;
	public int						attack_power;
	public int						attack_animation_id;
	public int						skill_interval;
	public int						skill_power;
	public int						skill_effect_type;
	public int						skill_calc_type;
	public int						skill_animation_id;
	/// <summary>
	/// Neither constructor sets agility, so it stays at 100.
	/// </summary>
	public	int						agility = 100;

	public DB.Master.m_quest_ai_simplified[]					ais;
	public Dictionary<int,DB.Master.m_command_skill_effect>		dicSkills;

    public VGQuestEnemyStatus(DB.Master.m_quest_enemy master)
	{
		id			= master.id;
		name		= master.name;
		assetBundle = master.assetbundle_id;
		model_scale = master.model_scale;
		maxHp		= master.hp;
		hp.Value	= master.hp;
		attribute	= master.attribute;
		attack		= master.attack;
		defense		= master.defense;
		mobility	= master.mobility;
		luck		= master.luck;
		// Master timings are in milliseconds. For example, 2500 becomes 2.5 seconds.
		attack_interval	= (float)master.attack_interval / 1000f;
		attack_delay	= (float)master.attack_delay / 1000f;
		
		ais			= MasterBase<DB.Master.m_quest_ai_simplified>.GetAll(false)
							.Where(x => x.ai_id == master.ai_id).ToArray();
		
		dicSkills	= new Dictionary<int,DB.Master.m_command_skill_effect>();
		var commandSkills	= MasterBase<DB.Master.m_command_skill_effect>.GetAll(false);
		for(int i = 0; i < ais.Length;i++)
		{
			// Dictionary.Add throws if two AI rows share an id. FirstOrDefault stores null when no
			// effect row matches, so values can be null.
			dicSkills.Add(ais[i].id
						  , commandSkills.FirstOrDefault(x => x.id == ais[i].effect_id));
		}
	}
	
	// ギガ
    public VGQuestEnemyStatus(DB.Master.m_quest_boss master)
    {
        id = master.id;
        name = master.name;
        assetBundle = master.assetbundle_id;
        model_scale = master.model_scale;
        maxHp = master.hp;
        hp.Value = master.hp;
        attribute = master.attribute;
        attack = master.attack;
        defense = master.defense;
        mobility = master.mobility;
        luck = master.luck;
        attack_interval = (float)master.attack_interval / 1000f;
        attack_delay = (float)master.attack_delay / 1000f;
        weeknes = master.battle_style_weakness;
        ais = MasterBase<DB.Master.m_quest_ai_simplified>.GetAll(false)
                            .Where(x => x.ai_id == master.ai_id).ToArray();

        dicSkills = new Dictionary<int, DB.Master.m_command_skill_effect>();
        var commandSkills = MasterBase<DB.Master.m_command_skill_effect>.GetAll(false);
        for (int i = 0; i < ais.Length; i++)
        {
            dicSkills.Add(ais[i].id
                          , commandSkills.FirstOrDefault(x => x.id == ais[i].effect_id));
        }
    }

    public Def.Enum.Attribute	GetAttribute()
	{
		// The stored int is cast to the enum without any range check.
		return (Def.Enum.Attribute)attribute;
	}

	public DB.Master.m_quest_ai_simplified	GetActionAI()
	{
		// Returns null when there are no AI rows. Otherwise each row's probability is used as its
		// weight.
		if(ais.Length == 0) return null;
		return ais[RandomEx.GetRandomWeightIndex(ais.Select(x => x.probability).ToArray())];
	}

	public int	GetParamValue(Def.Enum.ParamType param)
	{
		switch(param)
		{
		case Def.Enum.ParamType.hp:			return hp.Value;
		case Def.Enum.ParamType.attack:		return attack;
		case Def.Enum.ParamType.defense:	return defense;
		case Def.Enum.ParamType.luck:		return luck;
		case Def.Enum.ParamType.mobility:	return mobility;
		}
		// ParamType values without a case return 0.
		return 0;
	}
	
	public void SetParamValue(Def.Enum.ParamType param, int value)
	{
		switch(param)
		{
		// Setting hp goes through the reactive property, so subscribers such as the HP gauge are
		// notified. Unmatched types are ignored.
		case Def.Enum.ParamType.hp:			hp.Value	= value;	break;
		case Def.Enum.ParamType.attack:		attack		= value;	break;
		case Def.Enum.ParamType.defense:	defense		= value;	break;
		case Def.Enum.ParamType.luck:		luck		= value;	break;
		case Def.Enum.ParamType.mobility:	mobility	= value;	break;
		}
	}
}
