/*
 * Pools and plays particle effects for a gear battle scene, either moving an instance between gear
 * models or pinning it at a gear for a timed span. LoadEffectAssetBundleEx must run first: it
 * fills the prefab table from master skill data and a fixed set of ids, and GetEffect only hands
 * out effects whose prefab is in that table. GetEffect reuses an idle EffectContainer of the same
 * id or instantiates a new one under this object. The Show methods then call one of the
 * container's Move or Set methods, which end the effect on a timer or when a tween completes, mark
 * it idle and run the caller's callback. The inspector test methods at the end drive the same
 * paths with serialized values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DB;
using DB.Master;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// グリードボウルエフェクト位置調整用のジェネレーター
/// </summary>
public class GvGEffectGenerator : MonoBehaviour
{
    /// <summary>
    /// Pool of spawned containers keyed by effect id. A list grows by one whenever GetEffect finds
    /// every member active, and this class never removes entries, so instances are reused rather
    /// than destroyed.
    /// </summary>
    private Dictionary<int, List<EffectContainer>> _generatedEffectDic = new Dictionary<int, List<EffectContainer>>();
    /// <summary>
    /// Prefab per effect id, written by LoadEffectPrefab; loading the same id again replaces the
    /// entry. GetEffect returns null for any id missing here.
    /// </summary>
    private Dictionary<int, GameObject>            _effectPrefabDic    = new Dictionary<int, GameObject>();

    [SerializeField] private Ease _effectEase = Ease.Linear;


    /// <summary>
    /// Component added at runtime to each spawned effect. It tracks whether the instance is in use
    /// and places or moves it. After a fixed wait or a tween completion it calls EffectEnd, which
    /// frees the instance for reuse and runs the stored callback.
    /// </summary>
    public class EffectContainer : MonoBehaviour
    {
        /// <summary>
        /// True from EffectStart until EffectEnd; GetEffect only picks containers where this is
        /// false.
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Set by GetEffect to the prefab key the instance was made from. ShowSkillEffectBySkillId
        /// compares it with a camera id to decide whether to end the target's current effect.
        /// </summary>
        public int id;

        public bool IsActive
        {
            get { return _isActive; }
        }

        public void EffectStart()
        {
            _isActive = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The callback is cleared before it runs, so it fires at most once per use even if
        /// EffectEnd is called again. Early exits below call EffectEnd, so the caller's onDone
        /// still runs when the unit has no model.
        /// </summary>
        public void EffectEnd()
        {
            _isActive = false;
            gameObject.SetActive(false);
            if (_onDone != null)
            {
                var onDone = _onDone;
                _onDone = null;
                onDone();
            }
        }

        private Sequence _seq;
        private Action   _onDone;

        /// <summary>
        /// Ends at once, running onDone, when the gear has no model object. Otherwise it derives a
        /// point from the gear's bottom and hands off to the Vector3 overload, which starts the
        /// timer.
        /// </summary>
        public void SetPosition(GvGGearModelController gear, Def.Enum.SkillTrajectory skillTrajectory, float duration,
            Action onDone = null)
        {
            _onDone = onDone;
            if (!gear._gearModelObj)
            {
                EffectEnd();
                return;
            }
            var pos = Vector3.zero;
            // For _posNum 0 the point is pulled back along z by the gear's x size: a bottom of (2,
            // 0, 8) with size x 3 gives (2, 0, 5). Other positions use the bottom point as is.
            if (0 != gear._posNum)
            {
                pos = gear._gearBottomPos;
            }
            else
            {
                var vec3 = Vector3.one;
                vec3 = gear._gearBottomPos;
                pos  = new Vector3(vec3.x, vec3.y, vec3.z - gear._gearSize.x);
            }
            SetPosition(pos, duration, onDone);
        }

        public void SetPosition(Vector3 pos, float duration, Action onDone)
        {
            _onDone            = onDone;
            transform.position = pos;

            // The effect stays visible for duration seconds, then PositionCoroutine ends it and
            // frees it for the pool.
            StartCoroutine(PositionCoroutine(duration));
        }

        private IEnumerator PositionCoroutine(float duration)
        {
            yield return new WaitForSeconds(duration);
            EffectEnd();
        }

        /// <summary>
        /// Pins a barrier at the gear's bottom point for a fixed 10 seconds; a gear without a model
        /// ends it immediately so onDone still runs.
        /// </summary>
        public void SetBarrier(GvGGearModelController gear, Action onDone)
        {
            _onDone = onDone;
            if (!gear._gearModelObj)
            {
                EffectEnd();
                return;
            }
            transform.position = gear._gearBottomPos;
            StartCoroutine(BarrierCoroutine());
        }

        private IEnumerator BarrierCoroutine()
        {
            yield return new WaitForSeconds(10f);
            EffectEnd();
        }

        public void SetHitEffect(GvGGearModelController gear, Action onDone)
        {
            _onDone = onDone;
            if (!gear._gearModelObj)
            {
                EffectEnd();
                return;
            }

            // Same z pull-back as the gear overloads of SetPosition and Move, but measured from
            // the collider position and only for the enemy gear at _posNum 0. A collider at (4, 1,
            // 12) with size x 3 gives (4, 1, 9).
            if (gear._teamType == GvGGearTeam.TeamType.Enemy && gear._posNum == 0)
            {
                var pos     = gear._collider.transform.position;
                var vec3    = new Vector3(pos.x, pos.y, pos.z - gear._gearSize.x);
                transform.position = vec3;
            }
            else
            {
                transform.position = gear._gearBottomPos;
            }
            StartCoroutine(HitEffectCoroutine());
        }

        private IEnumerator HitEffectCoroutine()
        {
            // Hit effects last a fixed 2 seconds, regardless of the skill's timing.
            yield return new WaitForSeconds(2f);
            EffectEnd();
        }

        /// <summary>
        /// Places the effect at the gear's transform position rather than its bottom point and ends
        /// it after 5.5 seconds.
        /// </summary>
        public void SetSmokeEffect(GvGGearModelController gear, Action onDone)
        {
            _onDone            = onDone;
            transform.position = gear.transform.position;
            StartCoroutine(SmokeEffectCoroutine());
        }

        private IEnumerator SmokeEffectCoroutine()
        {
            yield return new WaitForSeconds(5.5f);
            EffectEnd();
        }

        /// <summary>
        /// Resolves world start and end points from the gears' colliders and defers to the Vector3
        /// overload. The end point uses the same z pull-back for the enemy gear at _posNum 0, so a
        /// projectile lands where SetHitEffect places its hit.
        /// </summary>
        public void Move(GvGGearModelController startPos, GvGGearModelController endPos,
            Def.Enum.SkillTrajectory skillTrajectory, float duration = 2f, Action onDone = null)
        {
            var endVec3 = Vector3.zero;
            if (endPos._teamType == GvGGearTeam.TeamType.Enemy && endPos._posNum == 0)
            {
                var pos     = Vector3.one;
                pos     = endPos._collider.transform.position;
                endVec3 = new Vector3(pos.x, pos.y, pos.z - endPos._gearSize.x);
            }
            else
            {
                endVec3 = endPos._collider.transform.position;
            }
            Move(
                startPos._collider.transform.position,
                endVec3,
                skillTrajectory,
                duration,
                onDone
            );
        }

        public void Move(Transform startPos, Transform endPos, Def.Enum.SkillTrajectory skillTrajectory,
            float duration = 2f, Action onDone = null)
        {
            Move(startPos.position, endPos.position, skillTrajectory, duration, onDone);
        }

        /// <summary>
        /// Faces the effect toward the end point, then tweens it there over duration seconds; on
        /// completion EffectEnd frees it and runs onDone. Parabola takes a curved path, and every
        /// other trajectory value moves in a straight line.
        /// </summary>
        public void Move(Vector3 startPos, Vector3 endPos, Def.Enum.SkillTrajectory skillTrajectory, float duration = 2f,
            Action onDone = null)
        {
            _onDone = onDone;

            transform.position = startPos;
            transform.LookAt(endPos);

            var ease = Ease.Linear;
            if (skillTrajectory == Def.Enum.SkillTrajectory.Parabola)
            {
                var wayPoint = new Vector3[3];
                wayPoint[0] = startPos;
                // The middle waypoint is the midpoint raised 7 units, so start (0, 0, 0) and end
                // (10, 0, 10) give a Catmull-Rom curve through (5, 7, 5).
                wayPoint[1] = Vector3.Lerp(startPos, endPos, 0.5f);
                wayPoint[1].y += 7;
                wayPoint[2] = endPos;
                transform
                        .DOPath(wayPoint, duration, PathType.CatmullRom, PathMode.Full3D).SetEase(ease)
                        .OnComplete(() =>
                        {
                            EffectEnd();
                        });
                return;
            }

            _seq = DOTween.Sequence()
                          .Append(
                              transform
                                     .DOMove(endPos, duration)
                                     .SetEase(ease)
                                     .OnComplete(() => { EffectEnd(); })
                          );
        }
    }

    /// <summary>
    /// Prefab id, cast to int, that the two ETC test methods spawn.
    /// </summary>
    [SerializeField] private Def.Enum.ETCEffectType _etcEffectType;

    /// <summary>
    /// Each Button attribute carries the name of one of the test methods at the end of this class;
    /// the int field itself is not read in this class.
    /// </summary>
    [Header("デバック用ボタン")] [Space] [Button("GenerateETCEffectButton")]
    public int generateEtcEffectButton;

    [SerializeField] private           Vector3 _moveStartPos = Vector3.zero;
    [SerializeField] private           Vector3 _moveEndPos   = new Vector3(10, 0, 10);
    [SerializeField] private           bool    _isParabola   = false;

    [Space] [Button("GenerateETCEffectOnGearButton")]
    public int generateEtcEffectOnGearButton;

    /// <summary>
    /// Index into the enemy team's gear list, limited to 0 to 19 in the inspector.
    /// </summary>
    [SerializeField, Range(0, 19)] private int _targetGearNum = 0;

    [SerializeField] private Def.Enum.SkillTrajectory _onGearEffectTestTrajectory =
        Def.Enum.SkillTrajectory.Middle;

    [Space] [Button("CommandSkillTestButton")]
    public int commandSkillTestButton;

    /// <summary>
    /// Indexes into the self and enemy gear lists, used by both skill test methods.
    /// </summary>
    [SerializeField, Range(0, 19)] private int _commandSkillTestInvoker = 0;
    [SerializeField, Range(0, 19)] private int _commandSkillTestTarget  = 0;
    [SerializeField]               private int _commandSkillTestCharaId = 1;

    [Space]
    [SerializeField] private Def.Enum.SkillTrajectory _skillPosCheckTrajectory =
        Def.Enum.SkillTrajectory.Middle;

    [Button("SkillPosTestButton")] public int skillPosTestButton;

    
    /// <summary>
    /// Resolves the character's skill row and defers to ShowSkillEffectBySkillId with its skill_id.
    /// When no row matches, it only logs and onDone never runs.
    /// </summary>
    public void ShowSkillEffectByCharaId(GvGGearModelController invoker, GvGGearModelController target,
        int   skillEffectId, Def.Enum.Attribute attribute
        , int charaId,  Action onDone = null)
    {
        var m_skill = MasterBase<m_character_skill>.Find(x =>
        {
            return x.character_id == charaId;
        });
        if (m_skill != null)
        {
            ShowSkillEffectBySkillId(invoker, target, skillEffectId, attribute, m_skill.skill_id, onDone);
        }
        else
        {
            Debug.LogError("m_character_skillが存在しない。charaId:" + charaId);
        }
    }
    
    /// <summary>
    /// Collects the effect rows of skillId from the table family chosen by its first character. For
    /// each row whose id equals skillEffectId, it plays the prefab keyed by that row's camera_id.
    /// animation_id, compared with SkillTrajectory values, picks between a flight from invoker to
    /// target and an effect pinned on the target.
    /// </summary>
    public void ShowSkillEffectBySkillId(GvGGearModelController invoker, GvGGearModelController target,
        int skillEffectId, Def.Enum.Attribute attribute, int skillId,   Action onDone = null)
    {
        int type            = -1;
        int effectId        = -1;
        int cameraId        = -1;

        //効果があっているかチェック
        object m_skill = null;
        // Defaults to 4 seconds and is replaced by the skill's delay_in_simulator, which is in
        // milliseconds: 1500 becomes 1.5 seconds.
        var    duration       = 4f;

        List<object> filteredSkills = new List<object>();
        // The case comes from the value ToInt gives for the first character of skillId's decimal
        // text. 1 reads the command tables, 2 the special tables and 9 the type tables; any other
        // value leaves filteredSkills empty.
        switch (skillId.ToString().ToCharArray()[0].ToInt())
        {
        case 1:
            var command_skill_list_point = MasterBase<m_command_skill_effect>.GetAll().Where(x => {
                return x.skill_id == skillId;
            });
            m_skill = MasterBase<m_command_skill>.Find(x =>
            {
                return x.id == skillId;
            });
            if (m_skill != null)
            {
                duration = ((m_command_skill) m_skill).delay_in_simulator / 1000f;
            }
            foreach (var command_skill_effect in command_skill_list_point)
            {
                filteredSkills.Add(command_skill_effect);
            }
            break;
        case 2:
            var special_skill_list_point = MasterBase<m_special_skill_effect>.GetAll().Where(x => {
                return x.skill_id == skillId;
            });
            m_skill = MasterBase<m_special_skill>.Find(x =>
            {
                return x.id == skillId;
            });
            if (m_skill != null)
            {
                duration = ((m_special_skill) m_skill).delay_in_simulator / 1000f;
            }
            
            foreach (var special_skill_effect in special_skill_list_point)
            {
                filteredSkills.Add(special_skill_effect);
            }

            break;
        case 9:
            var type_skill_list_point = MasterBase<m_type_skill_effect>.GetAll().Where(x => {
                return x.skill_id == skillId;
            });
            m_skill = MasterBase<m_type_skill>.Find(x =>
            {
                return x.id == skillId;
            });
            if (m_skill != null)
            {
                // Among type skills only 900001 takes its delay from the master row; every other
                // type skill keeps the 4-second default.
                if (skillId == 900001)
                {
                    duration = ((m_type_skill) m_skill).delay_in_simulator / 1000f;
                }
            }
            foreach (var type_skill_effect in type_skill_list_point)
            {
                filteredSkills.Add(type_skill_effect);
            }
            break;
        default:
            break;
        }

        // This only logs. The loop below then has nothing to play, isImmobilitySkillEffectPlaying
        // stays false and no arrow follows.
        if (filteredSkills.Count() == 0)
        {
            Debug.LogError("mCOmmandSkillEffectが見つかりません。　スキル:"+skillId);
        }
        bool isImmobilitySkillEffectPlaying = false;
        foreach (var skillEffect in filteredSkills)
        {
            switch (skillId.ToString().ToCharArray()[0].ToInt())
            {
            case 1:
                effectId = ((m_command_skill_effect) skillEffect).id;
                type     = ((m_command_skill_effect) skillEffect).animation_id;
                cameraId = ((m_command_skill_effect) skillEffect).camera_id;
                break;
            case 2:
                effectId = ((m_special_skill_effect) skillEffect).id;
                type     = ((m_special_skill_effect) skillEffect).animation_id;
                cameraId = ((m_special_skill_effect) skillEffect).camera_id;
                break;
            case 9:
                effectId = ((m_type_skill_effect) skillEffect).id;
                type     = ((m_type_skill_effect) skillEffect).animation_id;
                cameraId = ((m_type_skill_effect) skillEffect).camera_id;
                break;
            default:
                break;
            }

            // Rows other than the requested effect id are skipped, so a skill with several effect
            // rows plays only the matching ones.
            if (effectId != skillEffectId)
            {
                continue;
            }
            
            //移動
            if (type == (int) Def.Enum.SkillTrajectory.Horizontal || type == (int) Def.Enum.SkillTrajectory.Parabola)
            {
                //animation_id : 0:水平　1:放物線　2:足元に
                if(duration == 0){
                    Debug.LogError("飛翔系なのにdurationが0  skillId:"+skillId);
                }
                // camera_id is the prefab key, matching the ids LoadEffectAssetBundleEx caches
                // from camera_id.
                var effect = GetEffect(cameraId);
     
                if (effect)
                {
                    
                    effect.Move(invoker, target, (Def.Enum.SkillTrajectory) type,
                        duration, onDone);
                }
            }
            //演出のみ
            else if (type == (int) Def.Enum.SkillTrajectory.Foot || type == (int) Def.Enum.SkillTrajectory.Middle ||
                     type == (int) Def.Enum.SkillTrajectory.Head)
            {
                // A self-team gear at _posNum 0 gets no in-place effect. The return also skips the
                // remaining rows and the arrow.
                if (target._teamType == GvGGearTeam.TeamType.Self && target._posNum == 0)
                {
                    return;
                }
                // If the target already shows an active effect made from the same prefab id, that
                // effect is ended first, running its callback, so the new one replaces it instead
                // of stacking. An effect of another id keeps playing.
                if (target._immobilitySkillEffect != null)
                {
                    if (target._immobilitySkillEffect.gameObject.activeInHierarchy)
                    {
                        if (target._immobilitySkillEffect.id == cameraId)
                        {
                            target._immobilitySkillEffect.EffectEnd();
                        }
                            
                    }
                }
                var effect = GetEffect(cameraId);
                if (effect)
                {
                    // The target keeps only its latest in-place effect, so the next call can find
                    // that effect and end it.
                    target._immobilitySkillEffect = effect;
                    effect.SetPosition(target, (Def.Enum.SkillTrajectory) type, duration, onDone);
                }
                // This is set even when GetEffect returned null, so the arrow below depends on the
                // row type rather than on a prefab being available.
                isImmobilitySkillEffectPlaying = true;
            }
        }
        //飛来演出が自分に対する物ならエフェクトは要らない
        if (invoker._teamType != target._teamType && isImmobilitySkillEffectPlaying)
        {
            ShowArrowEffect(invoker, target, attribute);
        }
    }

    /// <summary>
    /// Ends the target's current barrier if it is visible, then starts a new 10-second barrier from
    /// the fixed barrier prefab id.
    /// </summary>
    public void ShowBarrierEffect(GvGGearModelController target, Action onDone = null)
    {
        if (target._barrierEffect != null)
        {
            if (target._barrierEffect.gameObject.activeInHierarchy)
            {
                target._barrierEffect.EffectEnd();
            }
                
        }
        var effect = GetEffect(20028);
        if (effect)
        {
            effect.SetBarrier(target, onDone);
        }
    }

    public void ShowHitEffect(GvGGearModelController target, Def.Enum.Attribute attributeType, Action onDone = null)
    {
        EffectContainer effect = null;
        // Fire, Light and Dark share one prefab. Any attribute not listed gets no effect, and
        // onDone is not called.
        switch (attributeType)
        {
        case Def.Enum.Attribute.Fire:
            effect = GetEffect(20025);
            break;
        case Def.Enum.Attribute.Water:
            effect = GetEffect(20026);
            break;
        case Def.Enum.Attribute.Wind:
            effect = GetEffect(20027);
            break;
        case Def.Enum.Attribute.Light:
            effect = GetEffect(20025);
            break;
        case Def.Enum.Attribute.Dark:
            effect = GetEffect(20025);
            break;
        default:
            break;
        }

        if (effect)
        {
            effect.SetHitEffect(target, onDone);
        }
    }

    public void ShowSmokeEffect(GvGGearModelController target, Action onDone = null)
    {
        var effect = GetEffect(20094);
        if (effect)
        {
            effect.SetSmokeEffect(target, onDone);
        }
    }

    /// <summary>
    /// Sends an arrow from invoker to target in 0.5 seconds along a straight line, rotated and
    /// tinted by attribute, with no callback.
    /// </summary>
    public void ShowArrowEffect(GvGGearModelController invoker, GvGGearModelController target, Def.Enum.Attribute attribute)
    {
        var effect = GetEffect(20076);
        if (!effect)
        {
            return;
        }
       
        var particleSystem = effect.GetComponentInChildren<ParticleSystem>();
        if (particleSystem)
        {
            // Direction is measured in the ground plane, so dy holds the z difference. A target 10
            // units ahead on both x and z gives atan2(10, 10) ≈ 0.785, which is set negated as
            // startRotation in radians.
            float dx = target.transform.position.x - invoker.transform.position.x;
            float dy = target.transform.position.z -invoker.transform.position.z;

            float rad = Mathf.Atan2(dy, dx);

            var main = particleSystem.main;
            main.startRotation   = -rad;

            // Red is the fallback, so Light, Dark and unlisted attributes share Fire's colour.
            var arrowColor = Color.red;
            switch (attribute)
            {
            case Def.Enum.Attribute.Fire:
                arrowColor = Color.red;
                break;
            case Def.Enum.Attribute.Water:
                arrowColor = Color.blue;
                break;
            case Def.Enum.Attribute.Wind:
                arrowColor = Color.green;
                break;
            default:
                break;
            }
            main.startColor      = arrowColor;

        }

        if (effect)
        {
            effect.Move(invoker, target, Def.Enum.SkillTrajectory.Foot, 0.5f);
        }
    }

    

    /// <summary>
    /// Returns a started, pooled container for effectId, or null when its prefab was never loaded.
    /// It reuses the first idle instance of that id; otherwise it instantiates one and appends it
    /// to the id's list, and the first request for an id creates that list. The returned effect is
    /// already active and only goes back to the pool through EffectEnd.
    /// </summary>
    private EffectContainer GetEffect(int effectId)
    {
        if (!_effectPrefabDic.ContainsKey(effectId))
        {
            Debug.Log("そのエフェクトはキャッシュしてないから:" + effectId);
            return null;
        }
        EffectContainer effect = null;
        if (_generatedEffectDic.ContainsKey(effectId))
        {
            //エフェクトが空いてるか確認
            var validEffect = _generatedEffectDic[effectId].Where(x => !x.IsActive).FirstOrDefault();
            if (validEffect != null)
            {
                //空いてるエフェクトがあったのでそいつを再生
                validEffect.EffectStart();
                effect = validEffect;
            }
            else
            {
                //全部のエフェクトが稼働してたので新しく作る
                var newEffect = GenerateEffect(effectId);
                newEffect.id = effectId;
                _generatedEffectDic[effectId].Add(newEffect);
                newEffect.EffectStart();
                effect = newEffect;
            }
        }
        else
        {
            //初めて作るエフェクトなので履歴作る
            var _list = new List<EffectContainer>();
           
            var    newEffect = GenerateEffect(effectId);
            newEffect.id = effectId;
            newEffect.EffectStart();
            _list.Add(newEffect);
            _generatedEffectDic[effectId] = _list;
          
            effect = newEffect;
        }
        if (effect)
        {
            effect.transform.ResetLocalTransform();
        }

        return effect;
    }

    /// <summary>
    /// Clones the prefab under this object and attaches a fresh EffectContainer, which is what the
    /// pool stores.
    /// </summary>
    private EffectContainer GenerateEffect(int effectId)
    {
        var effectObj = Instantiate(_effectPrefabDic[effectId].gameObject);

        effectObj.transform.SetParent(transform);
        effectObj.transform.ResetLocalTransform();

        return effectObj.AddComponent<EffectContainer>();
    }

    /// <summary>
    /// Builds the list of prefab ids to cache. For each character it takes the camera_id values of
    /// the command and special effect rows of its first skill_type 1 skill, then adds every type
    /// skill effect row; rows with camera_id below 1 are skipped. Each id loads on its own frame,
    /// then the fixed ids used by barrier, hit, smoke and arrow effects, and only after that does
    /// onDone run.
    /// </summary>
    public IEnumerator LoadEffectAssetBundleEx(int[] charaId, Action onDone)
    {
        var skillParticleEffectIdList = new List<int>();
        for (var i = 0; i < charaId.Length; i++)
        {
            var mCharaSkill = MasterBase<m_character_skill>.GetAll().Where(x =>
            {
                return x.character_id == charaId[i] && x.skill_type == 1 /*すかさずスキルのみすべてを読み込む*/;
            }).FirstOrDefault();

            if (mCharaSkill != null)
            {
                // A failure while reading the effect tables is logged and that character is
                // skipped, so loading continues with the rest.
                try
                {
                    var command_skill_list = MasterBase<m_command_skill_effect>.GetAll().Where(x => {
                        return x.skill_id == mCharaSkill.skill_id;
                    });
                    foreach (var command_skill_effect in command_skill_list)
                    {
                        if (command_skill_effect.camera_id < 1)
                            continue;
                        skillParticleEffectIdList.Add(command_skill_effect.camera_id);
                        Debug.Log(command_skill_effect.camera_id);
                    }
                    var special_skill_list = MasterBase<m_special_skill_effect>.GetAll().Where(x => {
                        return x.skill_id == mCharaSkill.skill_id;
                    });
                    foreach (var special_skill_effect in special_skill_list)
                    {
                        if (special_skill_effect.camera_id < 1)
                            continue;
                        skillParticleEffectIdList.Add(special_skill_effect.camera_id);
                        Debug.Log(special_skill_effect.camera_id);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        var mTypeSkillEffect = MasterBase<m_type_skill_effect>.GetAll();
        foreach (var m_type_skill in mTypeSkillEffect)
        {
            if (m_type_skill.camera_id < 1)
                continue;
            skillParticleEffectIdList.Add(m_type_skill.camera_id);
            Debug.Log(m_type_skill.camera_id);
        }

        Debug.Log("エフェクトキャッシュ開始 キャラ数：" + charaId.Length + " エフェクト数:" + skillParticleEffectIdList.Count);
        // Duplicate ids in the list just load again and overwrite the same table entry; yielding
        // after each load spreads the work over frames.
        foreach (var effectId in skillParticleEffectIdList)
        {
            LoadEffectPrefab(effectId);

            yield return null;
        }

        LoadEffectPrefab(20028);
        yield return null;

        LoadEffectPrefab(20025);
        yield return null;

        LoadEffectPrefab(20026);
        yield return null;

        LoadEffectPrefab(20027);
        yield return null;

        LoadEffectPrefab(20094);
        yield return null;

        LoadEffectPrefab(20076);
        yield return null;

        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Fetches the prefab from the resource manager, reloads its shaders and stores it under
    /// effectId for GetEffect.
    /// </summary>
    public void LoadEffectPrefab(int effectId)
    {
        var effectObj = SingletonBehaviour<ResourceMan>.i.GetEffect(effectId, false);
        SingletonBehaviour<ResourceMan>.i.ReloadShader(effectObj);

        _effectPrefabDic[effectId] = effectObj;
    }

    /// <summary>
    /// Test method: spawns the _etcEffectType prefab and flies it from _moveStartPos to _moveEndPos
    /// over 4 seconds, straight or parabolic, logging on completion.
    /// </summary>
    public void GenerateETCEffectButton()
    {
        var trajectory = Def.Enum.SkillTrajectory.Horizontal;
        if (_isParabola)
        {
            trajectory = Def.Enum.SkillTrajectory.Parabola;
        }

        var effect = GetEffect((int) _etcEffectType);
        effect.Move(_moveStartPos, _moveEndPos,
            trajectory, 4f, delegate
            {
                Debug.Log("アニメーション終了");
            });
    }

    /// <summary>
    /// Test method: pins the _etcEffectType effect on the enemy gear at _targetGearNum for 4
    /// seconds.
    /// </summary>
    public void GenerateETCEffectOnGearButton()
    {
        var effect = GetEffect((int) _etcEffectType);

        if (GvGFieldManager.Instance._enemyTeam._gearModelControllerList[_targetGearNum] != null)
        {
            effect.SetPosition(GvGFieldManager.Instance._enemyTeam._gearModelControllerList[_targetGearNum],
                _onGearEffectTestTrajectory, 4f, null);
        }
    }

    /// <summary>
    /// Test method: plays effect row id 1 of the chosen character's skill from a self gear onto an
    /// enemy gear with the Fire attribute.
    /// </summary>
    public void CommandSkillTestButton()
    {
        var invoker = GvGFieldManager.Instance._selfTeam._gearModelControllerList[_commandSkillTestInvoker];
        var target  = GvGFieldManager.Instance._enemyTeam._gearModelControllerList[_commandSkillTestTarget];

        if (invoker != null && target != null)
        {
            ShowSkillEffectByCharaId(invoker, target, 1, Def.Enum.Attribute.Fire, _commandSkillTestCharaId);
        }
    }

    /// <summary>
    /// Test method: picks a random command skill effect row whose animation_id equals the chosen
    /// trajectory, then plays effect id 1 of that skill between the test gears.
    /// </summary>
    public void SkillPosTestButton()
   {
        var command_skill_list_point = MasterBase<m_command_skill_effect>.GetAll().Where(x => {
            return x.animation_id == (int) _skillPosCheckTrajectory;
        });

        var invoker = GvGFieldManager.Instance._selfTeam._gearModelControllerList[_commandSkillTestInvoker];
        var target  = GvGFieldManager.Instance._enemyTeam._gearModelControllerList[_commandSkillTestTarget];

        if (invoker != null && target != null)
        {
            // Ordering by fresh GUIDs shuffles the rows, so Take(1) yields a different random row
            // on each press.
            var m_command_skill = command_skill_list_point.OrderBy(i => Guid.NewGuid()).Take(1).FirstOrDefault();
            if (m_command_skill != null)
            {
                ShowSkillEffectBySkillId(invoker, target, 1, Def.Enum.Attribute.Fire, m_command_skill.skill_id);
            }

        }
    }
    

}
