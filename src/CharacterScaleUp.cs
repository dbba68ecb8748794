/*
 * Lets the player zoom and pan a UI character with EasyTouch pinch and swipe gestures, then eases
 * it back inside limits once every finger has lifted. OnEnable subscribes the three handlers and
 * OnDisable removes them, and each handler does nothing while m_canTap is false. While touching,
 * the scale is bounded by the looser _Touch limits. Update watches Input.touchCount and calls
 * ReleaseTouch on the frame the touches drop to zero. ReleaseTouch then tweens scale and position
 * back inside the tighter limits over 0.2 seconds with DOTween, unless _TweenCharaSpine is active.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

public class CharacterScaleUp : MonoBehaviour
{
    /// <summary>
    /// Holds whether any touch was down on the previous frame, so Update can tell the frame on
    /// which the fingers were released.
    /// </summary>
    private bool m_isTouch;

    private RectTransform m_rect;
    public Vector3 _DefPos;
    public Vector3 _DefScale;
    public TweenPos _TweenCharaSpine;

    public float speed = 0.4f;
    public float pinchSpeed = 3f;
    public float moveSpeed = 1.5f;
    [Header("しきい値")]
    [SerializeField]
    private float m_scaleUpMax_Touch = 2.5f;
    [SerializeField]
    private float m_scaleUpMax = 2f;
    [SerializeField]
    private float m_scaleDownMax_touch = 0.3f;
    [SerializeField]
    private float m_scaleDownMax = 0.5f;
    [SerializeField]
    private float m_positionMaxX = 32f;
    [SerializeField]
    private float m_positionMaxX_touch = 40f;
    [SerializeField]
    private float m_positionMaxY = 57f;
    [SerializeField]
    private float m_positionMaxY_touch = 70f;

    /// <summary>
    /// Gates the pinch and swipe handlers; it starts false, so gestures are ignored until other
    /// code sets it.
    /// </summary>
    public bool m_canTap = false;

    private void OnEnable()
    {
        EasyTouch.On_PinchOut += PinchOut;
        EasyTouch.On_PinchIn += PinchIn;
        EasyTouch.On_Swipe += Swipe;

        m_rect = GetComponent<RectTransform>();
    }

    private void OnDisable()
    {
        EasyTouch.On_PinchOut -= PinchOut;
        EasyTouch.On_PinchIn -= PinchIn;
        EasyTouch.On_Swipe -= Swipe;
    }

    public void PinchOut(Gesture gesture)
    {
        if (m_canTap == false) return;

        //地味に拡大率を大きくしていく計算
        float deltaScale = (gesture.deltaPinch / 1000) * pinchSpeed;
        // Growth is skipped whole rather than clamped if it would reach the limit: with pinchSpeed
        // 3, a deltaPinch of 50 gives deltaScale 0.15, so a scale of 2.4 stays at 2.4 because 2.55
        // is not below 2.5.
        if (transform.localScale.x + deltaScale < m_scaleUpMax_Touch)
        {
            transform.localScale = new Vector3(transform.localScale.x + deltaScale,
                                               transform.localScale.y + deltaScale, transform.localScale.z + deltaScale);
        }
    }

    public void PinchIn(Gesture gesture)
    {
        if (m_canTap == false) return;

        //地味に拡大率を小さくしていく計算
        float deltaScale = (gesture.deltaPinch / 1000) * pinchSpeed;
        // Shrinking follows the same rule: a step that would reach m_scaleDownMax_touch or below
        // is dropped, not clamped.
        if (transform.localScale.x - deltaScale > m_scaleDownMax_touch)
        {
            transform.localScale = new Vector3(transform.localScale.x - deltaScale,
                                               transform.localScale.y - deltaScale, transform.localScale.z - deltaScale);
        }

        // ピンチインしたら縮小する方向に移動する
        if ((System.Math.Abs(transform.localPosition.x) >= 10f) || (System.Math.Abs(transform.localPosition.y) >= 10f))
        {
            //①ベクトルの計算
            float X1 = 0 - transform.localPosition.x;    //X方向にX1ベクトル
            // The pull toward the origin runs only when x or y is at least 10 units from zero; X1
            // and Y1 point from the current position to the origin.
            float Y1 = 0 - transform.localPosition.y;   //Y方向にY1ベクトル

            //②逆正接の計算
            float c = Mathf.Atan2(Y1, X1);

            //③角度（度）に変換する。
            int Angle = (int)(c * Mathf.Rad2Deg);
            //自分←→原点の角度

            //④移動座標の計算
            float X2 = Mathf.Cos(Mathf.Deg2Rad * Angle) * gesture.deltaPinch * speed; //X方向にX2ベクトル
            // Angle is cut to whole degrees before converting back to radians, so the direction
            // can be off by under a degree; the step length is deltaPinch times speed, e.g. 20
            // times 0.4 gives 8 units.
            float Y2 = Mathf.Sin(Mathf.Deg2Rad * Angle) * gesture.deltaPinch * speed; //Y方向にY2ベクトル

            //移動後の座標
            Vector3 newpos = new Vector3(transform.localPosition.x + X2, transform.localPosition.y + Y2, transform.localPosition.z);

            //⑤移動
            transform.localPosition = newpos;
        }
    }

    //スワイプ
    public void Swipe(Gesture gesture)
    {
        if (m_canTap == false) return;

        // Panning needs exactly one finger, so a two-finger pinch does not also drag; a swipe of
        // (10, 4) with moveSpeed 1.5 moves the character by (7.5, 3).
        if (Input.touchCount == 1)
        {
            float moveX = gesture.swipeVector.x / 2 * moveSpeed;
            float moveY = gesture.swipeVector.y / 2 * moveSpeed;

            if (gesture.deltaPinch <= 0) //ピンチしてないときのみ
            {
                transform.localPosition = new Vector3(transform.localPosition.x + moveX, transform.localPosition.y + moveY,
                                                      transform.localPosition.z);
            }
        }
    }

    /// <summary>
    /// ReleaseTouch runs once per release: on the first frame with no touches after one or more
    /// frames with touches.
    /// </summary>
    private void Update()
    {
        // タッチ数更新
        if (Input.touchCount > 0)
        {
            m_isTouch = true;
        }
        else
        {
            if (m_isTouch)
            {
                // タッチしていた状態から離した時
                ReleaseTouch();
            }
            m_isTouch = false;
        }
    }

    // 指を離したときの処理
    private void ReleaseTouch()
    {
        // While the spine tween is active the whole correction is skipped, so an out-of-range
        // scale or position stays as it is.
        if (_TweenCharaSpine._IsActive) {
            Debug.LogWarning("ツインアニメーション中です！！！");
            return;
        }

        // Only the x scale is compared, and the tween sets all three axes to the same limit.
        if (transform.localScale.x < m_scaleDownMax)
        {
            transform.DOScale(new Vector3(m_scaleDownMax, m_scaleDownMax, m_scaleDownMax), 0.2f);
        }

        if (transform.localScale.x > m_scaleUpMax)
        {
            transform.DOScale(new Vector3(m_scaleUpMax, m_scaleUpMax, m_scaleUpMax), 0.2f);
        }

        // Local position is compared with the limits, as gestures change localPosition.
        Vector3
          pos = transform.localPosition;
        bool IsCorrect = false;

        float posAnimX = 0.0f;
        float posAnimY = 0.0f;

        // posAnimX and posAnimY are offsets back to the border, not target positions: x = -40 with
        // a limit of 32 gives posAnimX 8, and y = 70 with a limit of 57 gives posAnimY -13; an
        // axis inside its limit keeps 0.
        if (pos.x < -m_positionMaxX)
        {
            posAnimX = System.Math.Abs(pos.x + m_positionMaxX);
            IsCorrect = true;
        }
        else
        {
            if (pos.x > m_positionMaxX)
            {
                posAnimX = -(pos.x - m_positionMaxX);
                IsCorrect = true;
            }
        }

        if (pos.y < -m_positionMaxY)
        {
            posAnimY = System.Math.Abs(pos.y + m_positionMaxY);
            IsCorrect = true;
        }
        else
        {
            if (pos.y > m_positionMaxY)
            {
                posAnimY = -(pos.y - m_positionMaxY);
                IsCorrect = true;
            }
        }

        // An offset over 500 on either axis is not corrected by a move; ResetValue returns the
        // character to _DefPos and _DefScale instead.
        if (IsCorrect)
        {
            Debug.Log("PosAnim:" + posAnimX + "  " + posAnimY);

            //ここで速度チェック
            if (Mathf.Abs(posAnimX) > 500f || Mathf.Abs(posAnimY) > 500f)
            {
                Debug.LogWarning("はぁ？この速度はありえないよ！");
                ResetValue();
                return;
            }

            // SetRelative makes DOTween add the vector to the current local position instead of
            // moving to it.
            transform.DOLocalMove(new Vector3(posAnimX, posAnimY, transform.localPosition.z), 0.2f).SetRelative();
        }
    }

    /// <summary>
    /// DOComplete first finishes any tweens still running on this transform, so they cannot fight
    /// the reset tweens.
    /// </summary>
    public void ResetValue()
    {
        transform.DOComplete();
        transform.DOScale(_DefScale, 0.2f);
        transform.DOLocalMove(_DefPos, 0.2f);
    }
}
