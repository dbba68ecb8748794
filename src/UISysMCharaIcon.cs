/// <summary>
/// A crew icon under a UISysMCharaRoot. Its button calls the override set by the list that holds it.
/// </summary>
public class UISysMCharaIcon : UISysMCharaBase
{
	public override void UpdateUI()
	{
	}
}
