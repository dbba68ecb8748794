/*
 * Fills the image with current experience divided by maximum, so 20 of 100 gives 0.2.
 */
using UnityEngine.UI;

/// <summary>
/// データの経験値バーバージョン
/// </summary>
public class UISysTUserExpBar : UISysTUserBase
{
	public UISysTUserExpBar() : base() { }

	public override void UpdateUI()
	{
		_image.fillAmount = (float)_data._curExp / (float)_data._maxExp;
	}
}
