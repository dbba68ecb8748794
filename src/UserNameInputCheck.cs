using System;
using DB.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The name input: checks what is typed (not empty, no banned word) and says what is
/// wrong on m_infomationText; the length is the caller's or the server's to check. The OK button hands a good name to m_okButtonEvent;
/// without one, the name is saved on the server and taken as the player's name.
/// </summary>
public class UserNameInputCheck : MonoBehaviour
{
    public InputField m_EditorInputField;

    public ButtonInstantiater m_okButton;

    public Text m_infomationText;

    public Action<string> m_okButtonEvent;

    public void Initialize(string aName)
    {
        SetText(aName);
        m_okButton._button.SetOnClick(null, _ =>
        {
            string name = m_EditorInputField.text;
            if (!Check())
            {
                return;
            }
            if (m_okButtonEvent != null)
            {
                m_okButtonEvent(name);
                return;
            }
            GameApi.ChangeName(name, ok =>
            {
                Player.Instance.Name = name;
                m_infomationText.text = "「" + name + "」にしました";
            }, ng =>
            {
                m_infomationText.text = "名前変更に失敗しました";
            });
        });
    }

    public void SetText(string aName)
    {
        m_EditorInputField.text = aName;
        Check();
    }

    /// <summary>
    /// Whether the typed name may be used.
    /// </summary>
    bool Check()
    {
        string name = m_EditorInputField.text;
        string message = "OK";
        if (string.IsNullOrEmpty(name.Trim()))
        {
            message = "名前を入力してください";
        }
        else if (m_ng_word.CheckAndReplaceNgWord(name) != name)
        {
            message = "使用できない言葉が含まれています";
        }
        m_infomationText.text = message;
        return message == "OK";
    }
}
