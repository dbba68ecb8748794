using System;
using DB.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Checks a user name typed in m_EditorInputField when m_okButton is tapped: an empty name or one
/// holding an NG word (m_ng_word) is refused with its reason in m_infomationText; any other name
/// goes to m_okButtonEvent.
/// </summary>
public class UserNameInputCheck : MonoBehaviour
{
	public InputField m_EditorInputField;
	public ButtonInstantiater m_okButton;
	public Text m_infomationText;
	public Action<string> m_okButtonEvent;

	/// <summary>
	/// Starts from aName in the field.
	/// </summary>
	public void Initialize(string aName)
	{
		m_EditorInputField.text = aName;
		m_okButton._button.SetOnClick(null, _ =>
		{
			string name = m_EditorInputField.text.Trim();
			if (name.Length == 0)
			{
				m_infomationText.text = "名前を入力してください";
			}
			else if (m_ng_word.CheckAndReplaceNgWord(name) != name)
			{
				m_infomationText.text = "使用できない言葉が含まれています";
			}
			else if (m_okButtonEvent != null)
			{
				m_okButtonEvent(name);
			}
		});
	}
}
