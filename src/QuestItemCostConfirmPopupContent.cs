using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks before a tower floor that costs event items: the item, how many it takes, how many are held,
/// and "don't ask again".
/// </summary>
public class QuestItemCostConfirmPopupContent : MonoBehaviour
{
    public Text txtMessage;
    public Toggle toggleDontNext;

    public bool IsDontNextPopup { get { return toggleDontNext.isOn; } }

    public void Init(int aItemId, int aHave, int aCost)
    {
        string name = MasterBase<DB.Master.m_item>.Instance.ById(aItemId, false).name;
        txtMessage.text = string.Format("{0}を{1}個消費します。\n(所持数 {2})", name, aCost, aHave);
    }
}
