/*
 * Shows the latest few chat messages in a small panel, for either the all-players room or the
 * guild room. Setting _chatMode joins the matching FireBaseMan chat. Its callback re-renders from
 * FireBaseMan.i._DataList rather than from the list it is passed. Awake builds _MaxMsg copies of a
 * template row under _TraVRoot and keeps their text, icon and background in three parallel lists.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniChat : SingletonBehaviour<MiniChat> {

	public enum ChatMode {
		all,
		guild,
	}
	[SerializeField] GameObject _GoTxtCell;//ミニチャットビュー
	[SerializeField] Transform _TraVRoot;
	[SerializeField] Sprite _SprAll;
	[SerializeField] Sprite _SprGuild;
	[SerializeField] Text _TxtRoom;
	ChatMode _ChatMode;
	/// <summary>
	/// Setter only. Every assignment joins the chosen room again, even when the mode is unchanged.
	/// </summary>
	public ChatMode _chatMode {
		set {
			_ChatMode = value;
			switch (_ChatMode) {
				case ChatMode.all:
					JoinAll();
					break;
				case ChatMode.guild:
					JoinGuild();
					break;
			}
		}
	}
	[SerializeField] int _MaxMsg = 4;
	List<Text> _TxtList = new List<Text>();
	List<Image> _ImgIconList = new List<Image>();
	List<Image> _ImgBgList = new List<Image>();
	[SerializeField] Color _ColorAll = Color.clear;
	[SerializeField] Color _ColorGuild = Color.clear;
	protected override void Awake() {
		base.Awake();
		_GoTxtCell.SetActive(false);
		for (int i = 0; i < _MaxMsg; i++) {
			if (_TxtList.Count == _MaxMsg) {
				break;
			}
			GameObject goTxt = Instantiate(_GoTxtCell);
			goTxt.transform.SetParent(_TraVRoot);
			goTxt.transform.ResetLocalTransform();
			goTxt.SetActive(true);
			Text txt = goTxt.GetComponentInChildren<Text>(true);
			_TxtList.Add(txt);
			Image imgIcon = goTxt.transform.Find("img_icon").GetComponent<Image>();
			_ImgIconList.Add(imgIcon);
			Image imgBg = goTxt.GetComponent<Image>();
			_ImgBgList.Add(imgBg);
		}
		// All three lists are reversed together so their indexes still match. Index 0 then refers
		// to the last-created row, and UpdateTxtList fills rows from index 0 upward.
		_TxtList.Reverse();
		_ImgIconList.Reverse();
		_ImgBgList.Reverse();
	}
	void JoinAll() {
		FireBaseMan.i.JoinAllChat((List<FireBaseChatData> msgList) => {
			UpdateTxtList();
		});
	}

	void JoinGuild() {
		FireBaseMan.i.JoinGuildChat((List<FireBaseChatData> msgList) => {
			UpdateTxtList();
		});
	}

	public void UpdateTxtList() {
		// Copies the shared list so Pop acts on the copy. At most _MaxMsg messages are shown, and
		// rows without a message stay hidden.
		List<FireBaseChatData> msgList = new List<FireBaseChatData>();
		msgList.AddRange(FireBaseMan.i._DataList);
		_TxtList.ForEach(a => {
			a.transform.gameObject.SetActive(false);
		});
		for (int i = 0; i < _MaxMsg; i++) {
			if (msgList.Count == 0) {
				break;
			}
			var data = msgList.Pop();
			_TxtList[i].text = data._FromUserName + ":" + data._Msg;
			_TxtList[i].transform.gameObject.SetActive(true);
		}

		// Colors, icons and the room label are reapplied to every row on each update, including
		// hidden rows.
		switch (_ChatMode) {
			case ChatMode.all:
				_ImgBgList.ForEach(a => {
					a.color = _ColorAll;
				});
				_ImgIconList.ForEach(a => {
					a.sprite = _SprAll;
				});
				_TxtRoom.text = "全体チャット";
				break;
			case ChatMode.guild:
				_ImgBgList.ForEach(a => {
					a.color = _ColorGuild;
				});
				_ImgIconList.ForEach(a => {
					a.sprite = _SprGuild;
				});
				_TxtRoom.text = "連合チャット";
				break;
		}
	}
}
