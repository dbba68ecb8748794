/*
 * Drives one vehicle or base model on the GvG field, from loading through its entrance, hits,
 * buffs and exit to its removal. SetGear loads the model from master data asynchronously, parks it
 * at the retreat offset and fires its callback. StartSortieAnimation then slides the model in and
 * shows the HP and damage canvases. StartEscapeAnimation or DestroyGear end that cycle by deleting
 * the model. The damage text and HP gauge canvases, and the camera target marker, are parented
 * under the model while it exists and moved back to their own roots before it is destroyed, so
 * they outlive every model. The Debug region exposes the same calls to inspector buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DB;
using DB.Master;
using Def.Enum;

/// <summary>
/// A component that keeps the gear's state fields (id, owner, HP, flags) and owns the tweens and UI
/// children of its current model in _gearModelObj. Only one model exists at a time, because loading
/// deletes the previous one first.
/// </summary>
public class GvGGearModelController : MonoBehaviour {
    //config.xmlに書かなければならず、GvGFieldManagerを生成する前に読み込むので書いていない
    //GvGモードで使われている演出値などもここに書いている
    #region Parameter
    public int _posNum = -1;//この車がどのマスにいるか
    [Header("車体情報")]
    [SerializeField]
    public int _gearId;
    [SerializeField]
    public string _userName;
    public UInt64 _userId;
    public UInt64 _lastAttackUserId;
    public UInt64 _lastEffectUserId;
    public Int32 _hp;
    /// <summary>
    /// _isUsing becomes true in SetGear, SetBase and StartSortieAnimation, and false once an escape
    /// finishes or a destroy starts. _isAlive becomes true only after the sortie tween completes.
    /// </summary>
    public bool _isUsing;
    public bool _isAlive;
    public bool _isSelfGear;
    public Int32[] _variationParts;//ギアの変化パーツ
    [System.NonSerialized]
    public Def.Enum.Attribute _attribute = Def.Enum.Attribute.Dark;
    
    [Space]
    [SerializeField]
    private Transform _root;
    [SerializeField]
    private Transform _gearModelRoot;
    [SerializeField]
    private Transform _markerRoot;
    [SerializeField]
    public Transform _gearAttentionCameraPos;
    [SerializeField]
    public Transform _cameraTargetMarkerObj;
    [SerializeField]
    private Transform _worldUIArea;
    [SerializeField]
    public GvGGearUI_DamageText _damageTextCanvas;
    [SerializeField]
    private GameObject gearBreak;
    [SerializeField]
    public GvGGearUI_HPGauge _hpGaugeCnavas;
    [SerializeField]
    private GvGGearExploder _exploder;
    [SerializeField]
    private Instantiater _buffDebuffIconAreaInstantiater;
    [SerializeField]
    private GvGGearAttributeCircle _attributeCircle;
    [SerializeField]
    public GvGGearCameraPosRoot _gearCameraPosRoot;
    [NonSerialized]
    public BuffOrDebuffIconArea _buffDebuffIconArea;
    [NonSerialized]
    public GameObject _gearModelObj;
    [NonSerialized]
    public BoxCollider _collider;
    [NonSerialized]
    public GvGGearTeam.TeamType _teamType;
    [NonSerialized]
    public GvGEffectGenerator.EffectContainer _immobilitySkillEffect;//拘束スキルの効果のエフェクト。インベントリから削除する際に一緒に削除する
    [NonSerialized]
    public GvGEffectGenerator.EffectContainer _barrierEffect;//バリアスキルの効果のエフェクト。インベントリから削除する際に一緒に削除する

    /// <summary>
    /// Filled from the first child MeshRenderer's world bounds when a model loads. It sizes the
    /// collider and places the marker, the HP gauge and the damage text.
    /// </summary>
    public Vector3 _gearSize;
    public bool _isTarget;

    //演出パラメータ

    [Header("演出パラメータ")]
    [SerializeField]
    private float _sortieAnimDuration = 1f;//出撃する際の演出時間
    [SerializeField]
    private float _escapeAnimDuration = 1f;//撤退になった際の演出時間

    private Vector3 _gearFirstPos = new Vector3(0, 0, 0);//車の初期位置
    /// <summary>
    /// The entrance tween starts here and the exit tween ends here, relative to _gearModelRoot. For
    /// example, a sortie moves the model from (0,0,-20) to (0,0,0).
    /// </summary>
    private Vector3 _gearExcapePos { get { return new Vector3(0, 0, -20f); } }//車の退避位置
    /// <summary>
    /// The marker sits at half the model height and the gauge at its top. For example, a
    /// _gearSize.y of 2 puts the marker at (0,1,0) and the gauge at (0,2,0).
    /// </summary>
    private Vector3 _cameraTargetMarkerPos { get { return new Vector3(0, _gearSize.y / 2, 0); } }//攻撃目標を表すマーカーの位置
    private Vector3 _hpGaugePos { get { return new Vector3(0, _gearSize.y, 0);} }//HPゲージの位置
    
    public Vector3 _gearBottomPos { get { return _gearModelObj.transform.position; } }//車の底面の座標
    /// <summary>
    /// These read the world bounds of the added collider, so they need a loaded model. The top adds
    /// the full height to the model's pivot and the middle adds half of it.
    /// </summary>
    public Vector3 _gearTopPos { get { return new Vector3(_gearBottomPos.x, _gearBottomPos.y + _collider.bounds.size.y, _gearBottomPos.z); } }//車の上面の座標
    public Vector3 _gearMiddlePos { get { return new Vector3(_gearBottomPos.x, _gearBottomPos.y + _collider.bounds.extents.y, _gearBottomPos.z); } }//車の中心の座標

    /// <summary>
    /// Only one move tween runs at a time. KillGearSeq stops the previous one without completing it
    /// before a new one starts.
    /// </summary>
    private Sequence _gearSeq;
    private Sequence _cameraTargetMarkerSeq;//攻撃目標を表すマーカーを動かす用のTween

    /// <summary>
    /// Holds the wheel components found on the loaded model, read again when the escape animation
    /// starts.
    /// </summary>
    private WheelRotate[] wheels;

    // ダメージ演出用
    private Sequence _normalDamageSeq;

    // HP回復エフェクト参照用
    private GameObject _hpRecoveryEffectObj;
    #endregion
    #region Debug
    [Header("デバックボタン")]
    [Button("GearGenerateButton")]
    public int gearGenerateButton;
    [Button("DeleteGearButton")]
    public int deleteGearButton;
    [Button("GearSortieButton")]
    public int gearSortieButton;
    [Button("GearEscapeButton")]
    public int gearEscapeButton;
    [Button("DamageButton")]
    public int damageButton;
    [Button("HPRecoveryButton")]
    public int hpRecoveryButton;
    [SerializeField]
    private ParamType _buffParamType;
    [Button("BuffButton")]
    public int buffButton;
    [SerializeField]
    private ParamType _debuffParamType;
    [Button("DebuffButton")]
    public int debuffButton;
    [Button("BuffAndHpRecoveryButton")]
    public int buffAndHpRecoveryButton;
    [Button("MissButton")]
    public int missButton;
    [Button("DestroyGearButton")]
    public int destroyGearButton;
    [Button("GenerateRandomGearButton")]
    public int generateRandomGearButton;
    [Button("SetTargetMarkerTestButton")]
    public int setTargetMarkerTestButton;
    [Space]
    [Button("BuffDebuffIconTestButton")]
    public int buffDebuffIconTestButton;

    // ダメージ用の値
    [Space]
    [SerializeField] private Int32 _damageValue = 123; // ダメージ値
    [SerializeField, Range(0, 1)] private float _damageFillAmount = 0.1f; // ダメージの割合
    [SerializeField] private Int32 _hpRecoveryValue = 456; // 回復HP値
    [SerializeField, Range(0, 1)] private float _hpRecoveryFillAmount = 0.1f; // 回復の割合
    [SerializeField] private Int32 _buffValue = 789; // バフ値
    [SerializeField] private Int32 _debuffValue = 912; // デバフ値
    [SerializeField] private ParamType _debufBuffDebuffParmType = ParamType.attack; // バフ・デバフの種類
    [SerializeField] private BuffOrDebuffIcon.BuffOrDebuffType _debufBuffOrDebuffType; // バフ・デバフの種類
    [SerializeField] private Int32 _debufBuffOrDebuffIconLifeTime = 3; // バフ・デバフアイコンの表示時間
    #endregion

    #region Monobehavior
    /// <summary>
    /// Hides both canvases and the attribute circle until a sortie finishes and turns them on.
    /// </summary>
    private void Awake () {
        _damageTextCanvas.gameObject.SetActive(false);
        _hpGaugeCnavas.gameObject.SetActive(false);
        if (_attributeCircle) { _attributeCircle.gameObject.SetActive(false); }
    }
    #endregion

    #region Public
    //車モデルのセット
    public void SetGear ( int gearId
                        , string userName
                        , UInt64 userId
                        , GvGGearTeam.TeamType teamType
                        , int currentHp, int maxHp
                        , bool isSelfGear, int[] variationParts
                        , Action onDone = null ) {
        // Resets the owner state. _lastAttackUserId goes back to 0, so no attacker carries over
        // from the previous model.
        _isUsing = true;
        _gearId = gearId;
        _userId = userId;
        _lastAttackUserId = 0;
        _hp = currentHp;

        _userName = userName;
        _teamType = teamType;
        _isSelfGear = isSelfGear;
        _variationParts = variationParts;
        if (_hpGaugeCnavas != null) {
            _hpGaugeCnavas.Initialize ( _userName, currentHp, maxHp
                                      , isSelfGear, teamType );
        }
        // Icons left from the previous occupant are cleared before the new model loads.
        if (_buffDebuffIconArea != null) { _buffDebuffIconArea.DestroyAllBuffDebuffIcon(); }
        // Runs only after the async load succeeds. The model is snapped to the retreat offset, and
        // its root, which SetModelParent hid, is shown again. If the gear id is missing from
        // master data, this callback and onDone never run.
        LoadGearModel ( (obj) => {
            GearEscape ( true );
            _gearModelRoot.gameObject.SetActive ( true );
            MarkerInitialize();
            if (onDone != null) {
                onDone();
            }
        } );
    }

    /// <summary>
    /// Loads the base prefab synchronously, so onDone is called before the method returns.
    /// </summary>
    public void SetBase ( GvGGearTeam.TeamType teamType, Action onDone ) {
        _isUsing = true;
        _teamType = teamType;
        LoadBaseModel();
        GearEscape ( true );
        _gearModelRoot.gameObject.SetActive ( true );
        MarkerInitialize();
        // These fixed offsets replace the positions that UIInitialize derived from the mesh size.
        // The damage canvas is also scaled to 5.
        _hpGaugeCnavas.transform.localPosition = new Vector3(0, 15.36f, -2f);
        _damageTextCanvas.transform.localPosition = new Vector3(0, 15.36f, -2f);
        _damageTextCanvas.transform.localScale = new Vector3(5f, 5f, 5f);
        // UIInitialize has just set this to the base mesh size, so the damage text works with half
        // of that size.
        _damageTextCanvas._gearSize /= 2f;
        if (onDone != null) {
            onDone();
        }
    }

    /// <summary>
    /// 出撃演出
    /// </summary>
    public void StartSortieAnimation ( Action onDone = null ) {
        _isUsing = true;
        if (gearBreak != null) {
            gearBreak.SetActive(false);
        }
        // The model moves in from the retreat offset. Only on completion is the gear marked alive
        // and its UI shown. If no model is loaded, GearSortie returns early and neither this
        // callback nor onDone runs.
        GearSortie ( () => {
            _isAlive = true;
            UIActiveAll ();
            if (_attributeCircle) { _attributeCircle.gameObject.SetActive(true); }//属性円の表示
            if (onDone != null) { onDone(); }
        } );
    }

    /// <summary>
    /// 撤退演出
    /// </summary>
    public void StartEscapeAnimation ( Action onDone = null ) {
        // The UI goes back under _worldUIArea and is hidden before the model moves away, so the
        // canvases are not left on the retreating model.
        _isAlive = false;
        if (_attributeCircle) { _attributeCircle.gameObject.SetActive(false); }//属性円の非表示
        UITransformFinalize();
        if (wheels != null) {
            foreach (var wheel in wheels) {
                wheel.SetAutoSpeed(true);
            }
        }
        // The model is deleted and _isUsing cleared only after the exit tween completes over
        // _escapeAnimDuration.
        GearEscape ( onDone: () => {
            DeleteGearModel ();//破壊攻撃じゃない限りは、撤退演出の後にモデルを削除
            _isUsing = false;
            if (onDone != null) { onDone(); }
        } );
    }

    //ダメージ演出
    public void NormalDamage ( Int32 damageAmount, Int32 resultHp, bool isDestroy, bool isCritical, bool isWeak ) {
        // The stored HP and the gauge take the server result directly rather than subtracting
        // damageAmount.
        _hp = resultHp;
        _hpGaugeCnavas.SetGauge ( resultHp );
        _damageTextCanvas.ShowNormalDamageText ( damageAmount, isCritical, isWeak );
        // A destroying hit skips the shake, because DestroyGear runs the explosion instead.
        if (isDestroy == false) {
            DamageMotion ();
        }
    }

    //HP回復演出
    public void HPRecovery ( Int32 healAmount, Int32 resultHp ) {
        // The text, gauge and effect are all updated together. Unlike NormalDamage, _hp is left
        // unchanged here.
        _damageTextCanvas.ShowHpRecoveryText ( healAmount, false );
        _hpGaugeCnavas.SetGauge ( resultHp );
        HpRecoveryEffect ();
    }

    public void Buff ( Int32 value, ParamType paramType, Int32 duration ) {
        _damageTextCanvas.ShowBuffText ( paramType, value, false );
        // The text always shows the original paramType. Only the icons are remapped: avoidance
        // shows the mobility icon.
        switch (paramType) {
            case ParamType.avoidance:
                _buffDebuffIconArea.AddIcon(ParamType.mobility, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
                break;
            // オールステートの場合は全種類分のアイコンを出す
            case ParamType.allstate:
            // All six icons get the same duration.
            _buffDebuffIconArea.AddIcon(ParamType.attack, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
            _buffDebuffIconArea.AddIcon(ParamType.conversion, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
            _buffDebuffIconArea.AddIcon(ParamType.defense, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
            _buffDebuffIconArea.AddIcon(ParamType.hp, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
            _buffDebuffIconArea.AddIcon(ParamType.luck, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
            _buffDebuffIconArea.AddIcon(ParamType.mobility, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
                break;
            default :
            _buffDebuffIconArea.AddIcon(paramType, BuffOrDebuffIcon.BuffOrDebuffType.Buff, duration);
                break;
        }
    }

    public void Debuff ( Int32 value, ParamType paramType, Int32 duration ) {
        _damageTextCanvas.ShowDebuffText ( paramType, value, false );
        // Debuffs have no remapping and add exactly one icon of the given type.
        _buffDebuffIconArea.AddIcon(paramType, BuffOrDebuffIcon.BuffOrDebuffType.Debuff, duration);
    }

    public void Miss () {
        _damageTextCanvas.ShowMissText ();
    }

    //持続ダメージ
    public void SustainDamage ( Int32 skillEffectId ) {
        // The shake plays from the text's callback, so it lines up with the sustain text rather
        // than with the call.
        _damageTextCanvas.ShowSustainText ( skillEffectId, () => {
            DamageMotion ();
        } );
    }

    /// <summary>
    /// 破壊攻撃を受けた時の演出
    /// </summary>
    /// <param name="onExplosionDone">onExplosionDone.</param>
    public void DestroyGear ( Action onExplosionDone = null ) {
        // The explosion effect is parented to the model, so it is destroyed with the model when
        // the model is deleted one second later.
        _isAlive = false;
        if (_isSelfGear) { gearBreak.SetActive(true); }
        if (_attributeCircle) { _attributeCircle.gameObject.SetActive(false); }//属性円の非表示
        ExplosionEffect ();

        // Cleared at once, not after the delay, so the slot reads as free while the explosion is
        // still playing.
        _isUsing = false;
        CoroutineMngr.WaitForSeconds ( 1.0f, () => {
            DeleteGearModel ();
            if (onExplosionDone != null) { onExplosionDone (); }
        } );
    }

    public void SetUITargetCamera ( Transform target ) {
        _damageTextCanvas._lookAtTarget = target;
        _hpGaugeCnavas._lookAtTarget = target;
    }
    #endregion

    #region Private
    private void LoadGearModel ( Action<GameObject> onDone ) {
        DeleteGearModel();
        // The master row is looked up by _gearId, which SetGear has already assigned.
        DB.Master.m_gear gearMasterData = MasterBase<DB.Master.m_gear>.Find(x => x.id == _gearId);
        if (gearMasterData != null) {
            _attribute = ( Def.Enum.Attribute ) gearMasterData.attribute;
            _attributeCircle.Set ( _attribute );//属性によって色を変える
            // The callback reads _gearModelObj, which is the object this call returns.
            // SetModelParent below parents it and hides the root right away, before the callback
            // finishes setup.
            _gearModelObj = SingletonBehaviour<ResourceMan>.i.GetGearModelGVG ( gearMasterData.assetbundle_id
                                                                         , gearMasterData.attribute
                                                                         , _variationParts
                                                                         , ( obj ) => {
                // Bounds are world-space, so the size depends on the model's transform at the time
                // the callback runs.
                MeshRenderer meshRenderer = _gearModelObj.GetComponentInChildren<MeshRenderer>();
                _gearSize = meshRenderer.bounds.size;
                wheels = _gearModelObj.GetComponentsInChildren<WheelRotate>();
                foreach(var wheel in wheels) {
                    // The wheel components are removed from the model, while the array keeps its
                    // references.
                    Destroy(wheel);
                }
                // Every material of every renderer, inactive ones included, is switched to the
                // named unlit shader. The array is then assigned back through materials.
                var renderers = obj.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renderers.Length; ++i)
                {
                    Material[] mats = renderers[i].sharedMaterials;
                    for (int j = 0; j < mats.Length; ++j)
                        mats[j].shader = Shader.Find ("Mobile/Unlit (Supports Lightmap)");
                    
                    renderers[i].materials = mats;
                }
                // The box rests on the pivot: centre at half height. For example, a height of 2
                // gives a size y of 2 and a centre of (0,1,0).
                _collider = _gearModelObj.AddComponent<BoxCollider>();
                _collider.size = _gearSize;
                _collider.center = new Vector3(0, _gearSize.y/2, 0);
                UIInitialize ();
                if (onDone != null) { onDone ( obj ); }
            },
                                                                               null );
            SetModelParent();
        }

    }

    private void LoadBaseModel() {
        // No existing model is deleted here, unlike LoadGearModel.
        _gearModelObj = Instantiate<GameObject>(GvGFieldManager.Instance._base3DModelPrefab);
        MeshRenderer meshRenderer = _gearModelObj.GetComponentInChildren<MeshRenderer>();
        _gearSize = meshRenderer.bounds.size;

        _collider = _gearModelObj.AddComponent<BoxCollider>();
        _collider.size = _gearSize;
        _collider.center = new Vector3(0, _gearSize.y/2, 0);

        UIInitialize ();
        SetModelParent();
    }

    /// <summary>
    /// 3Dモデルを読み込んだ際にモデルの親を設定する処理
    /// </summary>
    private void SetModelParent()
    {
        // Resetting the local transform puts the model at the root's origin. GearEscape(true) then
        // moves it to the retreat offset.
        _gearModelObj.transform.SetParent ( _gearModelRoot );
        _gearModelObj.transform.ResetLocalTransform();
        // Hidden until the caller finishes setup, which keeps a half-placed model from showing.
        _gearModelRoot.gameObject.SetActive ( false );
    }

    //爆発演出
    private void Explosion ( Action onStart, Action<float> onDone ) {
        // The target mark is dropped first, and the exploder's start and finish, with its
        // duration, are passed straight through.
        DeleteTargetMarker();
        _exploder.Explosion ( () => {
            if (onStart != null) { onStart (); } }
                            , ( explosionTime ) => {
                                if (onDone != null) { onDone ( explosionTime ); }
                            }
                            );
    }

    //爆発Effect
    private void ExplosionEffect () {
        // With no model, no effect is spawned.
        if (_gearModelObj) {
            GameObject obj = SingletonBehaviour<ResourceMan>.i.GetEffect ( ETCEffectType.GvGGearExplosion, true );
            obj.transform.SetParent ( _gearModelObj.transform );
            obj.transform.ResetLocalTransform();
        }
    }

    private void HpRecoveryEffect () {
        if (_gearModelObj) {
            // The effect is created once and replayed after that. Once the model is destroyed, the
            // cached child is destroyed too and compares equal to null, so the next heal creates a
            // new one.
            if (_hpRecoveryEffectObj == null) {
                _hpRecoveryEffectObj = SingletonBehaviour<ResourceMan>.i.GetEffect ( ETCEffectType.Repair, true );
                _hpRecoveryEffectObj.transform.SetParent ( _gearModelObj.transform );
                _hpRecoveryEffectObj.transform.ResetLocalTransform();
            } else {
                ParticleSystem[] particleSystems = _hpRecoveryEffectObj.GetComponentsInChildren<ParticleSystem>();
                foreach (var ps in particleSystems) {
                    ps.Play ();
                }
            }
        }
    }

    /// <summary>
    /// 通常のダメージ演出( 車のモデルを上下にゆらす )
    /// </summary>
    private void DamageMotion () {
        // 実行中のアニメーションを強制終了し連打対策
        if (_normalDamageSeq != null) {
            // Complete jumps the running shake to its end state before the new one starts, so
            // rapid hits do not pile up rotations.
            _normalDamageSeq.Complete();
        }
        if (_gearModelObj) {
            // Shakes rotation for 0.3 s with strength 20, vibrato 40 and randomness 90.
            _normalDamageSeq = DOTween.Sequence ()
                             .Append ( _gearModelObj.transform.DOShakeRotation ( 0.3f, 20, 40, 90 ) );
        }
    }

    //3Dモデルの削除
    private void DeleteGearModel () {
        if (_gearModelObj) {
            // The canvases and the marker are children of the model or its root. Moving the
            // canvases to _worldUIArea and the marker to _markerRoot first keeps them from being
            // destroyed with the model.
            UITransformFinalize();
            MarkerFinalize();
            // Destroyed at once, so a following load in the same frame finds no old model.
            DestroyImmediate ( _gearModelObj );
        }
    }

    #region TargetMarker
    public void SetTargetMarker () {
        _isTarget = true;
        _hpGaugeCnavas.ShowTargetMark();
    }

    public void DeleteTargetMarker () {
        if (_isTarget) {
            _isTarget = false;
            _hpGaugeCnavas.HideTargetmark ();
        }
    }
    #endregion

    #region UI
    //ダメージ、HPゲージのUIを車モデルの子オブジェクトにする
    private void UIInitialize () {
        // Runs only when a model exists. The gauge is placed at the model's top under
        // _gearModelRoot.
        if (_gearModelObj) {
            //HP
            _hpGaugeCnavas.transform.SetParent ( _gearModelRoot );
            _hpGaugeCnavas.transform.localPosition = _hpGaugePos;

            //Damage
            _damageTextCanvas.transform.SetParent ( _gearModelRoot );
            // The point is taken in the gauge's local space, so the gauge's scale and rotation
            // apply. It lies a quarter of the model height below the gauge and slightly toward the
            // camera side on z.
            Vector3 damageTextPos = _hpGaugeCnavas.transform.TransformPoint ( new Vector3(0, -_gearSize.y/4, -0.05F) );
            _damageTextCanvas.transform.position = damageTextPos ;
            _damageTextCanvas._gearSize = _gearSize;
        }

        // The icon area is taken from the object the instantiater created and is refetched on
        // every load.
        _buffDebuffIconArea = _buffDebuffIconAreaInstantiater._GoInst.GetComponent<BuffOrDebuffIconArea>();

        if ( _buffDebuffIconArea ) {
            _buffDebuffIconArea.GetComponent<RectTransform>().sizeDelta = new Vector2 ( 100, 10 );
            // The area is resized and initialised each time a model loads.
            _buffDebuffIconArea.Initialzie ( new Vector3 ( 0.005f, 0.005f, 0.005f ), -80.4f );
        }
    }

    private void UIActiveAll () {
        _damageTextCanvas.gameObject.SetActive(true);
        _hpGaugeCnavas.gameObject.SetActive(true);
    }

    private void UIInactiveAll() {
        _damageTextCanvas.gameObject.SetActive(false);
        _hpGaugeCnavas.gameObject.SetActive(false);
    }

    //RootのUIAreaの親にする
    private void UITransformFinalize () {
        _damageTextCanvas.transform.SetParent ( _worldUIArea );
        _hpGaugeCnavas.transform.SetParent ( _worldUIArea );
        UIInactiveAll();
    }
    #endregion

    #region Marker
    private void MarkerInitialize () {
        // Kill without completing leaves the marker wherever it currently is. The new tween then
        // glides it from there.
        if (_cameraTargetMarkerSeq != null) { _cameraTargetMarkerSeq.Kill ( false ); }
        // SetParent keeps the world position, so the tween moves the marker visibly from its old
        // spot to half the model height.
        _cameraTargetMarkerObj.SetParent ( _gearModelObj.transform );
        _cameraTargetMarkerSeq = DOTween.Sequence ()
                                        .Append ( _cameraTargetMarkerObj.DOLocalMove ( _cameraTargetMarkerPos, 0.5f ) );
    }

    private void MarkerFinalize () {
        if (_cameraTargetMarkerSeq != null) { _cameraTargetMarkerSeq.Kill ( false ); }
        // The marker returns to _markerRoot's origin over 0.5 s, which detaches it from a model
        // about to be destroyed.
        _cameraTargetMarkerObj.SetParent ( _markerRoot );
        _cameraTargetMarkerSeq = DOTween.Sequence ()
                                        .Append ( _cameraTargetMarkerObj.DOLocalMove ( new Vector3 ( 0, 0, 0 ), 0.5f ) );
    }
    #endregion

    #region 位置/移動演出
    //配置/移動演出
    private void GearSortie ( Action onDone ) {
        // With no model, it returns before onDone can be scheduled.
        if (!_gearModelObj) { return; }
        KillGearSeq();
        // Snapped to the retreat offset first, so the entrance always starts from the same spot
        // whatever the earlier tween did.
        _gearModelObj.transform.localPosition = _gearExcapePos;
        _gearSeq = DOTween.Sequence()
                        .Append ( _gearModelObj.transform.DOLocalMove ( _gearFirstPos, _sortieAnimDuration ) )
                        .OnComplete ( () => {
			    if (onDone != null) { onDone (); }
		    } );
    }

    //退場演出
    private void GearEscape ( bool isImmediate = false, Action onDone = null ) {
        // The target mark is cleared even when there is no model.
        DeleteTargetMarker();
        if (!_gearModelObj) { return; }
        KillGearSeq();
        // The animated path snaps to the start position and tweens out. The immediate path only
        // places the model and never calls onDone.
        if (isImmediate == false) {
            _gearModelObj.transform.localPosition = _gearFirstPos;
            _gearSeq = DOTween.Sequence()
                .Append ( _gearModelObj.transform.DOLocalMove ( _gearExcapePos, _escapeAnimDuration ) )
                .OnComplete ( () => {
				    if (onDone != null) { onDone (); }
			    } );
        } else {
            _gearModelObj.transform.localPosition = _gearExcapePos;
        }
    }

    private void KillGearSeq () {
        // Kill(false) skips any OnComplete, so a replaced tween's callback never fires.
        if (_gearSeq != null) { _gearSeq.Kill ( false ); }
    }
    #endregion
    #endregion

    #region Debug
    //Inspector上に表示されているButtonを押した際に呼ばれる

    public void GearGenerateButton () {
        // Master data is downloaded first, because SetGear's lookup needs it. The gear gets 1000
        // of 1000 HP, no team and user id 0.
        DebugMode( () => SetGear ( _gearId, _userName, 0, GvGGearTeam.TeamType.None, 1000, 1000, false, null, () => Debug.Log("ギアのセット終了")));
    }

    public void DeleteGearButton () {
        DeleteGearModel();
    }

    public void GearSortieButton () {
        StartSortieAnimation ( () => Debug.Log ( "出撃演出終了" ) );
    }

    public void GearEscapeButton () {
        StartEscapeAnimation ( () => Debug.Log ( "撤退演出終了" ) );
    }

    public void DamageButton () {
        // The inspector value is the damage shown, while the gauge is set to a fixed 100.
        NormalDamage ( _damageValue, 100, false, false, false ); // ダメージ値
    }

    public void HPRecoveryButton () {
        HPRecovery ( _hpRecoveryValue, 100 ); // 回復HP値
    }

    public void BuffButton () {
        Buff ( _buffValue, _buffParamType, 100 ); // バフ値
    }

    public void DebuffButton () {
        Debuff ( _debuffValue, _debuffParamType, 100 ); // デバフ値
    }

    public void BuffAndHpRecoveryButton () {
        HPRecovery ( _hpRecoveryValue, 100 );
        Buff ( _buffValue, _buffParamType, 100 );
    }

    public void MissButton () {
        Miss ();
    }

    public void DestroyGearButton () {
        DestroyGear ();
    }

    public void GenerateRandomGearButton () {
        GenerateRandomGear ( GvGGearTeam.TeamType.None );
    }

    public void GenerateRandomGear( GvGGearTeam.TeamType teamType, Action onDone = null ) {
        List<m_gear> gearAll = MasterBase<m_gear>.GetAll(false);
        // Random.Range with int bounds excludes the maximum, so the index falls in 0 to Count - 1.
        int index = UnityEngine.Random.Range(0, gearAll.Count);
        SetGear ( gearAll[ index ].id, "UserName", 0, teamType, 1000, 1000, false, null, () => {
            if (onDone != null) { onDone (); }
        } );
    }

    public void SetTargetMarkerTestButton () {
        SetTargetMarker();
    }

    public void BuffDebuffIconTestButton () {
        _buffDebuffIconArea.AddIcon ( _debufBuffDebuffParmType, _debufBuffOrDebuffType, _debufBuffOrDebuffIconLifeTime );
    }

    public void DebugMode(Action callback) {
        // The callback runs after the download's completion handler.
        SingletonBehaviour<MasterMan>.i.DownLoadMasterSqlite(()=>{
            if (callback!=null) { callback(); }
        });
    }
    #endregion
}
