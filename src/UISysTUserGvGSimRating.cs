/*
 * Shows the GvG simulation rating as plain text.
 */
using UnityEngine.UI;

public class UISysTUserGvGSimRating : UISysTUserBase
{
	public UISysTUserGvGSimRating() : base() { }

	public override void UpdateUI()
	{
		_text.text = _data.GvGSimRating.ToString();
	}
}
