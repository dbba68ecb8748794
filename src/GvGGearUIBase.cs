/*
 * Base for UI shown over a gear: it turns the element to match a look-at target's rotation and
 * scales it by that target's distance from a followed object, so the element stays readable at
 * range. Scaling runs either when an owner calls GvGGearUIBaseUpdate, with limits chosen by the
 * subclass-set _uiType, or in Unity's Update when _isMonoBehaviourUpdate is on, with one fixed
 * range for all types.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using String = System.String;

/// <summary>
/// ギア上UIの基底クラス
/// </summary>
public class GvGGearUIBase : MonoBehaviour
{
    /// <summary>
    /// UIタイプ
    /// </summary>
    public enum GvGGearUIType
    {
        None,
        HPGauge,
        DamageText,
    }
    /// <summary>
    /// 視線に合わせるかを判断するフラグ
    /// </summary>
    [SerializeField]
    private bool _isLookCamera = true;

    /// <summary>
    /// 追従ターゲット
    /// </summary>
    [SerializeField]
    public Transform _lookAtObject;

    /// <summary>
    /// 視線合わせる先
    /// </summary>
    [SerializeField]
    public Transform _lookAtTarget;

    /// <summary>
    /// Turns on the Update path; when false, only external GvGGearUIBaseUpdate calls rotate and
    /// scale the element.
    /// </summary>
    public bool _isMonoBehaviourUpdate;

    /// <summary>
    /// UIタイプ
    /// </summary>
    protected GvGGearUIType _uiType = GvGGearUIType.None;

    /// <summary>
    /// HPの最大時の大きさ
    /// </summary>
    private const float SIZE_MAX_HPGauge = 3f;
    private const float SIZE_MIN_HPGauge = 1f;
    private const float SIZE_MAX_DAMAGE_TEXT = 1.7f;
    private const float SIZE_MIN_DAMAGE_TEXT = 1.3f;

    /// <summary>
    /// Awake()
    /// </summary>
    protected virtual void Awake()
    {
        return;
    }

    /// <summary>
    /// Start()
    /// </summary>
    protected virtual void Start()
    {
        return;
    }

    /// <summary>
    /// 毎フレーム更新する
    /// </summary>
    public virtual void GvGGearUIBaseUpdate()
    {
        // Rotation is copied rather than aimed, so the element faces the same way as the target.
        // _lookAtObject must be set here, since only the target is checked.
        if (_isLookCamera && _lookAtTarget != null)
        {
            var myTransform = transform;
            myTransform.rotation = _lookAtTarget.rotation;

            //カメラとUIの距離を取得
            float distance = Vector3.Distance(_lookAtObject.position, _lookAtTarget.position);
            // Scale is distance / 10, clamped per type: at distance 25 an HP gauge gets 2.5 while
            // damage text is capped at 1.7. At distance 5 both rise to their minimums, 1 and 1.3.
            // Type None keeps the raw value.
            float scale = distance / 10f;

            //距離からUIの大きさを取得する
            if (_uiType == GvGGearUIType.HPGauge)
            {
                if (scale <= SIZE_MIN_HPGauge)
                {
                    scale = SIZE_MIN_HPGauge;
                }
                else if (scale> SIZE_MAX_HPGauge)
                {
                    scale = SIZE_MAX_HPGauge;
                }
            }
            //ダメージの場合は、大きさの変動を少なめにする
            else if (_uiType == GvGGearUIType.DamageText)
            {
                if (scale <= SIZE_MIN_DAMAGE_TEXT)
                {
                    scale = SIZE_MIN_DAMAGE_TEXT;
                }
                else if (scale > SIZE_MAX_DAMAGE_TEXT)
                {
                    scale = SIZE_MAX_DAMAGE_TEXT;
                }
            }
            myTransform.localScale = new Vector3(scale, scale, scale);
        }
    }
    private void Update (){
        if(_isMonoBehaviourUpdate == false)
        {
            return;
        }
        // This path divides by 15 and clamps every type to 1.3–2.2: distance 30 gives 2.0, while
        // distance 12 gives 0.8 and is raised to 1.3.
        if (_isLookCamera && _lookAtTarget && _lookAtObject && _lookAtTarget)
        {
            transform.rotation = _lookAtTarget.rotation;

            //カメラとUIの距離を取得
            float distance = Vector3.Distance(_lookAtObject.position, _lookAtTarget.position);
            
            //距離からUIの大きさを取得する
            float scale = distance / 15f;
            scale = Mathf.Clamp(scale, 1.3f, 2.2f);

            transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    public float GetDistance()
    {
        // Both _lookAtObject and _lookAtTarget must be set.
        return Vector3.Distance(_lookAtObject.position, _lookAtTarget.position);
    }

    protected virtual void OnDisable()
    {
        return;
    }
}
