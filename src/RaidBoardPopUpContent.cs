using UnityEngine;

/// <summary>
/// The raid board of the area map (QuestSelectScenePresenter.raidBoard): the raids the player can join.
/// </summary>
public class RaidBoardPopUpContent : MonoBehaviour
{
    /// <summary>
    /// 1 while the rows (RaidingCellVew) fill themselves, back to 0 when done.
    /// </summary>
    public int raidOpn;

    public void Open()
    {
        gameObject.SetActive(true);
    }
}
