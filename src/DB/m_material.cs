/*
 * Holds one material master row. It also reports how many of the material the player owns and
 * stores a favorite flag under a per-material player key.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_material : MasterBase<m_material>
		{
			public int id;
			public string name;
			public int rarity;
			public int category;
			public int icon_id;
			public string description;
			public string enabled_from;
			public string enabled_to;
			public int free;

			public int _haveCount
			{
				// Gives 0 when the player has no entry for this id; otherwise gives the first
				// match's Count.
				get { TMaterial tmat = Player.Instance.Materials.Find(a => a.Id == this.id); return tmat != null ? tmat.Count : 0; }
			}

			public bool _isFavorite
			{
				// The favorite flag is only whether the key exists. The stored value, the id, is
				// never read here.
				get { return Player.Instance.HasKey("MAT_FAV" + this.id); }
				set
				{
					// Clearing the flag deletes the key only if it exists, so clearing twice does
					// nothing.
					if (value)
						Player.Instance.SetInt("MAT_FAV" + this.id, this.id);
					else if (Player.Instance.HasKey("MAT_FAV" + this.id))
						Player.Instance.DeleteKey("MAT_FAV" + this.id);
				}
			}
		}
	}
}
