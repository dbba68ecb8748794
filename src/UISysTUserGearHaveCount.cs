using System;
using System.Text;
using UnityEngine;

/// <summary>
/// ギアの所持数
/// </summary>
public class UISysTUserGearHaveCount : UISysTUserBase
{
	/// <summary>
	/// bool: 表示するかどうか
	/// </summary>
	public bool _ShowLabel = false;
	/// <summary>
	/// bool: ギアの所持数（最大値）まで表示するかどうか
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

	public UISysTUserGearHaveCount() : base() { }

	public override void UpdateUI()
	{
		// Reset on every call so turning _ShowLabel off clears the old label.
		label = string.Empty;
		if (_ShowLabel)
		{
			label = "ギアガレージ数";
		}

		// With no label the text starts with a space, e.g. " 3/20"; with both flags, "ギアガレージ数
		// 3/20".
		if (_ShowMax)
		{
			_Sb.Length = 0;
			_text.text = _Sb.Append(label).Append(" ").Append(_data.Gears.Count).Append("/").Append(_data._gearCapcity).ToString();
		}
		else
		{
			_Sb.Length = 0;
			_text.text = _Sb.Append(label).Append(" ").Append(_data.Gears.Count).ToString();
		}
	}
}
