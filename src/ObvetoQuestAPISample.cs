/*
 * Test harness for the single-quest API. One button calls GameApi.QuestSingleStart and logs the
 * battle id and meta count stored on Player.Instance.Battle. The other calls
 * GameApi.QuestSingleResult for that battle with the inspector-set result and win count. Start
 * must succeed first, since the result call reads CurrentBattleId.
 */
using System;
using System.Reflection;
using DB;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// シングルクエスト用定数スクリプトのサンプル
/// </summary>
public class ObvetoQuestAPISample : MonoBehaviour
{
    [SerializeField] private Button buttonStart = null;               // Stupdテスト用Button変数
    [SerializeField] private Button buttonResult = null;              // Resultテスト用Buttonコンポーネント
    [Header("デバッグ変数")]
    [SerializeField] private int questResult = 0;                     // バトル結果0が敗北、1が勝利
    [SerializeField] private int winMetaNum = 0;                      // バトル結果メタスラ勝利数

    void Start()
    {
        // StartボタンをクリックしたらquestStartAPIを呼ぶ
        buttonStart.SetOnClick(_ => { questStartAPI(); });

        // ResultボタンをクリックしたらquestResultAPIを呼ぶ
        buttonResult.SetOnClick(_ => { questResultAPI(); });
    }

    void questStartAPI()
    {
        Debug.Log(MethodBase.GetCurrentMethod().Name + " 実行");
        Action OnSuccess = () =>
        {
            Debug.Log("Quest Start OK");
            Debug.Log("BattleId => " + Player.Instance.Battle.CurrentBattleId + "\n" +
                              "メタスラ出現数 => " + Player.Instance.Battle.CurrentBattleMetaNum);
        };

        Action<string> OnError = (string errmsg) =>
        {
            // A failure shows a confirmation popup whose confirm callback closes it over 0.2 s.
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("Quest Start Error", "シングルクエストの開始に失敗しました。\nError:" + errmsg, "確認", pop =>
            {
                pop.Close(0.2f);
            },
              null,
              null,
              false
              );
        };
        GameApi.QuestSingleStart(OnSuccess, OnError);
    }


    void questResultAPI()
    {
        Debug.Log(MethodBase.GetCurrentMethod().Name + " 実行");
        Action<BattleResultData> OnSuccess = (BattleResultData x) =>
        {
            Debug.Log("Quest Result OK");
            // Only the update_chara and update_parts members of the result are logged; nothing
            // else from it is used here.
            Debug.Log("update_chara => " + x.update_chara);
            Debug.Log("update_parts => " + x.update_parts);
        };

        Action<string> OnError = (string errmsg) =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("Quest Result Error", "バトル結果の取得に失敗しました。\nError:" + errmsg, "確認", pop =>
            {
                pop.Close(0.2f);
            },
            null,
            null,
            false
            );
        };

        // questResult and winMetaNum come straight from the inspector fields, so the outcome sent
        // can be changed without code.
        GameApi.QuestSingleResult(Player.Instance.Battle.CurrentBattleId, questResult, winMetaNum, null, null, 0, OnSuccess, OnError);
    }

}
