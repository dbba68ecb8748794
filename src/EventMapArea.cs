using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ten-floor map of the event tower: floor i is the i-th quest of its area. Floors up to the
/// one after the last cleared open; a tap goes to MapView.OnClickQuest. The target floor gets the
/// target marker.
/// </summary>
public class EventMapArea : MonoBehaviour
{
    public Image imgBg;
    public Button[] Mpm;
    public AnimateTarget animateTarget;

    public void Init(int aAreaId, Color aBgColor, int aVolumeQuestId, int aTargetQuestId)
    {
        imgBg.color = aBgColor;
        MapView view = GetComponentInParent<MapView>();
        var quests = view.LstEventQuestMaster.FindAll(x => x.area_id == aAreaId);
        animateTarget.gameObject.SetActive(false);
        for (int i = 0; i < Mpm.Length; i++)
        {
            bool exists = i < quests.Count;
            Mpm[i].gameObject.SetActive(exists);
            if (!exists)
            {
                continue;
            }
            int questId = quests[i].id;
            int index = view.LstEventQuestMaster.IndexOf(quests[i]);
            bool open = view.dicClearQuest.ContainsKey(questId) || index == 0 || view.dicClearQuest.ContainsKey(view.LstEventQuestMaster[index - 1].id);
            Mpm[i].GetComponentInChildren<Text>(true).text = (index + 1) + "F";
            Mpm[i].interactable = open;
            Mpm[i].SetOnClick(questId, id => view.OnClickQuest.OnNext((int)id));
            if (questId == aTargetQuestId)
            {
                animateTarget.transform.position = Mpm[i].transform.position;
                animateTarget.gameObject.SetActive(true);
            }
        }
    }
}
