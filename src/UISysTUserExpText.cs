/*
 * Renders the user's current and maximum experience as one line through a reused StringBuilder.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// 経験値を全て表示するクラス
/// ex. EXP：20 / 100
/// </summary>
public class UISysTUserExpText : UISysTUserBase
{
	private StringBuilder _Sb = new StringBuilder();

	public UISysTUserExpText() : base() { }

	public override void UpdateUI()
	{
		// Setting Length to zero empties the shared builder, so text from the previous update is
		// not kept.
		_Sb.Length = 0;
		_text.text = _Sb.Append("EXP：").Append(_data._curExp).Append(" / ").Append(_data._maxExp).ToString();
	}
}
