/*
 * Holds one material line of a part's creation recipe: which material and how many. It finds both
 * the part row and the material row and caches their table positions. -2 marks a position not
 * looked up yet and -1 marks no match, which the getters return as null.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_gear_parts_creation_detail : MasterBase<m_gear_parts_creation_detail>
		{
			public int id;
			public int gear_parts_id;
			public int material_id;
			public int quantity;
			public string enabled_from;
			public string enabled_to;

			//----------------------

			[SerializeField]
			private int _MGearPartsI = -2;
			[SerializeField]
			private int _MMaterialI = -2;

			//----------------------

			public override void PreBuild()
			{
				// Fills both positions ahead of time so the getters skip their searches.
				_MGearPartsI = MasterBase<m_gear_parts>.GetAll().FindIndex(a => a.id == gear_parts_id);
				_MMaterialI = MasterBase<m_material>.GetAll().FindIndex(a => a.id == material_id);
			}

			public m_gear_parts _mGearParts
			{
				get
				{
					if (_MGearPartsI == -2)
					{
						_MGearPartsI = MasterBase<m_gear_parts>.GetAll().FindIndex(a => a.id == gear_parts_id);
					}
					return _MGearPartsI == -1 ? null : MasterBase<m_gear_parts>.GetAll()[_MGearPartsI];
				}
			}

			public m_material _mMaterial
			{
				get
				{
					if (_MMaterialI == -2)
					{
						_MMaterialI = MasterBase<m_material>.GetAll().FindIndex(a => a.id == material_id);
					}
					// Reads the material table at the stored position, so the result depends on
					// the table order staying the same.
					return _MMaterialI == -1 ? null : MasterBase<m_material>.GetAll()[_MMaterialI];
				}
			}
		}
	}
}
