using DB.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One possession with its icon, name and count. The kind is 0 money (id 0 gold, 1 aura stone),
/// 1 item, 2 material, 4 part, 5 crew.
/// </summary>
public class PossessionItem : MonoBehaviour
{
	[SerializeField] private Image _imgIcon;
	[SerializeField] private Text _txtName;
	[SerializeField] private Text _txtCount;

	/// <summary>
	/// aFlag: the present rows pass false; what it changes is left to callers that set it.
	/// </summary>
	public void Set(int aKind, int aId, int aCount, bool aFlag)
	{
		_txtCount.text = "x" + aCount;
		switch (aKind)
		{
			case 0:
				_imgIcon.sprite = aId == 0 ? ResourceMan.i.GetCoinSprite() : ResourceMan.i.GetStoneSprite(0);
				_txtName.text = aId == 0 ? "ゴールド" : "神光石";
				break;
			case 1:
				_imgIcon.sprite = ResourceMan.i.GetItemSprite(aId);
				_txtName.text = MasterBase<m_item>.Instance.ById(aId).name;
				break;
			case 2:
				var material = MasterBase<m_material>.Instance.ById(aId);
				_imgIcon.sprite = ResourceMan.i.GetMaerialCategorySprite(material.category);
				_txtName.text = material.name;
				break;
			case 4:
				var parts = MasterBase<m_gear_parts>.Instance.ById(aId);
				ResourceMan.i.SetGearPartsIcon(parts, _imgIcon);
				_txtName.text = parts._fullName2Line;
				break;
			case 5:
				ResourceMan.i.SetSmallCharaIcon(aId, _imgIcon);
				_txtName.text = MasterBase<m_character>.Instance.ById(aId).name;
				break;
		}
	}
}
