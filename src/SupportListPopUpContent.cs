/*
 * Shows quest supporters, friends first, with an optional selected user pinned to the top. Set
 * fetches supporters through QuestSupporters, which calls back only when there is at least one.
 * Set then builds and hands the list to the base class, and invokes the static _onReloaddata at
 * end of frame. The PlayerPrefs key "Q&EAtFrd" drives an automatic pick: 1 means pending, 2 means
 * a uid was stored, and 0 means it failed. A toggle flag is also kept in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

public class SupportListPopUpContent : UserListPopUpContent {

	Deck _deck;
	public static Action<SupportListPopUpContent> _onReloaddata;

	[NonSerialized]
	public PopUpBase _popUpBase;
	[Space(10.0f)]
	public ButtonInstantiater m_btn_Reload;

	public Text m_userCount;
	public Text m_txtNoUser;

	[SerializeField] private GameObject FrATvv;
	[SerializeField] public Button FrAT;
	public int FrATflg;

	[NonSerialized]
	public TUser m_selectUser;

	public virtual void Start()
	{
		// A stored 0 turns the toggle off and 1 turns it on; any other value leaves the toggle as
		// it is.
		FrATflg = PlayerPrefs.GetInt("FrATflgSis");
		if (FrATflg == 0)
		{
			FrATvv.GetComponent<Toggle>().isOn = false;
		}
		if (FrATflg == 1)
		{
			FrATvv.GetComponent<Toggle>().isOn = true;
		}


		if (m_btn_Reload)
		{
			m_btn_Reload._button.SetOnClick(_ => {
				this.Set(this.m_selectUser);
			});
		}

		// The click flips the flag between 0 and 1 and saves it at once. A flag outside 0 and 1 is
		// saved unchanged.
		FrAT.SetOnClick(_ =>
		{
			if (FrATflg == 0)
			{
				FrATflg = 1;
				FrATvv.GetComponent<Toggle>().isOn = true;
			}
			else if (FrATflg == 1)
			{
				FrATflg = 0;
				FrATvv.GetComponent<Toggle>().isOn = false;
			}
			PlayerPrefs.SetInt("FrATflgSis", FrATflg);
			PlayerPrefs.Save();
		});
	}

	public void Set(TUser aSelectUser = null) {
		m_userCount.gameObject.SetActive(false);

		this.QuestSupporters(() => {
			this.m_selectUser = aSelectUser;

			List<TUser> friends = Player.Instance.FriendSupporters;
			List<TUser> others = Player.Instance.OtherSupporters;

			List<TUser> list = new List<TUser>();
			foreach (TUser friend in friends) {
				friend.IsFriend = true;
				list.Add(friend);
			}
			list.AddRange(others);



			// With the auto pick pending, the first entry's uid is saved under "ATFf", which is
			// the first friend if any. The state then moves to 2, so it happens once.
			if (PlayerPrefs.GetInt("Q&EAtFrd") == 1)
			{
				string autUid = list[0].uid.ToString();
				PlayerPrefs.SetString("ATFf", autUid);
				int intF = 2;
				PlayerPrefs.SetInt("Q&EAtFrd", intF);
				PlayerPrefs.Save();
			}

			// Any copy of the selected user is removed by uid before it is inserted at index 0, so
			// it appears once. The break ends the loop right after Remove, before the enumerator
			// is advanced again.
			if (this.m_selectUser != null) {
				foreach (TUser user in list) {
					if (user.uid == this.m_selectUser.uid) {
						list.Remove(user);
						break;
					}
				}
				list.Insert(0, this.m_selectUser);
			}

			base.Set(list);

			this.WaitForEndOfFrame(() => {
				if (_onReloaddata != null) {
					_onReloaddata(this);
				}
			});
		});
	}

	/// <summary>
	/// onDone runs only when the friend and other supporter counts add up to more than zero. With
	/// none, the list is not rebuilt, and a pending auto pick is reset to 0 with a notice popup.
	/// </summary>
	public void QuestSupporters(Action onDone) {
		GameApi.QuestSupporters(() => {
			int cnt = 0;
			cnt = Player.Instance.FriendSupporters.Count + Player.Instance.OtherSupporters.Count;
            if (cnt > 0)
            {
				m_txtNoUser.enabled = false;
				onDone();
			}
            else
            {
				m_txtNoUser.text = "表示出来るユーザーがいません";
				if (PlayerPrefs.GetInt("Q&EAtFrd") == 1)
				{
					int intF = 0;
					PlayerPrefs.SetInt("Q&EAtFrd", intF);
					PlayerPrefs.Save();
					PopUpMan.CloseLast();

					// The PopUpMan scale is reset to 1 after 200 ms, following the CloseLast call.
					UniRx.Observable.Timer(TimeSpan.FromMilliseconds(200)).Subscribe(_ => {
						SingletonBehaviour<PopUpMan>.i.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					});
					SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "フレンド検索に失敗した為"+"\n"+"フレンド自動設定が行えませんでした。" + "\n", "確認",
					pop => {
						pop.Close();
					});
				}
			}
		});
	}

    /// <summary>
    /// Only the cell whose uid matches the selected user shows the select icon; with no selection
    /// every cell hides it.
    /// </summary>
    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var list_cell = base.GetCellView(scroller, dataIndex, cellIndex) as UserListCellView;

        if (this.m_selectUser != null) {
            list_cell.ShowSelectIcon(this.m_cellDataList[dataIndex].uid == this.m_selectUser.uid);
        }
        else {
            list_cell.ShowSelectIcon(false);
        }

        return list_cell;
    }
}
