/*
 * Holds supporter stats and drives a supporter gear object in the TPS quest scene.
 * SupportGearStatus keeps the stats, with HP as a reactive property. VGQuestSupporterGear copies
 * its parent object once per bullet object on Awake and starts a cooldown timer in Create. It
 * tweens along z in MoveSupport and snaps the two supporter models back in SupportPos. Initia and
 * Finitialize are the hooks VGQuestSupporterPool calls on rent and on return.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// ステータス用
/// </summary>
[Serializable]
public class SupportGearStatus
{
    public int _id;
    public string _name;
    public int _maxHp;
    public Def.Enum.Attribute _attribute;
    public int _atk;
    public int _def;
    public int _luck;
    public int _lv;
    public int _agl;
    /// <summary>
    /// プレイヤーのHP
    /// </summary>
    public IntReactiveProperty _hp = new IntReactiveProperty();
    public SupportGearStatus(int id, int hp, int atk, int def, int agl, int luck, int lv)
    {
        _id = id;
        _hp.Value = hp;
        _maxHp = hp;
        _atk = atk;
        _def = def;
        _agl = agl;
        _luck = luck;
        _lv = lv;
    }

    /// <summary>
    /// Sets name and attribute instead of level and maximum HP, which keep their default of 0.
    /// </summary>
    public SupportGearStatus(int id, string name, int hp, int attribute, int atk, int def, int agl, int luck)
    {
        _id = id;
        _name = name;
        _hp.Value = hp;
        // Enum.ToObject accepts any int, so a value with no matching Attribute member is stored as
        // is rather than rejected.
        _attribute = (Def.Enum.Attribute)Enum.ToObject(typeof(Def.Enum.Attribute), attribute);
        _atk = atk;
        _def = def;
        _agl = agl;
        _luck = luck;
    }
}


/// <summary>
/// TPSプレイヤーギア初期生成
/// </summary>
public class VGQuestSupporterGear : MonoBehaviour
{
    /// <summary>
    /// プレイヤーギアのデータ
    /// </summary>
    [SerializeField] VGQuestPlayerGear _playerGear;
    /// <summary>
    /// プレイヤーの親オブジェクト
    /// </summary>
    [SerializeField] GameObject _parentObj;
    /// <summary>
    /// バレットの親オブジェクト
    /// </summary>
    [SerializeField] GameObject[] _bulletObj;
    /// <summary>
    /// 親オブジェクトの見せる座標軸を表示
    /// </summary>
    [SerializeField] GameObject _ParerentPosition;
    /// <summary>
    /// プレイヤーのエフェクトIDs
    /// </summary>
    [SerializeField] public int[] _effectIDs;
    /// <summary>
    /// プレイヤーのステータス
    /// </summary>
    public SupportGearStatus _SupStatus;

    /// <summary>
    /// プレイヤーの親をインスタント化
    /// </summary>

    private GameObject[] _instanceParentObj = new GameObject[3];

    /// <summary>
    /// モデルの移動位置
    /// </summary>
    public Vector3 _myPos = new Vector3(-5.5f, 0, 0);
    public Vector3 _myPos2 = new Vector3(5.5f, 0, 0);

    /// <summary>
    /// 移動用Tween
    /// </summary>
    Tween _twe;

    //インターバル用
    /// <summary>
    /// インターバルの最少
    /// </summary>
    [SerializeField] float _minCoolTime = 4f;
    /// <summary>
    /// インターバルの最大
    /// </summary>
    [SerializeField] float _maxCoolTime = 6f;

    /// <summary>
    /// 生成時の呼び出し関数
    /// </summary>
    void Awake()
    {
        // _instanceParentObj has three slots, so _bulletObj can hold at most three entries; the
        // copies are made without a parent.
        for (var i = 0; i < _bulletObj.Length; i++)
        {
            _instanceParentObj[i] = Instantiate(_parentObj);
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Initialize()
    {
        //クールタイム発射
        var attack = Observable.Timer(TimeSpan.FromSeconds(_minCoolTime), TimeSpan.FromSeconds(_maxCoolTime));

        // The timer fires first after _minCoolTime and then every _maxCoolTime: with 4 and 6 that
        // is at 4, 10 and 16 seconds. AddTo ends it when this object is destroyed, and each
        // Initialize call adds another timer.
        attack.Subscribe(_ =>
        {
        }).AddTo(this);
    }

    /// <summary>
    /// プレイヤー（TPS）生成
    /// </summary>
    /// <param name="support">取得したプレイヤーのデータ</param>
    public void Create(TGear support)
    {
        // A null gear removes this supporter; Destroy takes effect at the end of the frame, so the
        // return is what stops the rest of Create.
        if (support == null) {
            Destroy(gameObject);
            return;
        }
        //親オブジェクトの配置位置（見える）
        _ParerentPosition.transform.localPosition = _ParerentPosition.transform.position;
        //初期化
        Initialize();
    }

    #region //移動
    /// <summary>
    /// 移動処理
    /// </summary>
    /// <param name="posZ">座標</param>
    /// <param name="time">移動にかかる時間</param>
    /// <param name="easeType">イーズ設定</param>
    public void MoveSupport(float posZ, float time, Ease easeType)
    {
		// Moves along world z only; the tween is kept so SupportPos can stop it.
		_twe=transform.DOMoveZ(posZ, time).SetEase(easeType);
    }
    public void clearSupport()
    {
    }
	#endregion

	/// <summary>
	/// 各モデル位置の戻し処理
	/// </summary>
	public void SupportPos()
    {
        // Killed first so a running move cannot overwrite the reset positions on its next update.
        _twe.Kill();
        // GameObject.Find searches active scene objects by name, not this object's children, and
        // the access throws if no such object is active.
        GameObject.Find("SupporterModel").gameObject.transform.position = _myPos;
        GameObject.Find("SupporterModel2").gameObject.transform.position = _myPos2;
    }
    #region IObjectPool
    /// <summary>
    /// Called by VGQuestSupporterPool before each rent to mark the instance as alive again.
    /// </summary>
    public virtual void Initia() {
        IsDead = false;
    }
    public virtual void Finitialize() {
    }

    public bool IsDead { get; private set; } = false;
    #endregion
}
