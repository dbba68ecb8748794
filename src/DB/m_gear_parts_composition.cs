/*
 * Holds one parts-merge recipe for the part gear_parts_id and turns its detail rows into the list
 * of parts the recipe consumes. Detail rows point back through gear_parts_composition_id and are
 * cached as table positions, the same way m_gear_parts handles its creation details.
 */
namespace DB
{
	using UnityEngine;
	using System.Collections.Generic;

	namespace Master
	{
		public class m_gear_parts_composition : MasterBase<m_gear_parts_composition>
		{
			public int id;
			public int gear_parts_id;
			public string enabled_from;
			public string enabled_to;
			/// <summary>
			/// Defaults to 10 unless the loaded data sets it.
			/// </summary>
			public int required_parts_count = 10;

			///--------------------
			
			[SerializeField]
			private bool _MGearPartsCompositionDetailListF = false;
			/// <summary>
			/// Positions in m_gear_parts_composition_detail.GetAll() of the details whose
			/// gear_parts_composition_id equals this id.
			/// </summary>
			[SerializeField]
			private List<int> _MGearPartsCreationDetailListI;
			[System.NonSerialized]
			private List<m_gear_parts_composition_detail> _MGearPartsCompositionDetailList;
			private bool _MGearPartsListF = false;
			[System.NonSerialized]
			private List<m_gear_parts> _MGearPartsList;

			//--------------------

			public override void PreBuild()
			{
				// Numbers every composition detail by its position so that the matching positions
				// can be stored.
				var listCreationDetail = m_gear_parts_composition_detail.GetAll();
				for (int i = 0; i < listCreationDetail.Count; i++)
				{
					listCreationDetail[i]._ListIndex = i;
				}

				_MGearPartsCreationDetailListI = MasterBase<m_gear_parts_composition_detail>.GetAll().FindAll(a => a.gear_parts_composition_id == id).ConvertAll(a => a._ListIndex);
				_MGearPartsCompositionDetailListF = true;
			}

			public List<m_gear_parts_composition_detail> _mGearPartsCompositionDetailList
			{
				get
				{
					// Used when PreBuild has not run: it numbers the details and collects
					// positions the same way.
					if (_MGearPartsCompositionDetailListF == false)
					{
						var listCreationDetail = m_gear_parts_composition_detail.GetAll();
						for (int i = 0; i < listCreationDetail.Count; i++)
						{
							listCreationDetail[i]._ListIndex = i;
						}

						_MGearPartsCreationDetailListI = MasterBase<m_gear_parts_composition_detail>.GetAll().FindAll(a => a.gear_parts_composition_id == id).ConvertAll(a => a._ListIndex);
						_MGearPartsCompositionDetailListF = true;
					}

					if (_MGearPartsCompositionDetailList == null)
					{
						_MGearPartsCompositionDetailList = _MGearPartsCreationDetailListI.ConvertAll(a => MasterBase<m_gear_parts_composition_detail>.GetAll()[a]);
					}

					return _MGearPartsCompositionDetailList;
				}
			}

			public List<m_gear_parts> _mGearPartsList
			{
				get
				{
					if (_MGearPartsListF == false)
					{
						// Leaves out details whose part was not found, and any part that matches
						// all of gear_id 400, type 1 and variation 2. A part differing in any one
						// of these is kept.
						_MGearPartsList = _mGearPartsCompositionDetailList.ConvertAll(a => a._mGearParts).FindAll(
							a => a != null && (a.gear_id != 400 || a.gear_parts_type != 1 || a.variation != 2));

						_MGearPartsListF = true;
					}
					return _MGearPartsList;
				}
			}
		}
	}
}
