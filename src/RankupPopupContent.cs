using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks before the first floor of the next ranking tier of the tower.
/// </summary>
public class RankupPopupContent : MonoBehaviour
{
    public Text txtMessage;

    public void Init(DB.Master.m_event_tower_ranking aRanking)
    {
        txtMessage.text = string.Format("{0}ランクに挑戦します。", aRanking.name);
    }
}
