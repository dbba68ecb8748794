using DB.Master;

/// <summary>
/// One recipe line's material: the player's stock over the count the recipe asks
/// (red when short).
/// </summary>
public class UISysMMaterialCount : UISysMMaterialBase
{
	public m_gear_parts_creation_detail _MaterialReq;

	public override void UpdateUI()
	{
		int lHave = _data._haveCount;
		int lReq = _MaterialReq != null ? _MaterialReq.quantity : 0;
		_text.text = lHave < lReq ? "<color=red>" + lHave + "</color>/" + lReq : lHave + "/" + lReq;
	}
}
