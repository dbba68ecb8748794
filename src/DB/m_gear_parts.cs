/*
 * Holds one master-data row for a gear part, scales its stats by system factors, and finds the
 * rows linked to it: its gear, its merge recipe and its material creation details. Links are
 * stored as positions in the other master tables. -2 means the position has not been looked up
 * yet, and -1 means no row matched. PreBuild fills these positions ahead of time; otherwise each
 * getter looks its position up on first use and keeps it. Creation details become a
 * material-to-quantity dictionary and the merge recipe becomes a list of required parts, and both
 * feed the can-create and have-all checks. The IncludeCustomParts checks run the same test over
 * every row sharing this gear_id and gear_parts_type, and the ownership checks read
 * Player.Instance.
 */
namespace DB
{
	using UnityEngine;
	using System.Collections.Generic;

	namespace Master
	{
		public class m_gear_parts : MasterBase<m_gear_parts>
		{
			public int id;
			public int gear_id;
			public int gear_parts_type;
			public int variation;
			public int max_lv;
			public int rarity;
			public int hp;
			public int attack;
			public int defense;
			public int luck;
			public int mobility;
			public int conversion;
			public int hp_lv_up_probability;
			public int attack_lv_up_probability;
			public int defense_lv_up_probability;
			public int luck_lv_up_probability;
			public int mobility_lv_up_probability;
			public int conversion_lv_up_probability;
			public int creation_price;
			public int composition_price;
			public int base_price;
			public string enabled_from;
			public string enabled_to;
			/// <summary>
			/// Built on first access to _variationPartsList. One list instance is then handed to
			/// every variation in the group, so changing it changes what all of them see.
			/// </summary>
			[System.NonSerialized]
			private List<m_gear_parts> _VariationPartsList; // 同系統のパーツリストを取得

			///------------------------------------

			[SerializeField]
			private int _MGearI = -2;
			/// <summary>
			/// Becomes true once _MGearPartsCreationDetailListI holds this part's detail positions,
			/// whether PreBuild or the getter filled it.
			/// </summary>
			[SerializeField]
			private bool _MGearPartsCreationDetailListF = false;
			/// <summary>
			/// Positions of this part's rows inside m_gear_parts_creation_detail.GetAll(), in table
			/// order.
			/// </summary>
			[SerializeField]
			private List<int> _MGearPartsCreationDetailListI;
			/// <summary>
			/// Row objects resolved from the positions above; built once and reused on later calls.
			/// </summary>
			[System.NonSerialized]
			private List<m_gear_parts_creation_detail> _MGearPartsCreationDetailList;
			/// <summary>
			/// Position in the m_gear_parts_composition table whose gear_parts_id equals this id;
			/// uses the same -2 and -1 codes as _MGearI.
			/// </summary>
			[SerializeField]
			private int _MGearPartsCompositionI = -2;
			/// <summary>
			/// Marks _RequiredPartsList as resolved, even when it ended up empty.
			/// </summary>
			private bool _RequiredPartsListF = false;
			[System.NonSerialized]
			private List<m_gear_parts> _RequiredPartsList;
			private bool _RequiredMaterialDicF = false;
			/// <summary>
			/// Material row mapped to the total quantity of it across all of this part's creation
			/// details.
			/// </summary>
			private Dictionary<m_material, int> _RequiredMaterialDic;

			///----------------------------------

			public int _hp
			{
				get
				{
					// Scaled value, not the raw column. For example, hp 12 with a factor of 10
					// gives 120. _evaluation uses the raw hp instead.
					return hp * m_system_config._hpFactor;
				}
			}

			public int _attack
			{
				get
				{
					return attack * m_system_config._attackFactor;
				}
			}

			public int _defense
			{
				get
				{
					return defense * m_system_config._defenseFactor;
				}
			}

			public int _luck
			{
				get
				{
					return luck * m_system_config._luckFactor;
				}
			}

			public int _mobility
			{
				get
				{
					return mobility * m_system_config._mobilityFactor;
				}
			}

			public int _conversion
			{
				get
				{
					return conversion * m_system_config._conversionFactor;
				}
			}

			/// <summary>
			/// パーツの評価(hp+attack+defense+luck+mobility+conversion)
			/// </summary>
			public int _evaluation
			{
				get
				{
					// Adds the raw, unscaled stats. For example, 10+5+5+3+2+1 gives 26.
					int ret = 0;
					ret += hp;
					ret += attack;
					ret += defense;
					ret += luck;
					ret += mobility;
					ret += conversion;
					return ret;
				}
			}

			public int _evaluationMax
			{
				get
				{
					// Adds max_lv to the raw stat sum. For example, an evaluation of 26 with
					// max_lv 20 gives 46.
					return _evaluation + max_lv;
				}
			}

			public string _partsTypeName
			{
				get
				{
					// Turns type codes 0 to 6 into display labels. Any other code gives an empty
					// string.
					if (gear_parts_type == 5)
					{
						return "エンジン";
					}
					else if (gear_parts_type == 0)
					{
						return "フロントアーマー";
					}
					else if (gear_parts_type == 3)
					{
						return "レフトアーマー";
					}
					else if (gear_parts_type == 1)
					{
						return "リアアーマー";
					}
					else if (gear_parts_type == 2)
					{
						return "ライトアーマー";
					}
					else if (gear_parts_type == 6)
					{
						return "タイヤ";
					}
					else if (gear_parts_type == 4)
					{
						return "トップアーマー";
					}
					return string.Empty;
				}
			}

			public string _fullName2Line
			{
				get
				{
					// Empty when the gear row was not found. When the gear exists but the type
					// code is not 0 to 6, it is also empty, not just the gear name.
					if (_mGear == null)
					{
						return string.Empty;
					}
					if (gear_parts_type == 5)
					{
						return _mGear.name + "\nエンジン";
					}
					else if (gear_parts_type == 0)
					{
						return _mGear.name + "\nフロントアーマー";
					}
					else if (gear_parts_type == 3)
					{
						return _mGear.name + "\nレフトアーマー";
					}
					else if (gear_parts_type == 1)
					{
						return _mGear.name + "\nリアアーマー";
					}
					else if (gear_parts_type == 2)
					{
						return _mGear.name + "\nライトアーマー";
					}
					else if (gear_parts_type == 6)
					{
						return _mGear.name + "\nタイヤ";
					}
					else if (gear_parts_type == 4)
					{
						return _mGear.name + "\nトップアーマー";
					}
					return string.Empty;
				}
			}

			public string _fullName1Line
			{
				get
				{
					// Same mapping as _fullName2Line, except a space separates the gear name from
					// the type label instead of a newline.
					if (_mGear == null)
					{
						return string.Empty;
					}
					if (gear_parts_type == 5)
					{
						return _mGear.name + " エンジン";
					}
					else if (gear_parts_type == 0)
					{
						return _mGear.name + " フロントアーマー";
					}
					else if (gear_parts_type == 3)
					{
						return _mGear.name + " レフトアーマー";
					}
					else if (gear_parts_type == 1)
					{
						return _mGear.name + " リアアーマー";
					}
					else if (gear_parts_type == 2)
					{
						return _mGear.name + " ライトアーマー";
					}
					else if (gear_parts_type == 6)
					{
						return _mGear.name + " タイヤ";
					}
					else if (gear_parts_type == 4)
					{
						return _mGear.name + " トップアーマー";
					}
					return string.Empty;
				}
			}

			public List<m_gear_parts> _variationPartsList
			{
				get
				{
					if (_VariationPartsList == null)
					{
						_VariationPartsList = new List<m_gear_parts>();
						// The group includes this row itself, because it matches its own gear_id
						// and gear_parts_type.
						_VariationPartsList = GetAll().FindAll(a => a.gear_id == this.gear_id && a.gear_parts_type == this.gear_parts_type);

						// Hands the same list to every member, so the first access from any
						// variation fills the cache for the whole group.
						foreach (var _variation in _VariationPartsList)
						{
							_variation._variationPartsList = _VariationPartsList;
						}
					}
					return _VariationPartsList;
				}
				set
				{
					_VariationPartsList = value;
				}
			}

			public Def.Enum.PartsType _partsType
			{
				get
				{
					// A plain cast with no range check, so codes outside the enum pass through
					// unchanged.
					return (Def.Enum.PartsType)gear_parts_type;
				}
			}

			public override void PreBuild()
			{
				// Numbers every creation detail by its table position so that their positions can
				// be collected below. The whole table is renumbered each time any part runs
				// PreBuild.
				var listCreationDetail = m_gear_parts_creation_detail.GetAll();
				for (int i = 0; i < listCreationDetail.Count; i++)
				{
					listCreationDetail[i]._ListIndex = i;
				}

				// FindIndex returns -1 when nothing matches, and _mGear turns that into null.
				_MGearI = MasterBase<m_gear>.GetAll().FindIndex(a => a.id == gear_id);
				_MGearPartsCompositionI = MasterBase<m_gear_parts_composition>.GetAll().FindIndex(a => a.gear_parts_id == id);
				// Keeps positions rather than the rows. They are read back by index later, so they
				// stay valid only while the table order does not change.
				_MGearPartsCreationDetailListI = MasterBase<m_gear_parts_creation_detail>.GetAll().FindAll(a => a.gear_parts_id == id).ConvertAll(a => a._ListIndex);
				_MGearPartsCreationDetailListF = true;
			}

			public m_gear _mGear
			{
				get
				{
					// Only -2 starts a lookup. A stored -1 is kept and returns null without
					// searching again.
					if (_MGearI == -2)
					{
						_MGearI = MasterBase<m_gear>.GetAll().FindIndex(a => a.id == gear_id);
					}
					return _MGearI == -1 ? null : MasterBase<m_gear>.GetAll()[_MGearI];
				}
			}

			public m_gear_parts_composition _mGearPartsComposition
			{
				get
				{
					// Works like _mGear. At most one recipe is linked, the first whose
					// gear_parts_id equals this id.
					if (_MGearPartsCompositionI == -2)
					{
						_MGearPartsCompositionI = MasterBase<m_gear_parts_composition>.GetAll().FindIndex(a => a.gear_parts_id == id);
					}
					return _MGearPartsCompositionI == -1 ? null : MasterBase<m_gear_parts_composition>.GetAll()[_MGearPartsCompositionI];
				}
			}

			public List<m_gear_parts_creation_detail> _mGearPartsCreationDetailList
			{
				get
				{
					// Used when PreBuild has not run: it does the same numbering and collecting
					// here.
					if (_MGearPartsCreationDetailListF == false)
					{
						var listCreationDetail = m_gear_parts_creation_detail.GetAll();
						for (int i = 0; i < listCreationDetail.Count; i++)
						{
							listCreationDetail[i]._ListIndex = i;
						}

						_MGearPartsCreationDetailListI = MasterBase<m_gear_parts_creation_detail>.GetAll().FindAll(a => a.gear_parts_id == id).ConvertAll(a => a._ListIndex);
						_MGearPartsCreationDetailListF = true;
					}

					if (_MGearPartsCreationDetailList == null)
					{
						// Turns the stored positions into rows by reading the current detail table
						// at each position.
						_MGearPartsCreationDetailList = _MGearPartsCreationDetailListI.ConvertAll(a => MasterBase<m_gear_parts_creation_detail>.GetAll()[a]);
					}

					return _MGearPartsCreationDetailList;
				}
			}

			public List<m_gear_parts> _requiredPartsList
			{
				get
				{
					if (!_RequiredPartsListF)
					{
						// Starts from an empty list so that callers get a list, not null, when no
						// recipe exists.
						_RequiredPartsList = new List<m_gear_parts>();
						if (_mGearPartsComposition != null)
						{
							// Uses the recipe's own list instance instead of a copy.
							_RequiredPartsList = _mGearPartsComposition._mGearPartsList;
						}
						_RequiredPartsListF = true;
					}
					return _RequiredPartsList;
				}
			}

			public Dictionary<m_material, int> _requiredMaterialDic
			{
				get
				{
					if (!_RequiredMaterialDicF)
					{
						// For example, two details for the same material with quantities 3 and 2
						// give {material: 5}. Details that are null or whose material was not
						// found are skipped.
						_RequiredMaterialDic = new Dictionary<m_material, int>();
						// 複数にまたがって必要な素材がいるかもしれない
						for (int i = 0; i < _mGearPartsCreationDetailList.Count; i++)
						{
							m_gear_parts_creation_detail gpcd = _mGearPartsCreationDetailList[i];
							if (gpcd != null && gpcd._mMaterial != null)
							{
								if (!_RequiredMaterialDic.ContainsKey(gpcd._mMaterial))
								{
									_RequiredMaterialDic.Add(gpcd._mMaterial, gpcd.quantity);
								}
								else
								{
									_RequiredMaterialDic[gpcd._mMaterial] += gpcd.quantity;
								}
							}
						}
						_RequiredMaterialDicF = true;
					}
					return _RequiredMaterialDic;
				}
			}



			// 素材からパーツ生成可能かどうか
			public bool _canCreateFromMaterial
			{
				get
				{
					// True only when at least one detail's material was found. Details whose
					// materials were not found do not count.
					return (_requiredMaterialDic.Count > 0) ? true : false;
				}
			}
			// パーツからパーツ合成可能かどうか
			public bool _canCreateFromParts
			{
				get
				{
					// True when the recipe resolved to at least one part. Without a recipe the
					// list is empty, so the result is false.
					return (_requiredPartsList.Count > 0) ? true : false;
				}
			}


			/// <summary>
			/// 同系統のパーツのいずれかが素材から生成可能かどうか
			/// </summary>
			public bool _canCreateFromMaterialIncludeCustomParts
			{
				get
				{
					// Goes through the whole variation group, this row included, and stops at the
					// first that can be made from materials.
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						if (_variationPartsList[i]._canCreateFromMaterial)
						{
							return true;
						}
					}
					return false;
				}
			}



			/// <summary>
			/// 同系統のパーツのいずれかがパーツ合成で作成可能かどうか
			/// </summary>
			public bool _canCreateFromPartsIncludingCustomParts
			{
				get
				{
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						if (_variationPartsList[i]._canCreateFromParts)
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>
			/// パーツの必要素材を少なくとも一種類所持しているかどうか
			/// </summary>
			public bool _haveSomeRequiredMaterial
			{
				get
				{
					// Only compares material_id with the ids the player holds; quantity is not
					// checked. It is false when there are no details or the player has no
					// materials.
					bool result = false;

					for (int i = 0; i < _mGearPartsCreationDetailList.Count; i++)
					{
						for (int j = 0; j < Player.Instance.Materials.Count; j++)
						{
							result = _mGearPartsCreationDetailList[i].material_id == Player.Instance.Materials[j].Id;
							if (result)
							{
								return result;
							}
						}
					}

					return result;
				}
			}

			/// <summary>
			/// パーツの必要パーツを少なくとも一つ所持しているかどうか
			/// </summary>
			public bool _haveSomeRequiredParts
			{
				get
				{
					// Counts only parts that are neither equipped nor listed on the bazaar, and
					// matches them through the master row id of each owned part.
					List<TParts> workingParts = new List<TParts>() { };
					workingParts.AddRange(Player.Instance.Parts.FindAll(a => !a._isEquipped && !a.IsBazaar));

					for (int i = 0; i < _requiredPartsList.Count; i++)
					{
						m_gear_parts required_parts = _requiredPartsList[i];
						TParts have = workingParts.Find(a => a._mParts.id == required_parts.id);
						if (have != null)
						{
							return true;
						}
					}

					return false;
				}
			}

			/// <summary>
			/// パーツの必要素材をすべて揃えているかどうか
			/// </summary>
			public bool _haveAllRequiredMaterial
			{
				get
				{
					// False when there is no material recipe, so a part with no details never
					// counts as fully supplied.
					if (!_canCreateFromMaterial)
					{
						return false;
					}

					// Each detail row is checked on its own quantity through
					// Player.Instance.HaveRequiredMaterial. The quantities summed in
					// _requiredMaterialDic are not used here.
					for (int i = 0; i < _mGearPartsCreationDetailList.Count; i++)
					{
						if (Player.Instance.HaveRequiredMaterial(_mGearPartsCreationDetailList[i].material_id, _mGearPartsCreationDetailList[i].quantity) == false)
						{
							return false;
						}
					}

					return true;
				}
			}

			/// <summary>
			/// パーツの必要パーツをすべて揃えているかどうか
			/// </summary>
			public bool _haveAllRequiredParts
			{
				get
				{
					if (!_canCreateFromParts)
					{
						return false;
					}

					// Each owned part is removed once matched, so no owned part counts twice. For
					// example, if the recipe needs the same part twice and the player holds one,
					// the second search finds nothing and the result is false.
					List<TParts> workingParts = new List<TParts>() { };
					workingParts.AddRange(Player.Instance.Parts.FindAll(a => !a._isEquipped && !a.IsBazaar));

					for (int i = 0; i < _requiredPartsList.Count; i++)
					{
						TParts have = workingParts.Find(a => _requiredPartsList[i].id == a._mParts.id);
						if (have == null)
						{
							return false;
						}
						workingParts.Remove(have);
					}

					return true;
				}
			}

			/// <summary>
			/// 素材があり、素材合成でパーツ作成可能かどうか
			/// </summary>
			public bool _haveSomeMaterialForPartsCreationIncludingCustomParts
			{
				get
				{
					// A variation counts only if it has a material recipe and the player holds at
					// least one of its material types.
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						if (_variationPartsList[i]._canCreateFromMaterial && _variationPartsList[i]._haveSomeRequiredMaterial)
						{
							return true;
						}
					}
					return false;
				}
			}


			/// <summary>
			/// 必要パーツがありパーツ合成でパーツ作成可能かどうか
			/// </summary>
			public bool _haveSomePartsForPartsMergeIncludingCustomParts
			{
				get
				{
					// A variation counts only if it has a merge recipe and the player holds at
					// least one free copy of a required part.
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						if (_variationPartsList[i]._canCreateFromParts && _variationPartsList[i]._haveSomeRequiredParts)
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>
			/// 素材があり、素材合成でパーツ作成可能かどうか
			/// </summary>
			public bool _haveAllRequiredMaterialForPartsCreationIncludingCustomParts
			{
				get
				{
					// True if any variation has a material recipe whose every detail quantity is
					// met.
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						if (_variationPartsList[i]._canCreateFromMaterial && _variationPartsList[i]._haveAllRequiredMaterial)
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>
			/// 必要パーツがすべてあり、パーツ合成でパーツ作成可能かどうか
			/// </summary>
			public bool _haveAllRequiredPartsForPartsMergeIncludingCustomParts
			{
				get
				{
					// True if any variation's full merge part list can be covered by distinct free
					// owned parts.
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						if (_variationPartsList[i]._canCreateFromParts && _variationPartsList[i]._haveAllRequiredParts)
						{
							return true;
						}
					}
					return false;
				}
			}

			/// <summary>
			/// パーツを、装備していない取引所出品中ではない状態で一つ以上所持しているかどうか
			/// </summary>
			public bool _have
			{
				get
				{
					// Compares each owned part's Id with this row's id. Equipped or bazaar-listed
					// copies do not count.
					return Player.Instance.Parts.Find(a => a.Id == this.id && !a._isEquipped && !a.IsBazaar) == null ? false : true;
				}
			}

			/// <summary>
			/// パーツ、もしくは同シリーズで異なるバリエーションのパーツを、装備していない取引所出品中ではない状態で一つ以上所持しているかどうか
			/// </summary>
			public bool _haveIncludeCustomParts
			{
				get
				{
					// Matches on the owned part's master gear_id and gear_parts_type, so any
					// variation counts.
					return Player.Instance.Parts.Find(a => a._mParts.gear_id == this.gear_id && a._mParts.gear_parts_type == this.gear_parts_type && !a._isEquipped && !a.IsBazaar) == null ? false : true;
				}
			}

			/// <summary>
			/// パーツを、装備していない取引所出品中ではない状態で所持している数
			/// </summary>
			public int _haveCount
			{
				get
				{
					// Counts the owned copies of this exact id that are neither equipped nor on
					// the bazaar.
					return Player.Instance.Parts.FindAll(a => a.Id == this.id && !a._isEquipped && !a.IsBazaar).Count;
				}
			}

			/// <summary>
			/// パーツ、もしくは同シリーズで異なるバリエーションのパーツを、装備していない取引所出品中ではない状態で所持している数
			/// </summary>
			public int _haveCountIncludeCustomParts
			{
				get
				{
					int ret = 0;
					// Adds up _haveCount for each variation in the group, this row included.
					for (int i = 0; i < _variationPartsList.Count; i++)
					{
						ret += _variationPartsList[i]._haveCount;
					}
					return ret;
				}
			}
		}
	}
}
