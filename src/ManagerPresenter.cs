/*
 * Application-wide singleton that logs low memory, closes SQLite on quit and schedules Android
 * local notifications. Expedition end times are registered by area name in a static dictionary.
 * When the app loses focus, each expedition still in the future and a stamina full-recovery
 * reminder are sent as delayed notifications; regaining focus cancels all pending ones.
 * Notification text is drawn at random from six title and body pairs for the push type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DB;
using DB.Master;

using System.Collections.Generic;

using DG.Tweening;
using UnityEngine.EventSystems;
using System;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// マネージャーのプレゼンター。
/// </summary>
public class ManagerPresenter : SingletonBehaviour<ManagerPresenter>
{	
	public string		_UserName;
	
	[SerializeField]
	public EventSystem	_eventSystem;

    public enum LocalPushType
    {
        None,
        Stamina,
        Expedition,
    }

    private const string MSG_FIGHT = "共闘戦が始まりました。";

    /// <summary>遠征のローカルプッシュ送信辞書 キー：遠征エリア名　値：終了時刻</summary>
    private static Dictionary<string, DateTime> _expeditionLocalPushDic = new Dictionary<string, DateTime>();

    /// <summary>
    /// 共通イベント発生時に呼ばれる。
    /// 当面は無難な共通処理のみ。
    /// </summary>
    protected override void Awake()
	{
        // Logs the device's unique identifier at startup.
        Debug.Log("a: " + SystemInfo.deviceUniqueIdentifier);
        base.Awake();
       
        // メモリ不足はデフォで流すかな・・・
        Application.LowMemoryCallback onLowMemory = () =>
        {
            Debug.LogError("メモリが不足しています。");
        };
        // The handler only logs an error; nothing is released on low memory.
        Application.lowMemory += onLowMemory;
    }

    void OnApplicationQuit()
    {
		// SQLiteライブラリを全開放し、データベースに接続している全てのファイルを開放する。
		DB.SQLiteMgr.CloseALL();
	}

    /// <summary>
    /// アプリのフォーカスが変更された際に呼ばれる。
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        Debug.Log("isFocus:" + isFocus);

        // Cancelling clears whatever was scheduled on the last loss of focus, and the next loss
        // schedules afresh, so reminders do not pile up.
        if (isFocus)
        {
            //通知が届くので全キャンセル
            NotificationManager.CancelAll();
        }
        else
        {
            //フォーカスが外れアプリが裏に回った(ブラウザの戻るボタンを押した場合も実行される)
            //遠征情報のローカルプッシュを追加
            SetExpeditionLocalPush();
            Debug.Log("現在の行動力:" + Player.Instance.Stamina.Value);
            Debug.Log("最大行動力：" + Player.Instance.MaxStamina);
            //行動力回復のローカルプッシュ設定
            if (Player.Instance.Stamina.Value < Player.Instance.MaxStamina)
            {
				//3分間隔で回復
				int minute = (Player.Instance.MaxStamina - Player.Instance.Stamina.Value) * 3 + 1;
                Debug.Log("全回復までの時間:" + minute + "分");
                string title = String.Empty;
                string message = String.Empty;
                GetLocalPushText(LocalPushType.Stamina, out title, out message);

				Assets.SimpleAndroidNotifications.NotificationParams prms = new Assets.SimpleAndroidNotifications.NotificationParams
				{
					Id = UnityEngine.Random.Range(0, int.MaxValue),
					Delay = new System.TimeSpan(0, minute, 0),
					Title = title,
					Message = message,
					Ticker = "Ticker",
					Sound = true,
					Vibrate = true,
					Light = true,
					SmallIcon = Assets.SimpleAndroidNotifications.NotificationIcon.Message,
					SmallIconColor = new Color(0, 0.5f, 0),
					LargeIcon = "app_icon"
				};
				Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(prms);
            }
        }
    }

	/// <summary>
	/// ローカルプッシュの文言を返す
	/// </summary>
	/// <param name="noticeType">ローカルプッシュタイプ</param>
	/// <param name="title">通知バータイトル</param>
	/// <param name="body">通知バー本文</param>
	/// <param name="expeditionName">遠征の場合の遠征エリア名(それ以外の場合はnull)</param>
	public static void GetLocalPushText(LocalPushType noticeType, out string title, out string body, string expeditionName = null)
    {
        if (noticeType == LocalPushType.None)
        {
            title = string.Empty;
            body = string.Empty;
            return;
        }
        string[] titles = null;
        string[] bodyes = null;
		// Range's upper bound is exclusive, giving 0 to 5; the same index picks both the title and
		// the body, so each array needs six entries.
		int characterNum = UnityEngine.Random.Range(0, 6);

		titles = new string[] {
			"【イア・ルナからの連絡】",
			"【ディエルタからの連絡】",
			"【テトからの連絡】",
			"【ニエムからの連絡】",
			"【オウカからの連絡】",
			"【ルシルからの連絡】"};

		switch (noticeType)
        {
            case LocalPushType.None:
                break;
            case LocalPushType.Expedition:
                // {0} takes the expedition name; Replace with a null name removes the placeholder,
                // and the stamina texts contain none.
                bodyes = new string[] {
					"「{0}」の遠征が完了したみたいだ。珍しい物があったら、私にも見せてほしいな。",
					"「{0}」の遠征が完了したわ。お疲れ様。何か使えそうな物はあるかしら？",
					"「{0}」に行って帰ってきたニャー。疲れたニャ～、お昼寝するニャ～。",
					"ただいまー♪「{0}」の遠征、終わったよー。んー。褒めてほしいなー♪",
					"クルーが「{0}」の遠征から帰還したわ。まずは労いの言葉を。",
					"「{0}」エリアの遠征が完了した。クルーが帰還している。報告を受けとりたまえ。"};
                break;
            case LocalPushType.Stamina:
                bodyes = new string[] {
					"行動力、全回復だ。さぁ、平和のため、敵を壊しに行こう。",
					"行動力全回！ギアも私達も、準備万端よ！さぁ行きましょう、世界を救いに！",
					"ニャッ！元気いっぱいニャ！早く外域に行くニャ！遅れるなら先に行っちゃうニャー！！",
					"行動力全回復だよ！僕の力、見せてあげる。どんどん頼ってね♪",
					"行動力が溜まっているわ。参りましょう。邪魔する物は燃やし尽くしてやる。",
					"行動力全回復を確認。休憩は終わりだ。任務をこなせ。......無事を祈っている。"
					};
                break;
            default:
                break;
        }
        title = titles[characterNum];
        body = bodyes[characterNum].Replace("{0}",expeditionName);
    }

    /// <summary>
    /// 遠征情報のローカルプッシュを設定する
    /// </summary>
    /// <param name="expeditionName">エリア名</param>
    /// <param name="endTime">遠征終了時刻</param>
    public void AddExpeditionLocalPush(string expeditionName, DateTime endTime)
    {
        // The indexer overwrites an earlier end time for the same area, so each area keeps one
        // pending time.
        _expeditionLocalPushDic[expeditionName] = endTime;
        Debug.Log(expeditionName + "のローカルプッシュを追加: endTtime:" + endTime);
    }

    /// <summary>
    /// 遠征情報のローカルプッシュリストから目的の情報を削除する。
    /// </summary>
    /// <param name="expeditionName">エリア名</param>
    public void RemoveExpeditionLocalPush(string expeditionName)
    {
        if (_expeditionLocalPushDic.ContainsKey(expeditionName))
        {
            _expeditionLocalPushDic.Remove(expeditionName);
            Debug.Log(expeditionName + "をローカルプッシュの予定から削除");
        }
    }

    /// <summary>
    /// 遠征のローカルプッシュを設定する
    /// </summary>
    private void SetExpeditionLocalPush()
    {
        // Uses server time so the delay is measured against server-side end times; past entries
        // are skipped but stay in the dictionary.
        DateTime now = GameApiBase.NowServerTimeDateTime;
        foreach (KeyValuePair<string, DateTime> item in _expeditionLocalPushDic)
        {
            TimeSpan subTime = item.Value - now;
            if (subTime.TotalMinutes > 0)
            {
                string title = String.Empty;
                string message = String.Empty;
                GetLocalPushText(LocalPushType.Expedition, out title, out message, item.Key);
                // Rounds up to whole minutes, e.g. 12.2 minutes left gives a 13-minute delay.
                int minute = (int)Math.Ceiling(subTime.TotalMinutes);
                Debug.Log("遠征のローカルプッシュ設定：" + item.Key + "  " + minute);

				Assets.SimpleAndroidNotifications.NotificationParams prms = new Assets.SimpleAndroidNotifications.NotificationParams
				{
					Id = UnityEngine.Random.Range(0, int.MaxValue),
					Delay = new System.TimeSpan(0, minute, 0),
					Title = title,
					Message = message,
					Ticker = "Ticker",
					Sound = true,
					Vibrate = true,
					Light = true,
					SmallIcon = Assets.SimpleAndroidNotifications.NotificationIcon.Message,
					SmallIconColor = new Color(0, 0.5f, 0),
					LargeIcon = "app_icon"
				};
				Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(prms);
            }
        }
    }
}
