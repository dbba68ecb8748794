/*
 * Drives a popup that lists upcoming payout-rate slots for an event. Awake wires the close button
 * and starts the panel at zero scale, OnEnable grows it in, and CreateSchedule turns the given
 * slot records into text rows under scheduleParent. Each row gets a date by counting day changes
 * from the server's current time, and the list stops at the slot's or the event's end. A closing
 * notice row may follow, then the parent's height is resized to fit, and IntToDay supplies each
 * row's weekday label.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BetSchedule : MonoBehaviour
{
    [SerializeField] private Button btnClose = null;

    [SerializeField] private Transform scheduleParent = null;
    [SerializeField] private GameObject scheduleTMP = null;

    /// <summary>
    /// Rows accumulate across calls to CreateSchedule, so the counts used for the notice and height
    /// include any rows already here.
    /// </summary>
    [SerializeField] private List<GameObject> scheduleList = new List<GameObject>();

    /// <summary>
    /// Must be assigned before CreateSchedule runs, since its enabled_to is read without a null
    /// check on eventInfo.
    /// </summary>
    public DB.Master.m_event eventInfo = null;

    private Text scheduleTxt = null;

    private void Awake()
    {
        // The parent's position is captured once so that closing can restore it, for example after
        // the list was scrolled.
        Vector3 vec3Tmp = scheduleParent.gameObject.GetComponent<RectTransform>().localPosition;
        this.btnClose.SetOnClick(_ => {

            transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
            {
                gameObject.SetActive(false);

                scheduleParent.gameObject.GetComponent<RectTransform>().localPosition = vec3Tmp;
            });

        });

        // Starting at zero scale makes the OnEnable tween grow the panel in from nothing.
        transform.localScale = Vector3.zero;
    }

    private void OnEnable()
    {
        transform.DOScale(Vector3.one, 0.2f);
    }

    public void CreateSchedule(List<DB.Master.m_event_gvg_simuration_odds> schedule_given = null)
    {
        Debug.Log("倍率スケジュール");

        // Day offset from today, raised each time the slot sequence moves to a new day.
        int tmp = 0;

        if (schedule_given == null || schedule_given.Count < 1)
        {
            Debug.Log("<color=red>渡されたスケジュールデータがありません。</color>");
            return;
        }

        DateTime time = GameApiBase.NowServerTimeDateTime;

        for (int i = 0; i < schedule_given.Count; i++)
        {
            // Weekday slots change day when day_of_week changes, for example 1,1,2 gives offsets
            // 0,0,1.
            if (schedule_given[i].day_of_week != 0)
            {
                if (i > 0 && schedule_given[i-1].day_of_week != schedule_given[i].day_of_week)
                {
                    tmp++;
                }
            }
            else //毎日入っている時は別
            {
                // Every-day slots wrap to the next day when the start hour drops, for example
                // 8,20,8 gives offsets 0,0,1.
                if (i > 0 && schedule_given[i - 1].hour_start > schedule_given[i].hour_start)
                {
                    tmp++;
                }
            }

            // Keeps the current time of day, so end checks compare that clock time shifted by tmp
            // days.
            DateTime tmpTime = time.AddDays(tmp);

            // Leaving the loop still runs the closing notice and the height update below.
            if (schedule_given[i].enabled_to != null && tmpTime > DateTime.Parse(schedule_given[i].enabled_to))
            {
                break;
            }

            if (eventInfo.enabled_to != null)
            {
                if (tmpTime > DateTime.Parse(eventInfo.enabled_to))
                {
                    break;
                }

                // On the event's last day, a slot is dropped if it starts or ends after the
                // event's ending hour.
                if (tmpTime.DayOfYear == DateTime.Parse(eventInfo.enabled_to).DayOfYear) //イベント終わる日と同じ日な場合は通知もその時間まで
                {
                    if (schedule_given[i].hour_start > DateTime.Parse(eventInfo.enabled_to).Hour)
                    {
                        break;
                    }
                    else if (schedule_given[i].hour_end > DateTime.Parse(eventInfo.enabled_to).Hour)
                    {
                        break;
                    }
                }
            }

            StringBuilder sb = new StringBuilder();

            GameObject tmpObj = Instantiate(scheduleTMP, scheduleParent);
            tmpObj.SetActive(true);
            scheduleTxt = tmpObj.GetComponentInChildren<Text>();

            // For example, 15000 gives a rate of 1.5.
            float tmpOdds = (float)schedule_given[i].odds_percentage / 10000.000f;

            // Only rows with an offset of 0 match, so only the first day's rows get this prefix.
            if (tmpTime == time)
            {
                sb.Append("本日 ");
            }

            sb.Append(string.Format("{0,2:0#}", tmpTime.Month) + "/" + string.Format("{0,2:0#}", tmpTime.Day) + "(" + IntToDay(schedule_given[i].day_of_week) + ") ");

            // An end hour of -1 means the slot runs to midnight, shown as 24:00. The hour is
            // multiplied by 100 so that the "00:00" format turns 9 into 09:00.
            if (schedule_given[i].hour_end == -1)
                sb.Append(string.Format("{0,5:00:00}", schedule_given[i].hour_start* 100) + "～" + string.Format("{0,5:00:00}", 2400) + " ");
            else
                sb.Append(string.Format("{0,5:00:00}", schedule_given[i].hour_start * 100) + "～" + string.Format("{0,5:00:00}", schedule_given[i].hour_end * 100) + " ");

            sb.Append((string.Format("{0,3:0.00}", tmpOdds)).ToFloat() + "倍！");

            scheduleTxt.text = sb.ToString();

            scheduleList.Add(tmpObj);
        }

        Debug.Log("<color=green>生成完了：" + scheduleList.Count + "</color>");

        // The notice is added only when 10 or fewer rows exist, with separate text for having no
        // rows at all.
        if(scheduleList.Count <= 10)
        {
            GameObject tmpObj = Instantiate(scheduleTMP, scheduleParent);
            tmpObj.SetActive(true);

            if (scheduleList.Count <= 0)
            {
                tmpObj.GetComponentInChildren<Text>().text = "今回のイベントは終わりました。";
            }
            else
            {
                tmpObj.GetComponentInChildren<Text>().text = "今回のイベントはここまでです。";
            }
            scheduleList.Add(tmpObj);
        }

        Vector2 vec2 = scheduleParent.gameObject.GetComponent<RectTransform>().sizeDelta;
        // Each row takes 70 units plus 20 of padding, for example 4 rows give 300.
        vec2.y = scheduleList.Count * 70 + 20;
        scheduleParent.gameObject.GetComponent<RectTransform>().sizeDelta = vec2;

        Debug.Log(scheduleParent.gameObject.GetComponent<RectTransform>().sizeDelta);
    }

    /// <summary>
    /// Maps 1 through 7 to weekday labels and 0 to an every-day label. Any other value gets a
    /// fallback label.
    /// </summary>
    public string IntToDay(int day)
    {
        switch (day)
        {
            case 1:
                return "月";
            case 2:
                return "火";
            case 3:
                return "水";
            case 4:
                return "木";
            case 5:
                return "金";
            case 6:
                return "土";
            case 7:
                return "日";
            case 0:
                return "毎日";
            default:
                return "ありえない日";
        }
    }
}
