/*
 * Shows a facility's header in one of two states: its level, or a locked badge with the level
 * needed. It also toggles an achievement badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownFacilityHeader : MonoBehaviour
{
    [SerializeField]
    private Text txtLv;

    [SerializeField]
    private GameObject goHead;

    [SerializeField]
    private GameObject goNeed;

    [SerializeField]
    private GameObject goLock;

    [SerializeField]
    private Image imgAchievementBadge;

    private bool isShowAchievementBadge;

	private void OnDestroy()
	{
		txtLv = null;
		goHead = null;
		goNeed = null;
		goLock = null;
		imgAchievementBadge = null;
	}

	public bool IsShowAchievementBadge
    {
        get { return isShowAchievementBadge; }
        set { isShowAchievementBadge = value; }
    }

    /// <summary>
    /// Shows the level block and hides the requirement block. SetNeedLV does the opposite.
    /// </summary>
    public void SetLv(int lv)
    {
        txtLv.text = lv.ToString();

		goHead.SetActive(true);
        goNeed.SetActive(false);
    }

    public void SetNeedLV(string name, int needlv)
    {
		goHead.SetActive(false);
        goNeed.SetActive(true);

        // Writes to the first Text found under the lock object.
        goLock.GetComponentInChildren<Text>().text = "必要Lv" + needlv;
    }

    /// <summary>
    /// Sets the flag and the badge visibility together. The property setter changes only the flag.
    /// </summary>
    public void ShowAchievementPickUp(bool isShow)
    {
        isShowAchievementBadge = isShow;

        imgAchievementBadge.gameObject.SetActive(isShow);
    }
}
