/*
 * Shows one quest mission: Set writes the mission description into the text and shows the clear
 * marker only when isAchieved is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject goClear;
	[SerializeField]
	private Text txtMsg;

	private void OnDestroy()
	{
		goClear = null;
		txtMsg = null;
	}

	public void Set(int title, DB.Master.m_quest_mission mission, bool isAchieved)
	{
		txtMsg.text = mission.description;
		goClear.SetActive(isAchieved);
	}
}
