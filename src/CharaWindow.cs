/*
 * Shows up to five characters with icon, name and experience gauge, then animates one slot's gauge
 * through any level-ups. SetChara fills the slots from the player's chara list, matched by uid.
 * UpdateGauge later starts a coroutine for one slot index that drives that slot's gauge and
 * level-up label with DOTween tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

public class CharaWindow : MonoBehaviour 
{
    [SerializeField]
    private Image[] _charaIcons;
    [SerializeField]
    private Image[] _charaGauges;
    [SerializeField]
    private Text[] _charaNames;
    [SerializeField]
    private Text[] _charaLvupTxts;

    public void SetChara(CharaWindowData[] datas)
    {
        var master_system_config_list = MasterBase<DB.Master.m_system_config>.GetAll();

        // Exactly five slots are handled, so every serialized array needs at least five entries.
        // Entries of datas past the fifth are ignored, and slots past datas.Length are hidden by
        // deactivating the icon's parent.
        for (int i = 0; i < 5; i++)
        {
            if (i < datas.Length)
            {
                var chara_uid = datas[i].uid;
                var player_chara = Player.Instance.Charas.Where(x => x.uId == chara_uid).FirstOrDefault();
                var exp = player_chara?.Exp ?? 0;
                // The gauge starts at the pre-result experience when info is given, else at the
                // chara's current Exp, each divided by the exp needed for the next level. An
                // unknown uid gives 0, and its name shows as dashes.
                var taget_ratio = player_chara == null ? 0f : datas[i].info != null ? datas[i].info.exp.before / player_chara._nextLvRequiredExp : exp / player_chara._nextLvRequiredExp;

                if (player_chara != null)
                {
                    SingletonBehaviour<ResourceMan>.i.SetSmallCharaIcon(player_chara.Id, _charaIcons[i]);
                }
                _charaNames[i].text = player_chara != null ? player_chara._mChara.name : "-----";
                _charaGauges[i].fillAmount = taget_ratio;
                _charaLvupTxts[i].enabled = false;
            }
            else
            {
                _charaIcons[i].transform.parent.gameObject.SetActive(false);
            }

        }
    }

    public void UpdateGauge(int id, int lvup, float to_ratio) 
    {
        StartCoroutine(ExpGaugeAnimeation(id, lvup, to_ratio));
    }

    IEnumerator ExpGaugeAnimeation(int id, int lvup, float to_ratio)
    {
        if (lvup != 0)
        {
            Tween jump = null;
            // Fills the rest of the bar at one unit per second, e.g. a gauge at 0.4 reaches 1 in
            // 0.6 s, while the coroutine waits a fixed second.
            float _duration = 1f - _charaGauges[id].fillAmount;
            DOTween.To
            (
                n => _charaGauges[id].fillAmount = n,
                _charaGauges[id].fillAmount,
                1,
                _duration
            ).OnComplete
            (
                () =>
                {
                    _charaLvupTxts[id].enabled = true;
                    jump = _charaLvupTxts[id].transform.gameObject.GetComponent<RectTransform>().DOLocalJump(
                        _charaLvupTxts[id].transform.localPosition, 15, 3, 1.5f
                    );
                }
            );

            yield return new WaitForSeconds(1f);

            // The first level was shown above, so lvup 3 runs this loop twice, each time a full
            // 0-to-1 fill that replays the label jump.
            for (int i = 0; i < lvup - 1; i++)
            {
                DOTween.To
                (
                    n => _charaGauges[id].fillAmount = n,
                    0,
                    1,
                    1
                ).OnComplete(() => jump.Restart());
                yield return new WaitForSeconds(1f);
            }
            _charaGauges[id].fillAmount = 0;            
        }

        _charaLvupTxts[id].DOFade(0, 0.3f).SetDelay(0.5f).OnComplete(() => _charaLvupTxts[id].enabled = false);

        DOTween.To
        (
            n =>
            {
                _charaGauges[id].fillAmount = n;
            },
            _charaGauges[id].fillAmount,
            to_ratio,
            3
        );
    }
}
