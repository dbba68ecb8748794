using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result's summary: the user's level and exp, the coins won, the gear and its crews' exp
/// gauges (level-ups shown). The counters run as one sequence; Set's aOnDone runs at its end.
/// </summary>
public class ResultLast : MonoBehaviour
{
    public Text txtUserLv;
    public Text txtUserExp;
    public Text txtCoin;
    public GameObject goUserLvUp;
    public CharaWindow charaWindow;
    public GearWindow gearWindow;
    public Button btnranking;

    Sequence _seq;

    public void Set(BattleResultData aData, Action aOnDone)
    {
        UpUserInfo user = aData.update_user;
        txtUserLv.text = "Lv." + user.lv.before;
        goUserLvUp.SetActive(false);
        if (aData.gear != null)
        {
            gearWindow.SetGear(aData.gear.Id);
        }
        CharaWindowData[] datas = aData.update_chara.Select(x => new CharaWindowData { uid = x.CharaUid, info = x }).ToArray();
        charaWindow.SetChara(datas);
        for (int i = 0; i < datas.Length && i < Def.Define.MAX_CHARA; i++)
        {
            TChara chara = Player.Instance.Charas.Find(x => x.uId == datas[i].uid);
            if (chara == null || datas[i].info.lv == null)
            {
                continue;
            }
            charaWindow.UpdateGauge(i, datas[i].info.lv.after - datas[i].info.lv.before, datas[i].info.exp.after / chara._nextLvRequiredExp);
        }

        _seq = DOTween.Sequence();
        _seq.Append(DOTween.To(n => txtUserExp.text = ((int)n).ToString(), user.exp.before, user.exp.after, 1f));
        _seq.Join(DOTween.To(n => txtCoin.text = ((int)n).ToString(), 0, user.coin.after - user.coin.before, 1f));
        _seq.AppendCallback(() =>
        {
            txtUserLv.text = "Lv." + user.lv.after;
            goUserLvUp.SetActive(user.lv.after > user.lv.before);
        });
        _seq.AppendInterval(0.5f);
        _seq.OnComplete(() =>
        {
            if (aOnDone != null)
            {
                aOnDone();
            }
        });
    }

    /// <summary>
    /// Ends the counters at once (the skip button).
    /// </summary>
    public void CompleteAllSequences()
    {
        _seq.Complete();
    }
}
