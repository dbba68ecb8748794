/*
 * Concrete user SetActive component; its empty UpdateUI leaves the show-or-hide work to the base
 * class.
 */
using UnityEngine;

/// <summary>
/// UISysTUserで使うSetActiveのクラス
/// dataがnullの時にobjが消える
/// </summary>
public class UISysTUserSetActive : UISysTUserBaseSetActive
{
	public UISysTUserSetActive() : base() { }

	public override void UpdateUI() { }
}
