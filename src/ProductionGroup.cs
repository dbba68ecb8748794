/*
 * Plays every ProductionBase on the same object in component order. AnimationInitialize caches and
 * initializes them and must run before any other method. Each piece starts after its own interval,
 * and m_CompleteFlg is raised when the last piece reports completion. A looping group resets and
 * restarts after m_loopInterval and refuses stop and skip.
 */
using System.Collections;
using UnityEngine;

public class ProductionGroup : MonoBehaviour
{
    [SerializeField] bool m_loop = false;
    [SerializeField] float m_loopInterval = 0f;

    /// <summary>
    /// Stays null until AnimationInitialize fills it.
    /// </summary>
    ProductionBase[] m_productionBase = null;

    /// <summary>
    /// Set only by the last piece's callback; nothing here clears it.
    /// </summary>
    [HideInInspector] public bool m_CompleteFlg = false;

    [Button("AnimationInitialize")] public int animationInitialize;
    [Button("AnimationStart")] public int animationStart;
    [Button("AnimationStop")] public int animationStop;
    [Space]
    [Button("AnimationSkip")] public int animationSkip;
    [Button("ResetValue")] public int resetValue;


    /// <summary>
    /// 各コンポーネントの初期化
    /// </summary>
    public void AnimationInitialize()
    {
        m_productionBase = GetComponents<ProductionBase>();
        for (int i = 0; i < m_productionBase.Length; i++)
        {
            m_productionBase[i].Initialize();
        }
    }
    /// <summary>
    /// アニメーションの再生
    /// </summary>
    public void AnimationStart()
    {
        StartCoroutine(AnimationCoroutine());
    }
    /// <summary>
    /// アニメーションの停止
    /// </summary>
    public void AnimationStop()
    {
        if (m_loop == true)
        {
            Debug.LogError("ループアニメーションのためストップできません");
            return;
        }
        for (int i = 0; i < m_productionBase.Length; i++)
        {
            m_productionBase[i].Stop();
        }
    }
    /// <summary>
    /// アニメーションのスキップ
    /// </summary>
    public void AnimationSkip()
    {
        if (m_loop == true)
        {
            Debug.LogError("ループアニメーションのためスキップできません。");
            return;
        }
        for (int i = 0; i < m_productionBase.Length; i++)
        {
            m_productionBase[i].Skip();
        }
    }
    /// <summary>
    /// アニメーションのコルーチン
    /// </summary>
    public IEnumerator AnimationCoroutine()
    {
        for (int i = 0; i < m_productionBase.Length; i++)
        {
            // Waits add up without waiting for earlier animations to end. Intervals 0.5 and 1.0
            // start the pieces at 0.5 s and 1.5 s.
            yield return new WaitForSeconds(m_productionBase[i].m_animationInterval);
            if (i == m_productionBase.Length - 1)
            {
                // Only the last piece reports completion; with no pieces the flag is never set.
                m_productionBase[i].AnimationStart(() => {
                    m_CompleteFlg = true;
                });
            }
            else
            {
                m_productionBase[i].AnimationStart();
            }
        }

        if (m_loop == true)
        {
            yield return new WaitForSeconds(m_loopInterval);
            ResetValue();
            // Restarts as a new coroutine after resetting values, and this one ends.
            StartCoroutine(AnimationCoroutine());
        }

        yield return null;
    }
    /// <summary>
    /// 値のリセット
    /// </summary>
    public void ResetValue()
    {
        for (int i = 0; i < m_productionBase.Length; i++)
        {
            m_productionBase[i].ResetValue();
        }
    }
}
