/*
 * Base for one animation piece. AnimationStart stores a completion callback and calls the virtual
 * Animation, and a subclass calls CallBack when it finishes. Initialize, ResetValue, Skip and Stop
 * are hooks that ProductionGroup calls on every piece.
 */
using UnityEngine;

public class ProductionBase : MonoBehaviour
{
    [SerializeField] public float m_animationInterval = 0f;

    [SerializeField] string m_discription = "詳細";
    [SerializeField] public bool m_activeOnAwake = true;
    [SerializeField] public bool m_activeAfterAnimation = true;

    protected System.Action callback;

    /// <summary>
    /// The int only carries the Button attribute naming AnimationStartButton.
    /// </summary>
    [Button("AnimationStartButton")]
    public int animationStartButton;
    public void AnimationStartButton()
    {
        AnimationStart();
    }
    /// <summary>
    /// アニメーションの再生
    /// </summary>
    /// <param name="callback"></param>
    public void AnimationStart(System.Action callback = null)
    {
        // Animation gets no argument here, so a subclass reaches the stored callback only through
        // CallBack.
        this.callback = callback;
        Animation();
    }
    /// <summary>
    /// 各コンポーネントの初期化
    /// </summary>
    public virtual void Initialize() { }
    /// <summary>
    /// 再生するアニメーション
    /// </summary>
    /// <param name="callback"></param>
    public virtual void Animation(System.Action callback = null) { }
    /// <summary>
    /// リセット時に初期化する必要がある場合の初期化
    /// </summary>
    public virtual void ResetValue() { }
    /// <summary>
    /// スキップ時の処理
    /// </summary>
    public virtual void Skip() { }
    /// <summary>
    /// ストップ時の処理
    /// </summary>
    public virtual void Stop() { }
    /// <summary>
    /// コールバック
    /// </summary>
    protected void CallBack()
    {
        // Started without a callback, this does nothing.
        if (callback != null)
            callback();
    }
}
