/*
 * Writes one gear parameter, chosen by _ParamType, into the inherited text, optionally with a
 * label in front, and can hide the object when the value is zero.
 */
using UnityEngine;

public class UISysMGearParam : UISysMGearBase {

	public Def.Enum.ParamType _ParamType;
	public bool _ShowLabel;
	public bool _DeactivateZero;
	public bool _ShowAttributeBonus;

	public override void UpdateUI()
	{
		string _labelStr = string.Empty;
		
		if(_ShowLabel)
		{
			// A parameter type outside these six cases gets no label and, below, a value of 0.
			switch(_ParamType)
			{
			case Def.Enum.ParamType.hp:
				_labelStr = "ＨＰ:";
				break;
			case Def.Enum.ParamType.attack:
				_labelStr = "攻撃:";
				break;
			case Def.Enum.ParamType.defense:
				_labelStr = "防御:";
				break;
			case Def.Enum.ParamType.luck:
				_labelStr = "運:";
				break;
			case Def.Enum.ParamType.mobility:
				_labelStr = "機動:";
				break;
			case Def.Enum.ParamType.conversion:
				_labelStr = "転換:";
				break;
			}
		}

		int _statusValue = 0;
    int _bonusValue = 0; 
    string _sumStr = string.Empty;

		switch(_ParamType)
		{
		case Def.Enum.ParamType.hp:
			_statusValue = _data._hp;
			break;
		case Def.Enum.ParamType.attack:
			_statusValue = _data._attack;
			break;
		case Def.Enum.ParamType.defense:
			_statusValue = _data._defense;
			break;
		case Def.Enum.ParamType.luck:
			_statusValue = _data._luck;
			break;
		case Def.Enum.ParamType.mobility:
			_statusValue = _data._mobility;
			break;
		case Def.Enum.ParamType.conversion:
			_statusValue = _data._conversion;
			break;
		}

		if(_bonusValue != 0 && _ShowAttributeBonus)
			_sumStr = "<color=yellow>+" + _bonusValue + "</color> ";
		
		// With _DeactivateZero set, a zero value hides the object. The text is still written, so
		// it is current when a later non-zero update shows the object again.
		gameObject.SetActive(!(_DeactivateZero && _statusValue == 0)); 
    _text.text = _labelStr + _sumStr + _statusValue.ToString();
	}
}
