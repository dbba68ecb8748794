/*
 * Sets up a name-change popup: the input check object gets the field, the button and its label,
 * starts from the player's current name, and on OK runs a length check, a confirmation and the
 * server call.
 */
using System;
using DG.Tweening;
using Firebase.Database;
using MiniJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PopupChangeNameContent : MonoBehaviour
{
	[SerializeField]
	private InputField inputRename;
	[SerializeField]
	private ButtonInstantiater btnRename;
	[SerializeField]
	private UserNameInputCheck _inputCheck;
	public Action<string> _onNameChange;

	private void Start()
	{
		this._inputCheck.m_EditorInputField = this.inputRename;
		this._inputCheck.m_okButton = this.btnRename;
		this._inputCheck.m_infomationText = this.btnRename._text;
		this._inputCheck.Initialize(Player.Instance.Name);
		this._inputCheck.m_okButtonEvent = delegate(string name)
		{
			// Names longer than 10 characters, as counted in UTF-16 units by Length, get an error
			// popup instead of the confirmation.
			if (name.Length <= 10)
			{
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("名前の確認", string.Concat(new string[]
				{
					"「",
					name,
					"」でよろしいですか？"
				}), "はい", delegate(PopUpBase pop)
				{
					pop.Close(0.2f);
					// The confirmation closes before the server call. On success the local player
					// name is updated and _onNameChange, if set, receives the new name; on failure
					// only an error popup appears and the name stays unchanged.
					GameApi.ChangeName(name, delegate(string ok)
					{
						Player.Instance.Name = name;
						if (this._onNameChange != null)
						{
							this._onNameChange(name);
						}
					}, delegate(string ng)
					{
						SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("名前変更失敗", "名前変更に失敗しました。", "とじる", delegate(PopUpBase ngpop)
						{
							ngpop.Close(0.2f);
						}, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
					});
				}, "いいえ", delegate(PopUpBase pop)
				{
					pop.Close(0.2f);
				}, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
			}
			else
			{
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(string.Empty, "名前は10文字以下にしてください", "戻る", delegate(PopUpBase pop)
				{
					pop.Close(0.2f);
				}, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
			}
		};
	}
}
