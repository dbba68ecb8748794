using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friend popup ("Friend/FriendPopUp"): one tab per list (friends, requests sent, requests
/// received, met in battle), each a user list whose rows act as the tab says; a row's action
/// reloads the tab from the server.
/// </summary>
public class FriendPopUpContent : UserListPopUpContent
{
	public enum TabKind
	{
		FriendList,
		ApplyingList,
		ApprovalWaitingList,
		BattleHistoryList,
	}

	// One per TabKind, in its order.
	[SerializeField] private Button[] m_tabButtons;
	[SerializeField] private Button m_btnClose;

	private TabKind m_tab;

	private void Start()
	{
		m_contentType = UserListCellView.ContentType.friend;
		Initialize();
		for (int i = 0; i < m_tabButtons.Length; i++)
		{
			m_tabButtons[i].SetOnClick(i, aTab => ShowTab((TabKind)(int)aTab));
		}
		m_btnClose.SetOnClick(null, _ => Destroy(gameObject));
		ShowTab(TabKind.FriendList);
	}

	public void ShowTab(TabKind aTab)
	{
		m_tab = aTab;
		GameApi.GetFriendInfo(() => Set(GetList(aTab)));
	}

	private static List<TUser> GetList(TabKind aTab)
	{
		switch (aTab)
		{
			case TabKind.ApplyingList:
				return Player.Instance.FriendApplying;
			case TabKind.ApprovalWaitingList:
				return Player.Instance.FriendPending;
			case TabKind.BattleHistoryList:
				return Player.Instance.FriendBattleHistry;
			default:
				return Player.Instance.FriendPlayer;
		}
	}

	public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		var cell = base.GetCellView(scroller, dataIndex, cellIndex) as UserListCellView;
		cell.SetButtonState(m_tab);
		cell.m_reloadEvent = () => ShowTab(m_tab);
		return cell;
	}
}
