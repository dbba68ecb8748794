using UnityEngine;

/// <summary>
/// The raid board's list (RaidBoardPopUpContent): RaidStop is how many row fills are left to do;
/// each RaidingCellVew fill takes one.
/// </summary>
public class RaidScroller : MonoBehaviour
{
	public int RaidStop;
}
