/*
 * Shows the state of the player's expeditions on one quest. The icon hides itself when none match.
 * Otherwise it displays the first expedition in list order whose end time has passed, or failing
 * that the one ending soonest, with its gear icon, a ready or countdown sprite and label, and a
 * button that pushes the ExpeditionControl scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BuildQueueのExpeditionバージョン
/// </summary>
[RequireComponent (typeof (Image))]
public class ExpeditionIcon : MonoBehaviour {

	private ExpeditionInfo 		_info = new ExpeditionInfo();
	public Sprite[] 	_icons;
	public Text 		_txtLabel;
	public Image 		_imgGear;
	public Button		_btnGoExpeditionCtrl;

	public void SetData(int questID) {

		if (Player.Instance.ExpeditionInfos.Count == 0)
		{
			gameObject.SetActive(false);
			return;
		}

		var res = Player.Instance.ExpeditionInfos.FindAll(x => x.quest.id == questID);

		if (res.Count == 0)
		{
			gameObject.SetActive (false);
			return;
		}
		
		gameObject.SetActive (true);
		bool iscomp = false;

		for (int i = 0; i < res.Count; i++)
		{
			// コンプリートしているかどうか
			if (res[i].time < GameApiBase.NowServerTimeDateTime)
			{
				iscomp = true;
				_info = res[i];
				break;
			}

			// 完了時間が一番近いやつを一個だけ表示する
			if (i == 0 || _info.time > res[i].time)
				_info = res[i];
		}

		SingletonBehaviour<ResourceMan>.i.SetGearIcon (_info.gear._mGear, _imgGear);
		var img = GetComponent<Image>();

		if (iscomp)
		{
			img.sprite = _icons[0];
			_txtLabel.text = "報酬を受け取れます";
		}
		else
		{
			img.sprite = _icons[1];
			// Subtracting from a moment one minute earlier adds a minute, so the countdown rounds
			// up: with 1h30m20s left, Hours and Minutes come out as 1 and 31.
			var time = (_info.time - GameApiBase.NowServerTimeDateTime.AddMinutes(-1));
			_txtLabel.text = string.Format("のこり{0:D2}時間{1:D2}分", time.Hours, time.Minutes);
		}

		_btnGoExpeditionCtrl.SetOnClickNoTween(null,(_)=>{
			SceneMan.Push("ExpeditionControl",null,true,true);
		},false);
	}
}
