/// <summary>
/// ユーザーLvを表示するクラス
/// </summary>
public class UISysTUserLv : UISysTUserBase
{
	public UISysTUserLv() : base() { }

	public override void UpdateUI()
	{
		// The level is written as its plain number, with no label.
		_text.text = _data.Lv.ToString();
	}
}
