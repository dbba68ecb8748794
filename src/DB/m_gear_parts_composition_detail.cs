/*
 * Holds one entry of a merge recipe, linking it to a required part with upper and lower rarity
 * bounds. The part row is cached by its table position, with -2 for not yet looked up and -1 for
 * no match.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_gear_parts_composition_detail : MasterBase<m_gear_parts_composition_detail>
		{
			public int id;
			public int gear_parts_composition_id;
			public int gear_parts_id;
			public int rarity_upper;
			public int rarity_lower;
			public string enabled_from;
			public string enabled_to;

			//---------------------

			[SerializeField]
			private int _MGearPartsI = -2;

			//---------------------

			public override void PreBuild()
			{
				_MGearPartsI = MasterBase<m_gear_parts>.GetAll().FindIndex(a => a.id == gear_parts_id);
			}

			public m_gear_parts _mGearParts
			{
				get
				{
					if (_MGearPartsI == -2)
					{
						_MGearPartsI = MasterBase<m_gear_parts>.GetAll().FindIndex(a => a.id == gear_parts_id);
					}
					// Returns null when no part row had gear_parts_id as its id.
					return _MGearPartsI == -1 ? null : MasterBase<m_gear_parts>.GetAll()[_MGearPartsI];
				}
			}
		}
	}
}
