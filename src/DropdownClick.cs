/*
 * Fills a dropdown with version options for the part shown in a PartsFactoryPopupContents and maps
 * each choice back to that popup's _Ver. Start filters master gear parts to the popup's gear id
 * and part type, then adds optional entries based on those rows. OnValueChanged sets _Ver, shows
 * or hides the generation button, and then calls OnToggleVer.
 */
using DB.Master;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DropdownClick : MonoBehaviour
{
	[SerializeField]
	private GameObject generation_button_;

	[SerializeField]
	private Dropdown dropdown;

	[SerializeField]
	private PartsFactoryPopupContents parts_factory_popup_;

	private m_gear_parts m_part_;

	private List<m_gear_parts> parts_list_ = new List<m_gear_parts>();

	private List<string> list = new List<string>();

	private int gear_id_;

	private int parts_typ_;

	private bool custam_have_;

	private bool greed_have_;

	private void Start()
	{
		gear_id_ = parts_factory_popup_._MParts.gear_id;
		parts_typ_ = parts_factory_popup_._MParts.gear_parts_type;
		// Keeps only the rows for this gear and part type, which are the sibling rows the two
		// flags below inspect.
		parts_list_ = (MasterBase<m_gear_parts>.GetAll(is_unique: false).FindAll((m_gear_parts g) => g.gear_id == gear_id_ && g.gear_parts_type == parts_typ_));
		int i = 0;
		for (int count = parts_list_.Count; i < count; i++)
		{
			if (parts_list_[i].variation == 2)
			{
				custam_have_ = true;
			}
			// Example: id 1203 % 10 is 3, so the third option is offered.
			if (parts_list_[i].id % 10 == 3)
			{
				greed_have_ = true;
			}
		}
		if ((bool)dropdown)
		{
			dropdown.ClearOptions();
			list.Add("ノーマル");
			if (custam_have_)
			{
				list.Add("カスタム");
			}
			if (greed_have_)
			{
				list.Add("グリード");
			}
			dropdown.AddOptions(list);
			// Index 0 is always the first option, because it is added unconditionally.
			dropdown.value = 0;
		}
	}

	public void OnValueChanged(int value)
	{
		// Any exception is swallowed, and OnToggleVer is skipped if it happens first.
		try
		{
			// Matching on caption text works whichever options exist, since positions shift when
			// the middle option is absent.
			if (dropdown.captionText.text == "グリード")
			{
				generation_button_.SetActive(value: true);
				if (custam_have_)
				{
					parts_factory_popup_._Ver = 2;
				}
				else if (!custam_have_)
				{
					parts_factory_popup_._Ver = 1;
				}
			}
			else if (dropdown.captionText.text == "カスタム")
			{
				generation_button_.SetActive(value: false);
				parts_factory_popup_._Ver = 1;
			}
			else if (dropdown.captionText.text == "ノーマル")
			{
				generation_button_.SetActive(value: false);
				parts_factory_popup_._Ver = 0;
			}
			parts_factory_popup_.OnToggleVer();
		}
		catch
		{
		}
	}
}
