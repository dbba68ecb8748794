/*
 * Holds one part generation row that pairs a part_id with up to ten material ids, each followed by
 * its count, plus a delete flag and a created_at string.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_part_generation : MasterBase<m_part_generation>
		{
			public int part_generation_id;
			public int part_id;
			public int material1;
			public int material1count;
			public int material2;
			public int material2count;
			public int material3;
			public int material3count;
			public int material4;
			public int material4count;
			public int material5;
			public int material5count;
			public int material6;
			public int material6count;
			public int material7;
			public int material7count;
			public int material8;
			public int material8count;
			public int material9;
			public int material9count;
			public int material10;
			public int material10count;
			public bool del_flg;
			public string created_at;
		}
	}
}
