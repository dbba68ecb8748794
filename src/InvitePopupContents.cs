/*
 * Fills an invite popup entry from the TUser given to Init: the main gear's main character icon,
 * the user's level and the user's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvitePopupContents : MonoBehaviour
{
	[SerializeField]
	private Image m_charaImage;

	[SerializeField]
	private Text m_levelText;

	[SerializeField]
	private Text m_userNameText;

	public void Init(TUser tUser)
	{
		ResourceMan.i.SetCharaIcon(tUser._mainGearMainChara.Id, m_charaImage);
		m_levelText.text = tUser.Lv.Value.ToString();
		m_userNameText.text = tUser.Name;
	}
}
