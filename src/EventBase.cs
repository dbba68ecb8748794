/*
 * Base Unity component for game events. It keeps the event name, master data, dates and options as
 * protected state and clears them in OnDestroy. Get_EventName maps numeric ids to events.
 * Check_Event and Show_EventUI are virtual and here only log, so derived components can override
 * them.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DB.Master;

public class EventBase : MonoBehaviour
{
	public enum EventName
	{
		NONE = 0,
		タワーオブバベル = 1,
		ディエルタ奪還 = 2,
		鋼廃の戦場 = 3,
		イア様からの緊急指令 = 4,
		襲撃の機械兵 = 5,
	}

	public EventName eventName = EventName.NONE;

	protected List<m_event> lstEventMaster = null;
	protected m_event eventGvgSimMaster = null;
	protected List<m_event> _gvgEvents = null;


	protected DateTime eventAvaliabledTo;

	protected DateTime eventRankingFixedAt;

	protected List<EventOption> options = null;

	[Header("イベント系の共闘情報")]
	public bool isEvent = true;

	protected virtual void OnDestroy()
	{
		isEvent = false;
		eventName = EventName.NONE;

		lstEventMaster = null;
		eventGvgSimMaster = null;
		_gvgEvents = null;
		options = null;
	}

	/// <summary>
	/// Here a non-NONE targetEvent is only logged, and the result is always 0.
	/// </summary>
	public virtual int Check_Event(EventName targetEvent = EventName.NONE)
	{
		Debug.Log("<color=blue>イベント確認始め！</color>");

		if(targetEvent != EventName.NONE)
		{
			Debug.Log("<color=red>テスト用に強制的に作ります！</color>");
			Debug.Log("イベント名：" + targetEvent.ToString());
		}


		return 0;
	}


	public virtual void Show_EventUI(bool isEvent)
	{
		if(isEvent)
		{
			Debug.Log("<color=blue>イベント専用のUIを準備する。</color>");
		}
		else
		{
			Debug.Log("<color=blue>一般UIを準備する。</color>");
		}
	}

	/// <summary>
	/// Maps ids by range, bounds inclusive: 2500 gives ディエルタ奪還, 3001 gives 鋼廃の戦場, and 0, 2000 or
	/// 4000 give NONE.
	/// </summary>
	public EventName Get_EventName(int id = 0)
	{
		EventName evName = EventName.NONE;

		if(id>=2001 && id <= 2999)
		{
			evName = EventName.ディエルタ奪還;
		}
		else if(id>=3001 && id <= 3999)
		{
			evName = EventName.鋼廃の戦場;
		}
		else
		{
			evName = EventName.NONE;
		}

		return evName;
	}
}
