/*
 * Holds one distribution row granting a possession type, id and quantity with a message and an
 * expiration time.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_item_distribution : MasterBase<m_item_distribution>
		{
			public int id;
			public int expiration_time;
			public int possession_type;
			public int possession_id;
			public int quantity;
			public string message;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
