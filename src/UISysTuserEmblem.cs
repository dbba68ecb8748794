/// <summary>
/// 称号を表示する
/// </summary>
public class UISysTuserEmblem : UISysTUserBase
{
	public UISysTuserEmblem() : base() { }

	public override void UpdateUI()
	{
		// An id of zero shows a no-title string; any nonzero id shows the single fixed string
		// below.
		if (_data.EmblemId == 0)
		{
			_text.text = "称号なし";
			return;
		}

		_text.text = "元グリーンベレー";
	}
}
