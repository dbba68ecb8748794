using System;
using System.Text;
using UnityEngine;

/// <summary>
/// キャラの所持数
/// </summary>
public class UISysTUserCharaHaveCount : UISysTUserBase
{
	/// <summary>
	/// bool: 表示するかどうか
	/// </summary>
	public bool _ShowLabel = false;
	/// <summary>
	/// bool: キャラの所持数（最大値）まで表示するかどうか
	/// </summary>
	public bool _ShowMax = false;
	/// <summary>
	/// string: label部分
	/// </summary>
	private string label = string.Empty;
	/// <summary>
	/// string: 文字生成用
	/// </summary>
	StringBuilder _Sb = new StringBuilder();

	public UISysTUserCharaHaveCount() : base() { }

	public override void UpdateUI()
	{
		// Reset on every call so turning _ShowLabel off clears the old label.
		label = string.Empty;
		if (_ShowLabel)
		{
			label = "クルー";
		}

		// With no label the text starts with a space, e.g. " 5/50"; with label and max, "クルー
		// 5/50".
		if (_ShowMax)
		{
			_Sb.Length = 0;
			_text.text = _Sb.Append(label).Append(" ").Append(_data.Charas.Count).Append("/").Append(_data._charaCapcity).ToString();
		}
		else
		{
			_Sb.Length = 0;
			_text.text = _Sb.Append(label).Append(" ").Append(_data.Charas.Count).ToString();
		}
	}
}
