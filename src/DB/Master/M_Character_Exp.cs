/*
 * Per-rarity level table of experience thresholds, with helpers that turn a total experience into
 * a level, the experience past that level's threshold, and the span to the next level. Rows are
 * matched on rarity and lv by Find and FindAll over the master list. Level 50 is the cap: GetNext
 * returns null there and _expMax reports 0.
 */
using System;
using System.Linq;

namespace DB.Master
{
	/// <summary>
	/// キャラクターEXPマスタ
	/// </summary>
	public class m_character_exp : MasterBase<m_character_exp>
	{
		/// <remarks>
		/// キャラクターEXPコード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// レアリティ
		/// </remarks>
		public int rarity;
 
 
		/// <remarks>
		/// キャラクターレベル
		/// </remarks>
		public int lv;
 
		/// <remarks>
		/// 必要経験値
		/// </remarks>
		public int required_exp;
 
		/// <remarks>
		/// 累積経験値
		/// </remarks>
		public int add_exp;
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		public m_character_exp()
		{
		}

		public static m_character_exp GetMCharacterExpByLv(int aRarity, int aLv)
		{
			return Find(a => (a.rarity == aRarity) && a.lv == aLv );
		}

		public struct ExpInfo
		{
			public int _Lv;
			public int _Exp;
			public int _MaxExp;
		}


        /// <summary>
        /// Span between this level's threshold and the next, so required_exp is a running total:
        /// thresholds 100 at lv 2 and 250 at lv 3 give 150 for lv 2.
        /// </summary>
        public int _expMax
        {
            get
            {
				var wNext = GetNext();
				if ( wNext == null )
				{
					return 0;
				}
                return GetNext().required_exp - required_exp;
            }
        }

        public m_character_exp GetPrev()
        {
            if ( this.lv == 1 )
            {
                return null;
            }
            return m_character_exp.Find(a => (a.rarity == this.rarity) && a.lv == this.lv - 1);
        }
         public m_character_exp GetNext()
        {
            if ( this.lv == 50 )
            {
                return null;
            }
            return m_character_exp.Find(a => (a.rarity == this.rarity) && a.lv == this.lv + 1);
        }
        /// <summary>
        /// Reversing the rarity's rows lets Find return the highest reached threshold, provided
        /// rows are stored in ascending level order; null when the total is below every threshold.
        /// </summary>
        public static m_character_exp GetMCharacterExpByExp(int aRarity, int aTotalExp)
        {
            var wIm = m_character_exp.GetAll(false).FindAll(a => (a.rarity == aRarity));
            wIm.Reverse();
            return wIm.Find(a => aTotalExp >= a.required_exp);
        }
        public static int GetLeftExp(int aRarity, int aLv, int aTotalExp)
        {
            var wIm = m_character_exp.GetAll(false).Find(a => (a.rarity == aRarity) && a.lv == aLv);
            // Expects a row for this rarity and level to exist.
            return aTotalExp - wIm.required_exp;
        }

		/// <summary>
		/// Lv、Exp、MaxExpの並びの struct を返す。
        /// for文でレベルアップに必要な経験値を超えた際にレベルを加算するように実装
		/// </summary>
		public static void GetExpInfo(int aRarity, int aTotalExp, out ExpInfo aExpInfo)
        {
            var wIm = m_character_exp.GetAll(false).FindAll(a => (a.rarity == aRarity));

			aExpInfo = new ExpInfo();
			aExpInfo._Lv = 0;
			aExpInfo._Exp = 0;
			aExpInfo._MaxExp = 0;
			// Counts reached thresholds in list order and stops at the first miss: thresholds 0,
			// 100, 250 and total 180 give _Lv 2, _Exp 80, _MaxExp 150. At level 50, _MaxExp keeps
			// the value set at level 49.
			for (int i = 0; i < wIm.Count; i++ )
			{
				if (aTotalExp >= wIm[i].required_exp)
				{
					aExpInfo._Exp = aTotalExp - wIm[i].required_exp;
					if (wIm[i].lv < 50)
					{
						aExpInfo._MaxExp = wIm[i]._expMax;
					}
					++aExpInfo._Lv;
				}
				else
				{
					break;
				}
			}
		}


	}
}
