/*
 * Holds one login bonus row: bonus type, day count, and the possession type, id and quantity
 * granted.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_login_bonus : MasterBase<m_login_bonus>
		{
			public int id;
			public int type;
			public int days;
			public int possession_type;
			public int possession_id;
			public int quantity;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
