/*
 * Master row for a gear. Its stats, evaluation and material costs come from its m_gear_parts rows
 * and are checked against the Player singleton's coins, materials, gears and parts. PreBuild
 * numbers every m_gear_parts row with _ListIndex and stores, for this gear, the positions of its
 * parts in m_gear_parts.GetAll(). Only those index lists and their flags carry SerializeField. The
 * part-list getters turn the indices back into part objects on first read, and first rebuild the
 * indices if the flag is still false. Two views exist, all of the gear's parts and only its
 * variation 1 parts, and every other computed member reads one of them, so all depend on GetAll()
 * keeping the order it had when the indices were taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DB
{
    namespace Master
    {
        public class m_gear : MasterBase<m_gear>
        {
            /// <summary>
            /// Each stat getter sums that stat over the variation 1 parts only, so custom parts
            /// never add to it. With no such parts the stat is 0.
            /// </summary>
            public int _hp { get { int v = 0; for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++) { v += this._mGearExcludeCustomPartsList[i]._hp; } return v; } }
            public int _attack { get { int v = 0; for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++) { v += this._mGearExcludeCustomPartsList[i]._attack; } return v; } }
            public int _defense { get { int v = 0; for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++) { v += this._mGearExcludeCustomPartsList[i]._defense; } return v; } }
            public int _luck { get { int v = 0; for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++) { v += this._mGearExcludeCustomPartsList[i]._luck; } return v; } }
            public int _mobility { get { int v = 0; for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++) { v += this._mGearExcludeCustomPartsList[i]._mobility; } return v; } }
            public int _conversion { get { int v = 0; for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++) { v += this._mGearExcludeCustomPartsList[i]._conversion; } return v; } }

            /// <summary>
            /// Applies a discount in ten-thousandths. With assembly_price 2000 and
            /// _gearCapcityFactory 1500, the price is 2000 * (8500 / 10000f) = 1700. The cast to
            /// int truncates any fraction toward zero.
            /// </summary>
            public int _assemblyPriceIncludeDiscount
            {
                get
                {
                    return (int)(this.assembly_price * ((10000 - (Player.Instance._gearCapcityFactory)) / 10000f));
                }
            }

            /// <summary>
            /// Writes _ListIndex on every part first, because both index lists below are built from
            /// those numbers. It then sets both flags so the getters skip their own rebuild.
            /// </summary>
            public override void PreBuild()
            {
                List<m_gear_parts> _tmp = m_gear_parts.GetAll();

                for (int i = 0; i < _tmp.Count; i++)
                {
                    // Overwrites _ListIndex on every part row, not only this gear's, so all gears
                    // share one numbering that follows GetAll() order.
                    _tmp[i]._ListIndex = i;
                }
                // Stores positions rather than objects, so the serialized form holds only ints,
                // kept in GetAll() order.
                this._MGearAllPartsListI = m_gear_parts.GetAll().FindAll(a => a.gear_id == this.id).ConvertAll(a => a._ListIndex);
                this._MGearAllPartsListF = true;

                this._MGearExcludeCustomPartsListI = m_gear_parts.GetAll().FindAll(a => a.gear_id == this.id && a.variation == 1).ConvertAll(a => a._ListIndex);
                this._MGearExcludeCustomPartsListF = true;
            }

            /// <summary>
            /// The flag and index list are the kept state. The object list below is rebuilt from
            /// them at runtime and is marked NonSerialized.
            /// </summary>
            [UnityEngine.SerializeField]
            private bool _MGearAllPartsListF;
            [UnityEngine.SerializeField]
            private List<int> _MGearAllPartsListI;
            [NonSerialized]
            private List<m_gear_parts> _MGearAllPartsList;

            public List<m_gear_parts> _mGearAllPartsList
            {
                get
                {
                    // A false flag means no stored PreBuild result, so the same numbering and
                    // filtering are redone here before the indices are used.
                    if (this._MGearAllPartsListF == false)
                    {
                        //再最新化
                        List<m_gear_parts> _tmp = m_gear_parts.GetAll();

                        for (int i = 0; i < _tmp.Count; i++)
                        {
                            _tmp[i]._ListIndex = i;
                        }

                        this._MGearAllPartsListI = m_gear_parts.GetAll().FindAll(a => a.gear_id == this.id).ConvertAll(a => a._ListIndex);
                        this._MGearAllPartsListF = true;
                    }

                    // The object list is resolved from the indices once and then reused. A later
                    // change to the index list does not replace an already built object list.
                    if (this._MGearAllPartsList == null)
                    {
                        // Each stored index is looked up in GetAll(). An index at or past its
                        // Count makes the List indexer throw ArgumentOutOfRangeException.
                        this._MGearAllPartsList = _MGearAllPartsListI.ConvertAll(a => m_gear_parts.GetAll()[a]);
                    }
                    return this._MGearAllPartsList;
                }
            }

            [UnityEngine.SerializeField]
            private bool _MGearExcludeCustomPartsListF;
            [UnityEngine.SerializeField]
            private List<int> _MGearExcludeCustomPartsListI;
            [NonSerialized]
            private List<m_gear_parts> _MGearExcludeCustomPartsList;


            /// <summary>
            /// Variation 1 parts only. A rebuild done in this getter uses the same filter as
            /// PreBuild.
            /// </summary>
            public List<m_gear_parts> _mGearExcludeCustomPartsList
            {
                get
                {
                    if (this._MGearExcludeCustomPartsListF == false)
                    {
                        //再最新化
                        List<m_gear_parts> _tmp = m_gear_parts.GetAll();

                        for (int i = 0; i < _tmp.Count; i++)
                        {
                            _tmp[i]._ListIndex = i;
                        }

                        this._MGearExcludeCustomPartsListI = m_gear_parts.GetAll().FindAll(a => a.gear_id == this.id && a.variation == 1).ConvertAll(a => a._ListIndex);
                        this._MGearExcludeCustomPartsListF = true;
                    }

                    if (this._MGearExcludeCustomPartsList == null)
                    {
                        // Resolved once from the indices and then reused, in the same way as the
                        // all-parts list.
                        this._MGearExcludeCustomPartsList = _MGearExcludeCustomPartsListI.ConvertAll(a => m_gear_parts.GetAll()[a]);
                    }
                    return this._MGearExcludeCustomPartsList;
                }
            }

            public bool _haveBlueprint
            {
                get
                {
                    // A blueprint is a material whose decimal id starts with "902" and whose
                    // remaining digits equal assetbundle_id.
                    List<TMaterial> fixedList = Player.Instance.Materials.FindAll(a => a.Id.ToString().StartsWith("902"));
                    // For example, material id 902015 leaves "015", which parses to 15 and matches
                    // assetbundle_id 15.
                    TMaterial blueprint = fixedList.Find(a => { int n; return int.TryParse(a.Id.ToString().Substring(3), out n) && n == this.assetbundle_id; });
                    return blueprint != null;
                }
            }

            /// <summary>
            /// Sums _evaluationMax over the variation 1 parts only, and is 0 when there are none.
            /// </summary>
            public int _maxEvaluation
            {
                get
                {
                    int value = 0;
                    for (int i = 0; i < this._mGearExcludeCustomPartsList.Count; i++)
                    {
                        value += this._mGearExcludeCustomPartsList[i]._evaluationMax;
                    }
                    return value;
                }
            }

            /// <summary>
            /// Each stat is divided on its own with integer division, so each stat drops its own
            /// remainder. For example, hp 1250 gives 2 and attack 120 gives 2, which adds 4 before
            /// the other stats.
            /// </summary>
            public int _evaluation
            {
                get
                {
                    int evaluatoin = 0;
                    evaluatoin += (this._hp / 500);
                    evaluatoin += (this._attack / 50);
                    evaluatoin += (this._defense / 50);
                    evaluatoin += (this._luck / 50);
                    evaluatoin += (this._mobility / 50);
                    evaluatoin += (this._conversion / 50);
                    return evaluatoin;
                }
            }

            /// <summary>
            /// Checks every part in the full list, custom ones included, and does not stop early.
            /// It is true if any part reports _canCreateFromMaterialIncludeCustomParts.
            /// </summary>
            public bool _isAnyPartsCanBeCreatedFromMaterial
            {
                get
                {
                    bool r = false;
                    for (int i = 0; i < this._mGearAllPartsList.Count; i++)
                    {
                        if (this._mGearAllPartsList[i]._canCreateFromMaterialIncludeCustomParts)
                            r = true;
                    }
                    return r;
                }
            }

            /// <summary>
            /// Returns false at the first part that lacks material. An empty part list yields true.
            /// </summary>
            public bool _haveSufficientMaterialForAllParts
            {
                get
                {
                    for (int i = 0; i < this._mGearAllPartsList.Count; i++)
                    {
                        if (this._mGearAllPartsList[i]._haveAllRequiredMaterial == false)
                            return false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Needs both conditions: every part slot is owned, and coins cover the discounted
            /// assembly price.
            /// </summary>
            public bool _canCreateGear
            {
                get
                {
                    return this._haveAllParts && this._haveRequiredGold;
                }
            }

            /// <summary>
            /// Calls Player.HaveParts for this gear id at each slot and counts the hits. All seven
            /// slots must answer true.
            /// </summary>
            public bool _haveAllParts
            {
                get
                {
                    int r = 0;
                    for (int i = 0; i < 7; i++)
                    {
                        if (Player.Instance.HaveParts(this.id, i))
                        {
                            r++;
                        }
                    }
                    return r == 7; // parts id は 0~6なので
                }
            }

            public bool _haveRequiredGold
            {
                get
                {
                    // Compares the coin balance with the discounted price from
                    // _assemblyPriceIncludeDiscount, not with the raw assembly_price.
                    return Player.Instance.Coin.Value >= (ulong)this._assemblyPriceIncludeDiscount;
                }
            }

            public bool _haveAnyParts
            {
                get
                {
                    int r = 0;
                    return r == 0;
                }
            }

            /// <summary>
            /// The dictionary is filled once on first read. Nothing in this class clears the flag,
            /// so the totals are kept for the life of the object.
            /// </summary>
            private bool _RequiredMaterialForAllPartsCreateDicF;
            private Dictionary<m_material, int> _RequiredMaterialForAllPartsCreateDic;

            /// <summary>
            /// Adds up each part's _requiredMaterialDic by material key across all parts, custom
            /// ones included. For example, if two parts each need 3 of one material, that entry
            /// holds 6.
            /// </summary>
            public Dictionary<m_material, int> _requiredMaterialForAllPartsCreateDic
            {
                get
                {
                    if (this._RequiredMaterialForAllPartsCreateDicF == false)
                    {
                        this._RequiredMaterialForAllPartsCreateDic = new Dictionary<m_material, int>();
                        for (int j = 0; j < this._mGearAllPartsList.Count; j++)
                        {
                            DB.Master.m_gear_parts target = this._mGearAllPartsList[j];

                            foreach (var mat in target._requiredMaterialDic)
                            {
                                if (this._RequiredMaterialForAllPartsCreateDic.ContainsKey(mat.Key) == false)
                                {
                                    this._RequiredMaterialForAllPartsCreateDic.Add(mat.Key, mat.Value);
                                }
                                else
                                {
                                    this._RequiredMaterialForAllPartsCreateDic[mat.Key] += mat.Value;
                                }
                            }

                        }
                        this._RequiredMaterialForAllPartsCreateDicF = true;

                    }
                    return this._RequiredMaterialForAllPartsCreateDic;
                }
            }

            /// <summary>
            /// Sums creation_price over the full part list, custom parts included. The result is 0
            /// when there are no parts.
            /// </summary>
            public int _allPartsCreateFromMaterialPrice
            {
                get
                {
                    int r = 0;

                    for (int j = 0; j < this._mGearAllPartsList.Count; j++)
                    {
                        r += this._mGearAllPartsList[j].creation_price;
                    }

                    return r;
                }
            }

            /// <summary>
            /// Counts owned gear instances with this id, so each duplicate adds one.
            /// </summary>
            public int _haveCount
            {
                get
                {
                    List<TGear> gears = Player.Instance.Gears.FindAll(a => a.Id == this.id);
                    return gears.Count;
                }
            }

            /// <summary>
            /// True when at least one part in the full list reports _canCreateFromMaterial.
            /// </summary>
            public bool _canCreatePartsFromMaterial
            {
                get
                {

                    var target = this._mGearAllPartsList.Find(a => a._canCreateFromMaterial == true);


                    return target != null;
                }
            }

            /// <summary>
            /// Both conditions must hold on the same part. One part that can be made from material
            /// and another part with enough material do not count.
            /// </summary>
            public bool _haveAllRequiredMaterialForParts
            {
                get
                {
                    var target = this._mGearAllPartsList.Find(
                        a => a._canCreateFromMaterial == true &&
                        a._haveAllRequiredMaterial == true);

                    return target != null;
                }
            }

            /// <summary>
            /// Like the check above, but a part that can be made from material only needs
            /// _haveSomeRequiredMaterial.
            /// </summary>
            public bool _haveSomeRequiredMaterialForParts
            {
                get
                {
                    var target = this._mGearAllPartsList.Find(
                        a => a._canCreateFromMaterial == true &&
                        a._haveSomeRequiredMaterial == true);

                    return target != null;
                }
            }

            /// <summary>
            /// True when at least one part in the full list reports _canCreateFromParts.
            /// </summary>
            public bool _canCreatePartsFromParts
            {
                get
                {

                    var target = this._mGearAllPartsList.Find(a => a._canCreateFromParts == true);


                    return target != null;
                }
            }

            /// <summary>
            /// Needs one part that can be made from parts and also has some of its required parts.
            /// </summary>
            public bool _haveSomeRequiredPartsForParts
            {
                get
                {
                    var target = this._mGearAllPartsList.Find(
                        a => a._canCreateFromParts == true &&
                        a._haveSomeRequiredParts == true);

                    return target != null;
                }
            }

            /// <summary>
            /// Needs one part that can be made from parts and also has all of its required parts.
            /// </summary>
            public bool _haveAllRequiredPartsForParts
            {
                get
                {
                    var target = this._mGearAllPartsList.Find(
                        a => a._canCreateFromParts == true &&
                        a._haveAllRequiredParts == true);

                    return target != null;
                }
            }

            /// <summary>
            /// Matched against the gear_id of m_gear_parts rows, against TGear.Id, and as the gear
            /// argument of Player.HaveParts.
            /// </summary>
            public int id;
            public string name;
            public string sub_name;
            /// <summary>
            /// Compared in _haveBlueprint with the digits that follow a material id's 902 prefix.
            /// </summary>
            public int assetbundle_id;
            public string description;  // Description text of Gear item
            public int rarity;
            public int attribute;
            public int battle_style;
            /// <summary>
            /// Costs use the discounted value from _assemblyPriceIncludeDiscount rather than this
            /// raw amount.
            /// </summary>
            public int assembly_price;  // Amount of Gold required for assembly
            public string enabled_from;
            public string enabled_to;
        }
    }
}
