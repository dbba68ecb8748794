/*
 * Shows total spec with two decimals, for example 12.5 as "12.50", prefixed with a label by
 * default.
 */
using System.Text;

/// <summary>
/// 総SPEC表示
/// 総SPEC 　* .**(小数点以下第２位まで表示)
/// </summary>
public class UISysTUserTotalSpec : UISysTUserBase
{
	string text = string.Empty;
	public bool _showLabel = true;
	StringBuilder _Sb = new StringBuilder();
	public UISysTUserTotalSpec() : base() { }

	public override void UpdateUI()
	{
		text = _data._totalSpec.ToString("F2");
		if (_showLabel)
		{
			_Sb.Length = 0;
			text = _Sb.Append("総SPEC ").Append(text).ToString();
		}
		_text.text = text;
	}
}
