/*
 * Boss enemy that attacks on a timer, fires a beam at the player and drives the boss HP bar.
 * Update drains the reactive _coolTime by frame time while active, and the Start subscription
 * calls OnAction when it reaches zero and then refills it with attack_interval. Beam rolls
 * critical and hit first, then passes the outcome as a callback to the effect manager's BossBeam.
 * ShowGauge binds the shared HP bar to hp changes. OnDisable destroys that bar and disposes
 * dispos, which only Initialize creates, so Initialize must run before the object is disabled.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class VGQuestBossEnemy : VGQuestEnemyBase
{
    private readonly Vector3 _offset = new Vector3(0, 2, 0);
    private readonly float _randValue = 2f;
    public GameObject[] _players;
    private GameObject gauge;
    private Sequence _ImageSeq;
    private Image HPgauge;
    private Image HPRed;
    private double[] hp = new double[5];
    private int[] changeHP = new int[5];
    private float animationDuration = 0.5f;
    private CompositeDisposable dispos;
    private bool[] isCalled = new bool[5];

    private void Start()
    {
        SetCoolTime(_status.attack_delay);

        for (int i = 0; i < isCalled.Length; i++)
        {
            isCalled[i] = false;
        }

        // Thresholds sit at 90, 60, 40 and 20 percent of _originHP, truncated to int in changeHP:
        // _originHP 1000 gives 900, 600, 400, 200.
        hp[0] = _originHP * 0.9;
        hp[1] = _originHP * 0.6;
        hp[2] = _originHP * 0.4;
        hp[3] = _originHP * 0.2;

        changeHP[0] = (int)hp[0];
        changeHP[1] = (int)hp[1];
        changeHP[2] = (int)hp[2];
        changeHP[3] = (int)hp[3];

        // Fires for any cooldown at or below zero; refilling it inside the handler lifts it above
        // zero again, so OnAction runs once per interval.
        _coolTime.Where(x => x <= 0).Subscribe(x =>
        {
            OnAction();

            _coolTime.Value = _status.attack_interval;


        }).AddTo(this);
        // Only the first object tagged Player becomes the target, and Beam aims only at it.
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }

    public void ShowGauge()
    {
        gauge = VGQuestTPSManager.i._bossHp;
        gauge.SetActive(true);
        var lf_Transform = gauge.transform.Find("HPGage").transform;
        HPgauge = lf_Transform.GetComponent<Image>();
        HPgauge.fillAmount = (float)(_status.hp.Value / _status.maxHp);

        var lf_TransformReld = gauge.transform.Find("HPGage_Second").transform;
        HPRed = lf_TransformReld.GetComponent<Image>();
        HPRed.fillAmount = (float)(_status.hp.Value / _status.maxHp);
        // Each hp change builds a new sequence: the front bar tweens to the new ratio over 0.5 s,
        // and the second bar starts the same tween at 0.5 s so it trails behind; AddTo(this) ends
        // the subscription with this object.
        _status.hp.Subscribe(x =>
        {
            float score = _status.hp.Value;
            float maxscore = _status.maxHp;
            _ImageSeq = DOTween.Sequence()
             .Append(HPgauge.DOFillAmount(score / maxscore, animationDuration));
            if (HPRed != null)
            {
                _ImageSeq
                   .Insert(animationDuration, HPRed.DOFillAmount(score / maxscore, animationDuration));
            }
        }).AddTo(this);


    }

    public override void Initialize()
    {
        base.Initialize();
        dispos = new CompositeDisposable();
    }
    private void OnDisable()
    {
        if (gauge)
        {
            Destroy(gauge);
        }
        SingletonBehaviour<SoundMan>.i.StopSe(SoundMan.SeType.Quest_Boss_SkillFire);
        dispos.Dispose();
    }


    private void Update()
    {
        if (!_active)
        {
            return;
        }
        _coolTime.Value -= Time.deltaTime;
    }

    public override void OnDamage(int damage)
    {
        // Damage counts toward DamaeGivenToBoss only while alive and in battle state; otherwise it
        // is dropped entirely, the base call included.
        if (!IsDead && VGQuestTPSManager.i.IsCheckBattleState(VGQuestTPSManager.State.battle))
        {
            VGQuestTPSManager.i.DamaeGivenToBoss += damage;
            base.OnDamage(damage);
        }
    }

    // 細めのレーザー
    public void Beam()
    {
        SingletonBehaviour<SoundMan>.i.PlaySe(SoundMan.SeType.Quest_Boss_SkillFire, false);

        // The fire sound plays even when there is no target.
        if (target == null) return;

        var player = target.GetComponent<VGQuestPlayerGear>();
        // プレイヤーとのダメージ計算
        int lf_EnemyBulletDamage = -1;
        // -1 in lf_EnemyBulletDamage marks a miss; a hit always lands at 0 or more because
        // EnemyBulletCalc turns negative results into 1.
        Action lf_BulletInkectio = null;// プレイヤーに当たったときにダメージを送信
        bool _isCritical = false;// クリティカル判定
        if (player != null)
        {
            // The critical roll happens before the hit roll; the hit roll sets the boss's mobility
            // against the player's agility, with revision 1 on both sides.
            _isCritical = VGQuestDamagecalc.Critical(_status.luck, 1, player.status._luck, 1);
            //命中判定
            if (VGQuestDamagecalc.Hitpercent(_status.mobility, 1, player.status._agl, 1))
            {
                float dmgCalc = VGQuestDamagecalc.EnemyBulletCalc(_status.attack, 1, 100, 1, 1, 1, 1, 1, _isCritical,
            player.status._def, player.status._agl, _status.luck, _status.agility, _status.mobility);
                lf_EnemyBulletDamage = Mathf.FloorToInt(dmgCalc * 1);
            }

            var lf_RandPossition = new Vector3(UnityEngine.Random.Range(-_randValue, _randValue), UnityEngine.Random.Range(-_randValue, _randValue));
            // On a hit the callback applies damage, plays an explosion at the target and shows the
            // damage text flagged critical or weak-to-attribute; on a miss it only shows the miss
            // text.
            if (lf_EnemyBulletDamage != -1)
            {
                lf_BulletInkectio += () =>
                {
                    if (player != null)
                    {
                        player.OnDamage(lf_EnemyBulletDamage);
                        VGQuestEffectMgr.Instanse.Explosion(target.transform.position);
                        player._uI_DamageText.ShowSkillDamageText(lf_EnemyBulletDamage, _isCritical, VGQuestAttributeMagnification.IsWeak(_status.attribute, player._pGear.attribute));
                    }
                };
            }
            else
            {

                lf_BulletInkectio += () => player._uI_DamageText.ShowMissText();
            }
        }

        // エフェクト開始
        VGQuestEffectMgr.Instanse.BossBeam(transform.position, target, lf_BulletInkectio);
    }

    public override void Dead()
    {
        Debug.Log("Bossしにました");
        VGQuestTPSManager.i._pauseButton.enabled = false;
        base.Dead();
    }
}
