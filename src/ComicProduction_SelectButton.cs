using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A choice button on a comic page; its label is set when the page opens, with the player's name
/// in place of "[UserName]".
/// </summary>
public class ComicProduction_SelectButton : MonoBehaviour
{
    [SerializeField]
    Text m_text;

    [SerializeField]
    string m_buttonText;

    public void SetButtonText()
    {
        m_text.text = m_buttonText.Replace("[UserName]", Player.Instance.Name);
    }
}
