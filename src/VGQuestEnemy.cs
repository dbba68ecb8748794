/*
 * Drives a quest enemy in battle: each frame it counts down an attack cooldown and, when the
 * cooldown runs out, plays a knockback motion, acts through OnAction and restarts the cooldown.
 * ShowGauge spawns an HP gauge above the model and binds it to the reactive hp value. Initialize
 * must run before ShowGauge or Escape, because both add their subscriptions to the disposable set
 * it creates. OnDisable destroys the gauge and disposes that set. Escape waits for 15 seconds of
 * active time, then sends the enemy along a curved path to one side and calls the supplied action.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VGQuestEnemy : VGQuestEnemyBase
{
	public GameObject[]		_players;
	public GameObject		HPs;
	private GameObject		gauge;
	private float			animationDuration = 0.5f;
	private Sequence		_ImageSeq;
	public Sequence			_enemSeq;
	public Sequence			_secondEnemSeq;
		
	private Image			HPgage;
	private Image			HPRed;


	CompositeDisposable 	dispos;

	Text					EnemyName;

	void Start () {
		// ダメージコンポーネント
		_enemModel = transform.GetChild(2);

		// ギアバトル用モーションコンポーネント追加
		_gearMotion = gameObject.AddComponent<GearBattleMotion>();
		_stanTime = 2.5f;

		// The first cooldown uses attack_delay. Every later cooldown uses attack_interval, set in
		// Update.
		SetCoolTime(_status.attack_delay);

		// The target is the first object found with the "Player" tag.
		target = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	public void coolTIme()
	{
		SetCoolTime(_status.attack_delay);
	}
	public void ShowGauge()
	{
		gauge = Instantiate(HPs
		                    , transform);

		{
			MeshRenderer collider = GetComponentInChildren<MeshRenderer>();
			Vector3 pos = new Vector3(0, 0, 0);
			// The gauge height starts from the height of the bounds of the first child
			// MeshRenderer, then 5 units are added.
			pos.y = collider.bounds.size.y;
			
			if (_status.model_scale <= 200)
			{
				pos.y += 5;
			}
			else
			{
				pos.y += 5;
			}
			gauge.transform.localPosition = pos;
		}
		// 最初に1回消して、その後はHPを可変させる

		var childTransform1 = gauge.transform.Find("HPGage").transform;
		HPgage = childTransform1.GetComponent<Image>();
		
		// The float cast avoids integer division. For example, 30 / 120 gives 0.25 rather than 0.
		HPgage.fillAmount = (float)_status.hp.Value / _status.maxHp;

		var childTransform2 = gauge.transform.Find("HPGage_Seecond").transform;
		HPRed = childTransform2.GetComponent<Image>();
		
		HPRed.fillAmount = (float)_status.hp.Value / _status.maxHp;

		var childTransform3 = gauge.transform.Find("Enem_Name").transform;
		EnemyName = childTransform3.GetComponent<Text>();
		EnemyName.text = _status.name;
		
		// A UniRx ReactiveProperty also emits its current value on subscribe. Each emission builds
		// a new sequence: the front bar tweens over 0.5 s, and the red bar starts at 0.5 s, so it
		// trails behind the front bar.
		_status.hp
			.Subscribe(x =>
			           {	// アニメーションダメージゲージ
				           float hp = (float)_status.hp.Value;
				           float max = (float)_status.maxHp;

				        // Start a sequence.
				        _ImageSeq = DOTween.Sequence().Append(HPgage.DOFillAmount(hp / max, animationDuration));
						if (HPRed != null)
					{
				          _ImageSeq.Insert(animationDuration, HPRed.DOFillAmount(hp / max, animationDuration));
				        }
                    }).AddTo(dispos).AddTo(this);
	}
	
	public override void	Initialize()
	{
		base.Initialize();
		// ShowGauge and Escape register their subscriptions on this set.
		dispos = new CompositeDisposable();
	}
	
	void OnDisable()
	{
			
		if (gauge)
		{
			Destroy(gauge);
		}
		
		// This ends the HP gauge binding and any pending escape stream.
		dispos.Dispose();
	}


	public void Update()
	{
		// Nothing below runs while the enemy is inactive, stunned or the manager is not running,
		// so the cooldown pauses during a stun.
		if (!_active || _stan == true || !VGQuestTPSManager.i.run) return;

		gauge.transform.LookAt(Camera.main.transform);

		// クールタイム処理
		_coolTime.Value -= Time.deltaTime;

		if(_coolTime.Value <= 0)
		{
			_gearMotion.KillSeqKnockback();
			_gearMotion.MotionSkillShotFireKnockback(transform.localPosition.z -0.5f, 0.3f, transform.localPosition.z, 0.5f);
			// 攻撃判定
			OnAction();
			SetCoolTime(_status.attack_interval);
		}
	}

	public void Escape(Action action)
	{
		// Scan adds deltaTime only on active frames, so the running total counts active seconds
		// only.
		IObservable<float> stream = Observable.EveryUpdate()
			.Where(_ => _active == true)
				.Select(_ => Time.deltaTime)
					.Scan((acc, current) => acc + current);

		stream
			.Where(count => count >= 15)
            .Subscribe(_ => {
				// Integer division halves the count. With 5 entries the limit is 2, so lanes 0 to
				// 2 exit toward x = 50 and higher lanes exit toward x = -50.
				if(VGQuestTPSManager.i._enemyGenerator._laneEnemyInfo.Count / 2 >= laneNum)
					{
						_enemSeq = DOTween.Sequence();
						_enemSeq.Append(transform.DOLocalPath(new[]{new Vector3(transform.position.x, 0, 30), new Vector3(50, 0, -10)}, 4, PathType.CatmullRom)
							.OnComplete(() => action()));
					}
				else
					{
                    _secondEnemSeq = DOTween.Sequence();
                    _secondEnemSeq.Append(transform.DOLocalPath(new[] { new Vector3(transform.position.x, 0, 30), new Vector3(-50, 0, -10) }, 4, PathType.CatmullRom)
                        .OnComplete(() => action()));
					}
	                // Disposing here stops the stream after its first match, so only one path
	                // starts. It also ends the HP gauge subscription.
	                dispos.Dispose();
            })
		.AddTo(dispos)
		.AddTo(this);
	}
	
	public override void OnDamage(int damage)
	{
		// The hit motion plays before the base damage handling.
		_gearMotion.QuestEnemy_MotionSkillHit(0.5f, .3f, 30, 1);
		base.OnDamage(damage);
	}
}
