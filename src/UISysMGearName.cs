/// <summary>
/// A gear's name.
/// </summary>
public class UISysMGearName : UISysMGearBase
{
	public override void UpdateUI()
	{
		_text.text = _data.name;
	}
}
