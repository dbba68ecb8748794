/*
 * Shows the user's coin value with digit grouping, for example 1234567 as "1,234,567".
 */
using UnityEngine.UI;

/// <summary>
/// コインテキスト
/// </summary>
public class UISysTUserCoin : UISysTUserBase
{
	public UISysTUserCoin() : base() { }

	public override void UpdateUI()
	{
		_text.text = _data.Coin.Value.ToString("#,0");
	}
}
