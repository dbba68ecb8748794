/// <summary>
/// A gear's grade (rarity), one star a grade.
/// </summary>
public class UISysMGearRarity : UISysMGearBase
{
	public override void UpdateUI()
	{
		SetRarity(_data.rarity);
	}

	public void SetRarity(int aRarity)
	{
		_text.text = new string('★', aRarity);
	}
}
