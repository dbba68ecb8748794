/*
 * Shows the highest count of consecutive GvG wins with a count suffix, for example 5 as "5回".
 */
using System.Text;
using UnityEngine;

/// <summary>
/// GvG最大連勝数表示
/// </summary>
public class UISysTuserMaxGvGWinCount : UISysTUserBase
{
	StringBuilder _Sb = new StringBuilder();

	public UISysTuserMaxGvGWinCount() : base() { }

	public override void UpdateUI()
	{
		_Sb.Length = 0;
		_text.text = _Sb.Append(_data.MaxGvGConsecutiveWins).Append("回").ToString();
	}
}
