/*
 * Drives one sort button for one of three gear lists and supplies the matching sorted lists. The
 * chosen key for each list kind lives in a static field shared by every instance and is saved
 * through Player.Instance as an int. Init loads the saved key and shows its label. Each click
 * advances the key one step around its enum, saves it, fires the matching callback and refreshes
 * the label. The static Get...List methods reload the saved key before sorting, and every key
 * sorts descending except Id, which sorts ascending.
 */
using DB.Master;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearSortButton : MonoBehaviour
{
	/// <summary>
	/// Values run 0 to 7 and ChangeSortTypeMGear steps through them with ++, so this order is the
	/// click order, and Conversion must stay last for the wrap back to Rank to work.
	/// </summary>
	public enum GearSortTypeMGear
	{
		Rank = 0,
		Id = 1,
		Hp = 2,
		Attack = 3,
		Defense = 4,
		Luck = 5,
		Mobility = 6,
		Conversion = 7
	}

	/// <summary>
	/// Spec sits at 1, so every later value is one higher than in the other two enums; since keys
	/// are saved as plain ints, reordering members changes what an existing saved setting means.
	/// </summary>
	public enum GearSortTypeTGear
	{
		Rank = 0,
		Spec = 1,
		Id = 2,
		Hp = 3,
		Attack = 4,
		Defense = 5,
		Luck = 6,
		Mobility = 7,
		Conversion = 8
	}

	/// <summary>
	/// Same values and click cycle as the MGear enum, stepped by ChangeSortTypeGvgGear.
	/// </summary>
	public enum GearSortTypeGvgGear
	{
		Rank = 0,
		Id = 1,
		Hp = 2,
		Attack = 3,
		Defense = 4,
		Luck = 5,
		Mobility = 6,
		Conversion = 7
	}

	/// <summary>
	/// Selects which enum, static field, save key, callback and label table a button instance works
	/// with.
	/// </summary>
	public enum SortType
	{
		MGear = 0,
		TGear = 1,
		GvgGear = 2
	}

	/// <summary>
	/// Set only in Init; before that it holds MGear, the enum default.
	/// </summary>
	private SortType _sortType;

	private Button _button;

	private Text _text;

	/// <summary>
	/// Static, so all buttons of one kind and the static list methods share a single current value,
	/// and the latest click from any instance wins.
	/// </summary>
	private static GearSortTypeTGear _currentSortTypeTGear;

	private static GearSortTypeMGear _currentSortTypeMGear;

	private static GearSortTypeGvgGear _currentSortTypeGvgGear;

	/// <summary>
	/// Invoked after each change with the new value, once that value is saved; if it is left null,
	/// the change is still saved and the label still updated.
	/// </summary>
	public Action<GearSortTypeTGear> _onSortTypeChangeTGear;

	public Action<GearSortTypeMGear> _onSortTypeChangeMGear;

	public Action<GearSortTypeGvgGear> _onSortTypeChangeGvgGear;

	/// <summary>
	/// Each list kind keeps its own saved int, so the three lists remember separate choices.
	/// </summary>
	private const string SAVE_KEY_M_GEAR = "GearSortSaveKeyMGear";

	private const string SAVE_KEY_T_GEAR = "GearSortSaveKeyTGear";

	private const string SAVE_KEY_GVG_GEAR = "GearSortSaveKeyGvgGear";

	/// <summary>
	/// Label for each TGear key, with parameter names taken from Def.Define._paramTypeToName; every
	/// enum value needs an entry because SetButtonText indexes this table directly.
	/// </summary>
	private Dictionary<GearSortTypeTGear, string> _dicSortTypeTGearToButtonName = new Dictionary<GearSortTypeTGear, string>
{
	{
		GearSortTypeTGear.Rank,
		"ランク順"
	},
	{
		GearSortTypeTGear.Spec,
		"Spec順"
	},
	{
		GearSortTypeTGear.Id,
		"ID順"
	},
	{
		GearSortTypeTGear.Hp,
		"最大" + Def.Define._paramTypeToName[Def.Enum.ParamType.hp] + "順"
	},
	{
		GearSortTypeTGear.Attack,
		Def.Define._paramTypeToName[Def.Enum.ParamType.attack] + "順"
	},
	{
		GearSortTypeTGear.Defense,
		Def.Define._paramTypeToName[Def.Enum.ParamType.defense] + "順"
	},
	{
		GearSortTypeTGear.Luck,
		Def.Define._paramTypeToName[Def.Enum.ParamType.luck] + "順"
	},
	{
		GearSortTypeTGear.Mobility,
		Def.Define._paramTypeToName[Def.Enum.ParamType.mobility] + "順"
	},
	{
		GearSortTypeTGear.Conversion,
		Def.Define._paramTypeToName[Def.Enum.ParamType.conversion] + "順"
	}
};

	/// <summary>
	/// MGear labels, built the same way and with the same requirement that every key is present.
	/// </summary>
	private Dictionary<GearSortTypeMGear, string> _dicSortTypeMGearToButtonName = new Dictionary<GearSortTypeMGear, string>
{
	{
		GearSortTypeMGear.Rank,
		"ランク順"
	},
	{
		GearSortTypeMGear.Id,
		"ID順"
	},
	{
		GearSortTypeMGear.Hp,
		"最大" + Def.Define._paramTypeToName[Def.Enum.ParamType.hp] + "順"
	},
	{
		GearSortTypeMGear.Attack,
		Def.Define._paramTypeToName[Def.Enum.ParamType.attack] + "順"
	},
	{
		GearSortTypeMGear.Defense,
		Def.Define._paramTypeToName[Def.Enum.ParamType.defense] + "順"
	},
	{
		GearSortTypeMGear.Luck,
		Def.Define._paramTypeToName[Def.Enum.ParamType.luck] + "順"
	},
	{
		GearSortTypeMGear.Mobility,
		Def.Define._paramTypeToName[Def.Enum.ParamType.mobility] + "順"
	},
	{
		GearSortTypeMGear.Conversion,
		Def.Define._paramTypeToName[Def.Enum.ParamType.conversion] + "順"
	}
};

	/// <summary>
	/// GvgGear labels, built the same way and with the same requirement that every key is present.
	/// </summary>
	private Dictionary<GearSortTypeGvgGear, string> _dicSortTypeGVGGearToButtonName = new Dictionary<GearSortTypeGvgGear, string>
{
	{
		GearSortTypeGvgGear.Rank,
		"ランク順"
	},
	{
		GearSortTypeGvgGear.Id,
		"ID順"
	},
	{
		GearSortTypeGvgGear.Hp,
		"最大" + Def.Define._paramTypeToName[Def.Enum.ParamType.hp] + "順"
	},
	{
		GearSortTypeGvgGear.Attack,
		Def.Define._paramTypeToName[Def.Enum.ParamType.attack] + "順"
	},
	{
		GearSortTypeGvgGear.Defense,
		Def.Define._paramTypeToName[Def.Enum.ParamType.defense] + "順"
	},
	{
		GearSortTypeGvgGear.Luck,
		Def.Define._paramTypeToName[Def.Enum.ParamType.luck] + "順"
	},
	{
		GearSortTypeGvgGear.Mobility,
		Def.Define._paramTypeToName[Def.Enum.ParamType.mobility] + "順"
	},
	{
		GearSortTypeGvgGear.Conversion,
		Def.Define._paramTypeToName[Def.Enum.ParamType.conversion] + "順"
	}
};

	/// <summary>
	/// Awake runs when the component is created, so the MGear reset in changetype happens whenever
	/// a button object wakes.
	/// </summary>
	public void Awake()
	{
		changetype();
	}

	/// <summary>
	/// Forces the MGear key to Id, saves it and notifies any MGear listener, overwriting whatever
	/// MGear choice was stored; the TGear and GvgGear choices are untouched.
	/// </summary>
	public void changetype()
	{
		_currentSortTypeMGear = GearSortTypeMGear.Id;
		Player.Instance.SetInt("GearSortSaveKeyMGear", (int)_currentSortTypeMGear);
		if (_onSortTypeChangeMGear != null)
		{
			_onSortTypeChangeMGear(_currentSortTypeMGear);
		}
	}

	/// <summary>
	/// Must be called before the button is used: it binds the kind, finds the Button on this object
	/// and the first Text under it, loads the saved key, shows its label, then wires the click.
	/// </summary>
	public void Init(SortType sortType)
	{
		_sortType = sortType;

		_button = GetComponent<Button>();
		// Missing components are tolerated: without a Button no click is wired, and without a Text
		// no label is written.
		if ((bool)_button)
		{
			_text = _button.GetComponentInChildren<Text>();
		}
		if ((bool)_text)
		{
			UITextFormatter uITextFormatter = _text.gameObject.AddComponent<UITextFormatter>();
			uITextFormatter._Format = UITextFormatter.Format.txt_label_clear_white_ss;
		}
		// Loading must come before SetButtonText, which picks the label from the static current
		// value.
		LoadSortType(_sortType);
		SetButtonText();
		if ((bool)_button)
		{
			// Each click advances the key for this button's kind, then refreshes the label to
			// match.
			_button.SetOnClick(null, delegate(object obj)
			{
				switch (_sortType)
				{
				case SortType.TGear:
					ChangeSortTypeTGear();
					break;
				case SortType.MGear:
					ChangeSortTypeMGear();
					break;
				case SortType.GvgGear:
					ChangeSortTypeGvgGear();
					break;
				}
				SetButtonText();
			});
		}
	}

	/// <summary>
	/// Steps to the next key and wraps from Conversion back to Rank, e.g. Mobility (7) goes to
	/// Conversion (8), then to Rank (0). The value is saved before listeners run, so a listener
	/// that calls GetSortedTGearList, which reloads from the save, sees the new key.
	/// </summary>
	private void ChangeSortTypeTGear()
	{
		if (_currentSortTypeTGear == GearSortTypeTGear.Conversion)
		{
			_currentSortTypeTGear = GearSortTypeTGear.Rank;
		}
		else
		{
			_currentSortTypeTGear++;
		}
		Player.Instance.SetInt("GearSortSaveKeyTGear", (int)_currentSortTypeTGear);
		if (_onSortTypeChangeTGear != null)
		{
			_onSortTypeChangeTGear(_currentSortTypeTGear);
		}
	}

	/// <summary>
	/// Same cycle for MGear, from Rank (0) through Conversion (7) and back to Rank.
	/// </summary>
	private void ChangeSortTypeMGear()
	{
		if (_currentSortTypeMGear == GearSortTypeMGear.Conversion)
		{
			_currentSortTypeMGear = GearSortTypeMGear.Rank;
		}
		else
		{
			_currentSortTypeMGear++;
		}
		Player.Instance.SetInt("GearSortSaveKeyMGear", (int)_currentSortTypeMGear);
		if (_onSortTypeChangeMGear != null)
		{
			_onSortTypeChangeMGear(_currentSortTypeMGear);
		}
	}

	/// <summary>
	/// Same cycle for GvgGear, from Rank (0) through Conversion (7) and back to Rank.
	/// </summary>
	private void ChangeSortTypeGvgGear()
	{
		if (_currentSortTypeGvgGear == GearSortTypeGvgGear.Conversion)
		{
			_currentSortTypeGvgGear = GearSortTypeGvgGear.Rank;
		}
		else
		{
			_currentSortTypeGvgGear++;
		}
		Player.Instance.SetInt("GearSortSaveKeyGvgGear", (int)_currentSortTypeGvgGear);
		if (_onSortTypeChangeGvgGear != null)
		{
			_onSortTypeChangeGvgGear(_currentSortTypeGvgGear);
		}
	}

	/// <summary>
	/// Does nothing if no Text was found; otherwise writes the label for the current key of this
	/// button's kind.
	/// </summary>
	private void SetButtonText()
	{
		if (!_text)
		{
			return;
		}
		switch (_sortType)
		{
		case SortType.MGear:
			_text.text = _dicSortTypeMGearToButtonName[_currentSortTypeMGear];
			break;
		case SortType.TGear:
			_text.text = _dicSortTypeTGearToButtonName[_currentSortTypeTGear];
			break;
		case SortType.GvgGear:
			_text.text = _dicSortTypeGVGGearToButtonName[_currentSortTypeGvgGear];
			break;
		}
	}

	/// <summary>
	/// Copies the saved int for one kind into its static field with a plain cast, so the stored
	/// number maps to whichever enum member holds that value.
	/// </summary>
	public static void LoadSortType(SortType sortType)
	{
		switch (sortType)
		{
		case SortType.MGear:
			_currentSortTypeMGear = (GearSortTypeMGear)Player.Instance.GetInt("GearSortSaveKeyMGear");
			break;
		case SortType.TGear:
			_currentSortTypeTGear = (GearSortTypeTGear)Player.Instance.GetInt("GearSortSaveKeyTGear");
			break;
		case SortType.GvgGear:
			_currentSortTypeGvgGear = (GearSortTypeGvgGear)Player.Instance.GetInt("GearSortSaveKeyGvgGear");
			break;
		}
	}

	/// <summary>
	/// Returns a new list built from Player.Instance.Gears, so sorting leaves the player's own list
	/// in its order. The key is reloaded from the save first, so the result follows the last saved
	/// choice.
	/// </summary>
	public static List<TGear> GetSortedTGearList()
	{
		LoadSortType(SortType.TGear);
		List<TGear> list = new List<TGear>();
		list.AddRange(Player.Instance.Gears);
		// For any key other than Id, the list is first put in ascending id order and then sorted
		// again by the chosen key.
		if (_currentSortTypeTGear != GearSortTypeTGear.Id)
		{
			list.Sort((TGear a, TGear b) => a.Id - b.Id);
		}
		// Comparers return b minus a for descending order: with rarities a=5 and b=3 the result is
		// -2, so a comes first. Only Id returns a minus b, giving ascending order.
		list.Sort(delegate(TGear a, TGear b)
		{
			switch (_currentSortTypeTGear)
			{
			case GearSortTypeTGear.Rank:
				return b._mGear.rarity - a._mGear.rarity;
			case GearSortTypeTGear.Spec:
				{
					// Spec is a float and can't be returned as an int comparison, so only the sign
					// of the difference is returned.
					float diff = b._specIncludeCharaAndHq - a._specIncludeCharaAndHq;
					if (diff > 0f)
					{
						return 1;
					}
					if (diff < 0f)
					{
						return -1;
					}
					return 0;
				}
			case GearSortTypeTGear.Id:
				return a.Id - b.Id;
			case GearSortTypeTGear.Hp:
				return b._totalHp - a._totalHp;
			case GearSortTypeTGear.Attack:
				return b._totalAttack - a._totalAttack;
			case GearSortTypeTGear.Defense:
				return b._totalDefense - a._totalDefense;
			case GearSortTypeTGear.Luck:
				return b._totalLuck - a._totalLuck;
			case GearSortTypeTGear.Mobility:
				return b._totalMobility - a._totalMobility;
			case GearSortTypeTGear.Conversion:
				return b._totalConversion - a._totalConversion;
			// A saved value outside the enum falls back to rank order.
			default:
				return b._mGear.rarity - a._mGear.rarity;
			}
		});
		return list;
	}

	/// <summary>
	/// Same flow over every m_gear from the master table, comparing the master's base stats instead
	/// of a player's totals.
	/// </summary>
	public static List<m_gear> GetSortedMGearList()
	{
		LoadSortType(SortType.MGear);
		List<m_gear> list = new List<m_gear>();
		list.AddRange(MasterBase<m_gear>.GetAll(false));
		if (_currentSortTypeMGear != GearSortTypeMGear.Id)
		{
			list.Sort((m_gear a, m_gear b) => a.id - b.id);
		}
		list.Sort(delegate(m_gear a, m_gear b)
		{
			switch (_currentSortTypeMGear)
			{
			case GearSortTypeMGear.Rank:
				return b.rarity - a.rarity;
			case GearSortTypeMGear.Id:
				return a.id - b.id;
			case GearSortTypeMGear.Hp:
				return b._hp - a._hp;
			case GearSortTypeMGear.Attack:
				return b._attack - a._attack;
			case GearSortTypeMGear.Defense:
				return b._defense - a._defense;
			case GearSortTypeMGear.Luck:
				return b._luck - a._luck;
			case GearSortTypeMGear.Mobility:
				return b._mobility - a._mobility;
			case GearSortTypeMGear.Conversion:
				return b._conversion - a._conversion;
			default:
				return b.rarity - a.rarity;
			}
		});
		return list;
	}

	/// <summary>
	/// Copies the given array into a list, sorts it by the saved GvgGear key and returns a new
	/// array, leaving the input array's order unchanged; an empty array gives an empty result.
	/// </summary>
	public static GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel[] GetSortedGvGGearList(GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel[] haveGearArr)
	{
		LoadSortType(SortType.GvgGear);
		List<GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel> list = new List<GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel>();
		list.AddRange(haveGearArr);
		if (_currentSortTypeGvgGear != GearSortTypeGvgGear.Id)
		{
			list.Sort((GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel a, GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel b) => a.GearInfo.GearId - b.GearInfo.GearId);
		}
		list.Sort(delegate(GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel a, GvGPlayModel.GvGPlayPhoenixHaveGearInfoModel b)
		{
			switch (_currentSortTypeGvgGear)
			{
			case GearSortTypeGvgGear.Rank:
				return b.GearInfo.Rank - a.GearInfo.Rank;
			case GearSortTypeGvgGear.Id:
				return a.GearInfo.GearId - b.GearInfo.GearId;
			case GearSortTypeGvgGear.Hp:
				{
					// The difference is held in a long and reduced to -1, 0 or 1 for the comparer.
					// For example, b.HPMax 1200 and a.HPMax 800 give 400, which returns 1 and puts
					// b first.
					long diff = b.GearInfo.HPMax - a.GearInfo.HPMax;
					if (diff > 0)
					{
						return 1;
					}
					if (diff < 0)
					{
						return -1;
					}
					return 0;
				}
			case GearSortTypeGvgGear.Attack:
				{
					long diff = b.GearInfo.Atk - a.GearInfo.Atk;
					if (diff > 0)
					{
						return 1;
					}
					if (diff < 0)
					{
						return -1;
					}
					return 0;
				}
			case GearSortTypeGvgGear.Defense:
				{
					long diff = b.GearInfo.Def - a.GearInfo.Def;
					if (diff > 0)
					{
						return 1;
					}
					if (diff < 0)
					{
						return -1;
					}
					return 0;
				}
			case GearSortTypeGvgGear.Luck:
				{
					long diff = b.GearInfo.Luck - a.GearInfo.Luck;
					if (diff > 0)
					{
						return 1;
					}
					if (diff < 0)
					{
						return -1;
					}
					return 0;
				}
			case GearSortTypeGvgGear.Mobility:
				{
					long diff = b.GearInfo.Speed - a.GearInfo.Speed;
					if (diff > 0)
					{
						return 1;
					}
					if (diff < 0)
					{
						return -1;
					}
					return 0;
				}
			case GearSortTypeGvgGear.Conversion:
				{
					long diff = b.GearInfo.Torque - a.GearInfo.Torque;
					if (diff > 0)
					{
						return 1;
					}
					if (diff < 0)
					{
						return -1;
					}
					return 0;
				}
			default:
				return b.GearInfo.Rank - a.GearInfo.Rank;
			}
		});
		return list.ToArray();
	}

    /// <summary>
    /// Builds the stat caption shown with a GvG gear for the current key: a name and the matching
    /// value, or an empty string for Id. It reads the static value without reloading it, so it
    /// reflects the last load or click.
    /// </summary>
    public static string GetGvGSortText(GvGPlayModel.GvGPlayPhoenixGearInfoModel gear)
    {
        string text = string.Empty;
		switch (_currentSortTypeGvgGear)
		{
		case GearSortTypeGvgGear.Rank:
			text = "ランク:" + gear.Rank;
			break;
		case GearSortTypeGvgGear.Id:
			text = string.Empty;
			break;
		case GearSortTypeGvgGear.Hp:
			text = "最大HP:" + gear.HPMax;
			break;
		case GearSortTypeGvgGear.Attack:
			text = Def.Define._paramTypeToName[Def.Enum.ParamType.attack] + ":" + gear.Atk;
			break;
		case GearSortTypeGvgGear.Defense:
			text = Def.Define._paramTypeToName[Def.Enum.ParamType.defense] + ":" + gear.Def;
			break;
		case GearSortTypeGvgGear.Luck:
			text = Def.Define._paramTypeToName[Def.Enum.ParamType.luck] + ":" + gear.Luck;
			break;
		case GearSortTypeGvgGear.Mobility:
			text = Def.Define._paramTypeToName[Def.Enum.ParamType.mobility] + ":" + gear.Speed;
			break;
		case GearSortTypeGvgGear.Conversion:
			text = Def.Define._paramTypeToName[Def.Enum.ParamType.conversion] + ":" + gear.Torque;
			break;
		}
        return text;
    }
}
