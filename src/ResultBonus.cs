using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result's bonus panel: the stones of a first clear, or of all missions cleared.
/// </summary>
public class ResultBonus : MonoBehaviour
{
    public Text txtTitle;
    public Text txtStone;

    public void SetFirstClear(BattleResultData aData)
    {
        txtTitle.text = "初回クリアボーナス";
        txtStone.text = aData.FirstClearStone.ToString();
    }

    public void SetFullClear(BattleResultData aData)
    {
        txtTitle.text = "ミッションコンプリート";
        txtStone.text = aData.MissionFullClearStone.ToString();
    }
}
