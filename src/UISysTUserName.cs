/// <summary>
/// ユーザー名を表示するクラス
/// </summary>
public class UISysTUserName : UISysTUserBase
{
	public UISysTUserName() : base() { }

	public override void UpdateUI()
	{
		// The name is written to the text field as is.
		_text.text = _data.Name;
	}
}
