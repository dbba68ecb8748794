/*
 * Resets a calendar cell: hides the done mark and both item images, then shows the day number,
 * with "日目" appended when showlabel is set (day 3 becomes "3日目"); day 0 hides the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusCellData : MonoBehaviour
{
    public Image imgDone;
    public Image imgItem;
    public Image imgfront;
    public Text txtCount;

	public bool showlabel;

    public void Init(int day = 0)
    {
        imgDone.enabled = false;
        imgItem.enabled = false;
        imgfront.enabled = false;
        if (day != 0)
        {
            txtCount.enabled = true;
            txtCount.text = day.ToString();
            if (showlabel)
            {
                txtCount.text += "日目";
            }
        }
        else
        {
            txtCount.enabled = false;
        }
    }
}
