/*
 * Shows the simulation rate ranking; zero counts as unranked and shows an out-of-range string.
 */
using UnityEngine.UI;

public class UISysTUserGvGSimRateRanking : UISysTUserBase
{
	public UISysTUserGvGSimRateRanking() : base() { }

	public override void UpdateUI()
	{
		if (_data.GvGSimRateRanking == 0)
		{
			_text.text = "圏外";
			return;
		}

		_text.text = _data.GvGSimRateRanking.ToString();
	}
}
