/*
 * Holds one row pairing an id with a formula string.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_param_calculation : MasterBase<m_param_calculation>
		{
			public int id;
			public string formula;
		}
	}
}
