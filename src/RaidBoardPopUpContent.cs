using UnityEngine;

/// <summary>
/// The raid board of the area map (QuestSelectScenePresenter.raidBoard): the raids the player can join.
/// </summary>
public class RaidBoardPopUpContent : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
    }
}
