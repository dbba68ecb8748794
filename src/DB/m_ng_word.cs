/*
 * Holds the banned-word rows and masks each banned word found in a string with asterisks.
 */
namespace DB
{
	using UnityEngine;
	using System.Collections.Generic;

	namespace Master
	{
		public class m_ng_word : MasterBase<m_ng_word>
		{
			public int id;
			public string word;
			public string enabled_from;
			public string enabled_to;

			public static string CheckAndReplaceNgWord(string aCheckStr)
			{
				List<m_ng_word> ngWordList = GetAll();
				for (int i = 0; i < ngWordList.Count; i++)
				{
					if (aCheckStr.Contains(ngWordList[i].word))
					{
						string replaceStr = ngWordList[i].word;
						// For example, a word "abc" found in "xabcabc" becomes "***", and Replace
						// turns the text into "x******". Words are handled in table order on the
						// text already masked.
						string s = new string('*', replaceStr.Length);
						aCheckStr = aCheckStr.Replace(replaceStr, s);
					}
				}
				return aCheckStr;
			}
		}
	}
}
