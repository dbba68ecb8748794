using UnityEngine;

/// <summary>
/// The 3D model of the root's gear with its parts, built under this object. UpdateUI builds it
/// once per gear; ForceUpdate builds it again (after a part has changed).
/// </summary>
public class UISysTGearModel : UISysBase<TGear>
{
	GameObject _Model;
	TGear _ModelGear;

	public override void UpdateUI()
	{
		if (_Model != null && _ModelGear == _data)
		{
			return;
		}
		ForceUpdate();
	}

	public void ForceUpdate()
	{
		if (_Model != null)
		{
			Destroy(_Model);
		}
		_ModelGear = _data;
		_Model = _data == null ? null : ResourceMan.i.GetGearModel(_data, _data._partsVariationArr, "UI", null);
		if (_Model != null)
		{
			_Model.transform.SetParent(transform, false);
		}
	}
}
