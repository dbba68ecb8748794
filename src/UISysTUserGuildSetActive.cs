/*
 * Switches its own GameObject on or off by guild membership inside Check, then returns the base
 * result. UpdateUI is empty, so the toggle happens only during Check.
 */
using UnityEngine;

/// <summary>
/// 所属連合の有無でgameObject.SetActiveを切り替えるクラス
/// 通常は連合に所属している場合に表示する
/// _Reverseがtrueの場合は連合に所属していない場合に表示する
/// </summary>
public class UISysTUserGuildSetActive : UISysTUserBase
{
	[SerializeField] private bool _Reverse = false;
	public UISysTUserGuildSetActive() : base() { }

	public override bool Check()
	{
		if (_Reverse)
		{
			gameObject.SetActive(_data.Guild == null);
		}
		else
		{
			gameObject.SetActive(_data.Guild != null);
		}

		return base.Check();
	}
	public override void UpdateUI() { }
}
