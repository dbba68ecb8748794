/*
 * Widgets that draw a material master record's name, description, rarity icon and favorite flag,
 * plus a root that shares one record among them. UISysTRMMaterial maps a product_material to its
 * m_material for that root.
 */
using UnityEngine;
using UnityEngine.UI;
using Def;
using DB.Master;
using GameStateMission;

public abstract class UISysMMaterialBase : UISysBase<m_material>
{

}

public class UISysMMaterialName : UISysMMaterialBase
{
	public override void UpdateUI()
	{
		_text.text = _data.name;
	}
}

public class UISysMMaterialDescription : UISysMMaterialBase
{
	public override void UpdateUI()
	{
		_text.text = _data.description;
	}
}

public class UISysMMaterialRarityImage : UISysMMaterialBase
{
	public override void UpdateUI()
	{
		_image.sprite = ResourceMan.i.GetMaerialRaritySprite(_data.rarity);
	}
}

public class UISysMMaterialIsFavorite : UISysMMaterialBase
{
	public override void UpdateUI()
	{
		SetColor();

		// The handler is registered on every refresh. Each click flips _isFavorite on the record
		// and recolors at once, without a full UpdateUI.
		_button.SetOnClick(null, obj => {
			this._data._isFavorite = !this._data._isFavorite;
			this.SetColor();
		});
	}

	// お気に入り状態により色付け
	private void SetColor()
	{
		if (_data._isFavorite)
		{
			_image.color = Define.COLOR_WHITE;
		}
		else
		{
			_image.color = Define.COLOR_GRAY;
		}
	}
}

/// <summary>
/// UISysMMaterialを管理するUISysRoot
/// </summary>
public class UISysMMaterialRoot : UISysRoot<m_material>
{

}

/// <summary>
/// UISysMMaterialRootをTypeで管理するUISysTRoot
/// </summary>
[RequireComponent(typeof(UISysMMaterialRoot))]
public class UISysTRMMaterial : UISysTRoot<product_material, UISysMMaterialRoot, m_material>
{
	/// <summary>
	/// Returns the master record the product material carries.
	/// </summary>
	protected override m_material GetData(product_material aVal)
	{
		return aVal._mMaterial;
	}
}
