using DB.Master;

/// <summary>
/// One recipe line's material: the player's stock over the count the recipe asks
/// (red when short); the stock alone where no recipe is given (the material storage).
/// </summary>
public class UISysMMaterialCount : UISysMMaterialBase
{
	public m_gear_parts_creation_detail _MaterialReq;

	public override void UpdateUI()
	{
		int lHave = _data._haveCount;
		if (_MaterialReq == null)
		{
			_text.text = lHave.ToString();
			return;
		}
		int lReq = _MaterialReq.quantity;
		_text.text = lHave < lReq ? "<color=red>" + lHave + "</color>/" + lReq : lHave + "/" + lReq;
	}
}
