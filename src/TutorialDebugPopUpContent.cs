/*
 * Wires the tutorial debug popup's four buttons: two replay the intro scenes after a yes/no
 * confirmation, and two open tutorial popups directly. Nothing responds until Initialize is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDebugPopUpContent : MonoBehaviour
{
	[SerializeField]
	private Button _movieButton;

	[SerializeField]
	private Button _openingProductionButton;

	[SerializeField]
	private Button _comicButton;

	[SerializeField]
	private Button _facilityTutorialButton;

	public void Initialize()
	{
		this._movieButton.SetOnClick(null, delegate (object _)
		{
			// Pushes the Movie scene without closing the confirmation popup first, unlike the
			// opening production branch.
			SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("動画再生", "オープニング動画を再生しますか？\n動画読み込みのため、約40MBの通信が発生します。\nWi-Fi環境での実行をお勧めします。", "はい", delegate (PopUpBase pop)
			{
				SceneMan.Push("Movie", null, true, true);
			}, "いいえ", delegate (PopUpBase pop)
			{
				pop.Close(0.2f);
			}, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
		}, false, false);
		this._openingProductionButton.SetOnClick(null, delegate (object _)
		{
			SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(string.Empty, "OP演出を開始しますか？", "はい", delegate (PopUpBase pop)
			{
				pop.Close(0.2f);
				SceneMan.Push("OpeningProduction", null, true, true);
			}, "いいえ", delegate (PopUpBase pop)
			{
				pop.Close(0.2f);
			}, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
		}, false, false);
		this._comicButton.SetOnClick(null, delegate (object _)
		{
			// The comic and facility buttons skip confirmation and open their popups immediately.
			SingletonBehaviour<PopUpMan>.i.ShowComicTutorialPopUp();
		}, false, false);
		this._facilityTutorialButton.SetOnClick(null, delegate (object _)
		{
			SingletonBehaviour<PopUpMan>.i.ShowIndividualTutorialPopUp();
		}, false, false);
	}
}
