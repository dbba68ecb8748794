/*
 * Shows a daily point gain: the "+daily" text at once, then the total counting up from the base to
 * base plus daily over one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 日別ポイント獲得演出: 今日のポイントを前日までのポイントに数え上げる.
/// </summary>
public class GetDailyEventPointStaging : MonoBehaviour
{
    public Text txtDailyPoint;
    public Text txtTotalPoint;

    public void StartAnimation(int aDailyPoint, int aBasePoint)
    {
        gameObject.SetActive(true);
        txtDailyPoint.text = string.Format("+{0:#,0}", aDailyPoint);
        int point = aBasePoint;
        txtTotalPoint.text = string.Format("{0:#,0}", point);
        // The tween reads and writes the captured point, rewriting the text each step; base 1200
        // and daily 300 count from 1,200 to 1,500.
        DOTween.To(() => point, x => { point = x; txtTotalPoint.text = string.Format("{0:#,0}", point); }, aBasePoint + aDailyPoint, 1f);
    }
}
