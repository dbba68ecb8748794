/*
 * Drives the opening sequence's scene effects through public parameterless methods: starting and
 * stopping beam and explosion productions, playing particle effects, shaking cameras, scrolling
 * the ground texture and starting production groups. Start calls SetEffect, which instantiates the
 * explosion, beam, bullet and smoke effect prefabs under the configured transforms and keeps the
 * particle systems the play methods need. Until Start has run, those particle fields and
 * m_animator are null. Update reads the scroll flag and speed that the GroundScroll methods set.
 */
using UnityEngine;
using DG.Tweening;

public class OpeningProduction_FunctionInAnimation : MonoBehaviour
{
	[SerializeField]
	ProductionBase m_beam1;

	[SerializeField]
	ProductionBase m_beam2;

	[SerializeField]
	ProductionBase m_beam3;

	[SerializeField]
	ProductionBase m_beam4;

	[SerializeField]
	ProductionBase m_explosionEnemy1;

	[SerializeField]
	ProductionBase m_explosionEnemy2;

	[SerializeField]
	ProductionBase m_explosionEnemy3;

	[SerializeField]
	ProductionBase m_explosionEnemy4;

	[SerializeField]
	ProductionBase m_explosionGear1;

	[SerializeField]
	ProductionBase m_explosionGear2;

	[SerializeField]
	Renderer m_groundRenderer;

	/// <summary>
	/// Per-second texture offset speed, set only by GroundScroll_Enemy or GroundScroll_Gear and
	/// read by Update.
	/// </summary>
	[HideInInspector]
	Vector2 m_groundScrollSpeed;

	[SerializeField]
	Transform m_enemyParent1;

	[SerializeField]
	Transform m_enemyParent2;

	[SerializeField]
	Transform m_gearParent1;

	[SerializeField]
	Transform m_gearParent2;

	[SerializeField]
	Transform m_bulletEffectParent1;

	[SerializeField]
	Transform m_bulletEffectParent2;

	[SerializeField]
	Transform[] m_smokeEffectArea;

	[SerializeField]
	GameObject m_smokeEffectPrefab;

	[SerializeField]
	Transform[] m_beamEffectPos;

	[SerializeField]
	Transform m_bulletEffectPos;

	[SerializeField]
	Camera[] m_camera;

	/// <summary>
	/// Filled by SetEffect with exactly two entries, one per m_beamEffectPos[0] and [1];
	/// m_beamRippleEffect is built the same way.
	/// </summary>
	ParticleSystem[] m_beamChargeEffect;

	ParticleSystem[] m_beamRippleEffect;

	ParticleSystem m_explosionEffect_gear1;

	ParticleSystem m_explosionEffect_gear2;

	ParticleSystem m_explosionEffect_enemy1;

	ParticleSystem m_explosionEffect_enemy2;

	ParticleSystem m_bulletEffect;

	/// <summary>
	/// Holds the latest camera shake so that the next CameraShake call can kill it before starting
	/// another.
	/// </summary>
	Sequence m_cameraSeq;

	[SerializeField]
	float m_cameraShakeDuration;

	[SerializeField]
	float m_cameraShakeStrength = 3.0f;

	[SerializeField]
	int m_cameraShakeVibrato = 10;

	Animator m_animator;

	[SerializeField]
	ProductionGroup m_dieltaProduction1;

	[SerializeField]
	ProductionGroup m_dieltaProduction2;

	[SerializeField]
	ProductionGroup m_dieltaProduction3;

	[SerializeField]
	ProductionGroup m_dieltaProduction4;

	[SerializeField]
	ProductionGroup m_titleLogoProduction;

	public void Beam1()
	{
		m_beam1.Animation();
	}

	public void Beam2()
	{
		m_beam2.Animation();
	}

	public void Beam3()
	{
		m_beam3.Animation();
	}

	public void Beam4()
	{
		m_beam4.Animation();
	}

	public void Beam1Stop()
	{
		m_beam1.Stop();
	}

	public void Beam2Stop()
	{
		m_beam2.Stop();
	}

	public void Beam3Stop()
	{
		m_beam3.Stop();
	}

	public void Beam4Stop()
	{
		m_beam4.Stop();
	}

	public void ExplosionEnemy1()
	{
		m_explosionEnemy1.Animation();
	}

	public void ExplosionEnemy2()
	{
		m_explosionEnemy2.Animation();
	}

	public void ExplosionEnemy3()
	{
		m_explosionEnemy3.Animation();
	}

	public void ExplosionEnemy4()
	{
		m_explosionEnemy4.Animation();
	}

	public void ExplosionGear1()
	{
		m_explosionGear1.Animation();
	}

	public void ExplosionGear2()
	{
		m_explosionGear2.Animation();
	}

	/// <summary>
	/// Update subtracts speed times deltaTime from the offset, so a y speed of -2 raises the
	/// offset's y by 2 per second (0.032 at a 0.016 s frame); GroundScroll_Gear uses +2 and scrolls
	/// the other way.
	/// </summary>
	public void GroundScroll_Enemy()
	{
		m_groundScrollSpeed = new Vector2(0.0f, -2.0f);
		m_isScroll = true;
	}

	public void GroundScroll_Gear()
	{
		m_groundScrollSpeed = new Vector2(0.0f, +2.0f);
		m_isScroll = true;
	}

	public void GroundScrollStop()
	{
		m_isScroll = false;
	}

	/// <summary>
	/// These play the instances that SetEffect created, so they fail if called before Start.
	/// </summary>
	public void ExplosionEffect_Gear1()
	{
		m_explosionEffect_gear1.Play();
	}

	public void ExplosionEffect_Gear2()
	{
		m_explosionEffect_gear2.Play();
	}

	public void ExplosionEffect_Enemy1()
	{
		m_explosionEffect_enemy1.Play();
	}

	public void ExplosionEffect_Enemy2()
	{
		m_explosionEffect_enemy2.Play();
	}

	/// <summary>
	/// Indexes 0 and 1 are the only entries, matching the two beam effect positions used in
	/// SetEffect.
	/// </summary>
	public void BeamChargeEffect1()
	{
		m_beamChargeEffect[0].Play();
	}

	public void BeamChargeEffect2()
	{
		m_beamChargeEffect[1].Play();
	}

	public void BeamRippleEffect1()
	{
		m_beamRippleEffect[0].Play();
	}

	public void BeamRippleEffect2()
	{
		m_beamRippleEffect[1].Play();
	}

	public void BulletEffect()
	{
		m_bulletEffect.Play();
	}

    /// <summary>
    /// Each active camera's new shake replaces the sequence stored before it. With several active
    /// cameras, only the last one's sequence survives in m_cameraSeq, and the earlier ones are
    /// killed on the next pass.
    /// </summary>
    public void CameraShake()
    {
        for (int i = 0; i < m_camera.Length; i++)
        {
            if (m_camera[i].gameObject.activeInHierarchy)
            {
                if (m_cameraSeq != null)
                {
                    m_cameraSeq.Kill();
                }

                m_cameraSeq =
                                                        DOTween.Sequence().Append(
                                                            m_camera[i].transform.DOShakePosition(m_cameraShakeDuration, m_cameraShakeStrength, m_cameraShakeVibrato)
                                                        );
            }
        }
    }


	[Button("Shake")]
	public int shake;

	public void Shake()
	{
		CameraShake();
	}

	public void ProductionEnd()
	{
		OpeningProductionScenePresenter.Instance.EndProduction();
	}

	/// <summary>
	/// Sets the Animator's speed to 0 before starting the group, freezing this object's animation;
	/// DieltaProduction3 and 4 leave the speed unchanged.
	/// </summary>
	public void DieltaProduction1()
	{
		m_animator.speed = 0;
		m_dieltaProduction1.AnimationInitialize();
		m_dieltaProduction1.AnimationStart();
	}

	public void DieltaProduction2()
	{
		m_animator.speed = 0;
		m_dieltaProduction2.AnimationInitialize();
		m_dieltaProduction2.AnimationStart();
	}

	public void DieltaProduction3()
	{
		m_dieltaProduction3.AnimationInitialize();
		m_dieltaProduction3.AnimationStart();
	}

	public void DieltaProduction4()
	{
		m_dieltaProduction4.AnimationInitialize();
		m_dieltaProduction4.AnimationStart();
	}

	public void TitleLogoProduction()
	{
		m_titleLogoProduction.AnimationInitialize();
		m_titleLogoProduction.AnimationStart();
	}


	/// <summary>
	/// SetEffect runs first; m_animator is only assigned after it, so a throw inside SetEffect
	/// leaves it null.
	/// </summary>
	void Start()
	{
		SetEffect();

		m_animator = GetComponent<Animator>();
	}


	/// <summary>
	/// Set by the GroundScroll methods and cleared by GroundScrollStop; Update only scrolls while
	/// it is true.
	/// </summary>
	bool m_isScroll = false;

	void Update()
	{
		if (m_isScroll)
		{
			Vector2 offset = new Vector2(Time.deltaTime * m_groundScrollSpeed.x, Time.deltaTime * m_groundScrollSpeed.y);
			// sharedMaterial is the material shared by every renderer that uses it, so the offset
			// change shows on all of them.
			m_groundRenderer.sharedMaterial.mainTextureOffset -= offset;
		}
	}

	/// <summary>
	/// One explosion prefab is instantiated four times, under two gear parents and two enemy
	/// parents. The bullet and smoke instances are created without keeping references. Beam charge
	/// and ripple effects are created once at each of the first two beam positions, and the bullet
	/// ripple is kept as m_bulletEffect.
	/// </summary>
	void SetEffect()
	{

		GameObject prefab = SingletonBehaviour<ResourceMan>.i.GetEffect(Def.Enum.ETCEffectType.OpeningProduction_Explosion);

		// Reading prefab.name throws here if ResourceMan returned null.
		Debug.Log("prefabName:" + prefab.name);

		m_explosionEffect_gear1 = Instantiate(prefab, m_gearParent1).GetComponent<ParticleSystem>();

		m_explosionEffect_gear2 = Instantiate(prefab, m_gearParent2).GetComponent<ParticleSystem>();

		m_explosionEffect_enemy1 = Instantiate(prefab, m_enemyParent1).GetComponent<ParticleSystem>();

		m_explosionEffect_enemy2 = Instantiate(prefab, m_enemyParent2).GetComponent<ParticleSystem>();

		GameObject bulletEffect = SingletonBehaviour<ResourceMan>.i.GetEffect(Def.Enum.ETCEffectType.OpeningProduction_Bullet);

        // These two bullet effect instances are not stored, so no method here plays or stops them.
        Instantiate(bulletEffect, m_bulletEffectParent1);

        Instantiate(bulletEffect, m_bulletEffectParent2);

        for (int i = 0; i < m_smokeEffectArea.Length; i++)
        {
			Instantiate(m_smokeEffectPrefab, m_smokeEffectArea[i]);
		}

        GameObject prefab_beamCharge = SingletonBehaviour<ResourceMan>.i.GetEffect(Def.Enum.ETCEffectType.OpeningProduction_BeamCharge);

        m_beamChargeEffect = new ParticleSystem[2];

        for (int i = 0; i < 2; i++)
        {
            m_beamChargeEffect[i] = Instantiate(prefab_beamCharge, m_beamEffectPos[i]).GetComponent<ParticleSystem>();
        }

        GameObject prefab_beamRipple = SingletonBehaviour<ResourceMan>.i.GetEffect(Def.Enum.ETCEffectType.OpeningProduction_BeamRipple);

        m_beamRippleEffect = new ParticleSystem[2];

        for (int i = 0; i < 2; i++)
        {
            m_beamRippleEffect[i] = Instantiate(prefab_beamRipple, m_beamEffectPos[i]).GetComponent<ParticleSystem>();
        }

        GameObject prefab_bulletRipple = SingletonBehaviour<ResourceMan>.i.GetEffect(Def.Enum.ETCEffectType.OpeningProduction_BulletRipple);

		m_bulletEffect = Instantiate(prefab_bulletRipple, m_bulletEffectPos).GetComponent<ParticleSystem>();
	}

}
