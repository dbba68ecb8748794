/*
 * Cross-fades two CanvasGroups every frame from the real-time clock, so SkillTips needs at least
 * two entries. The first fades out as the second fades in, and back, in a six-second cycle.
 */
using UnityEngine;

public class SkillDirection : ManagedBehaviour
{
    /// <summary>
    /// 点滅表示を行うゲームオブジェクトを格納する
    /// </summary>
    [SerializeField , Header("点滅表示項目")]
    private CanvasGroup[] SkillTips;
    /// <summary>
    /// 文字列が点滅しはじめてから表示されるまでの時間
    /// </summary>
    [SerializeField , Header("表示にかかる時間"),Range(0.1f,10f)]
    private float mFeedTime;
    /// <summary>
    /// 文字列が表示されてから非表示になるまでの時間
    /// </summary>
    [SerializeField , Header("完全表示時間"),Range(0.1f,10f)]
    private float mViewTime;
    /// <summary>
    /// 内部解決用加算器
    /// </summary>
    private float mPlayTimeCounter;
    private int mPlayNumber;
    private bool mReverse;
    float alpha;
    const float cSize = 0.1f;
    const float cVal = -0.5f;

    void Start()
    {
        if (this.SkillTips == null)
        {
            return;
        }
        this.mFeedTime *= 60;
        this.mViewTime *= 60;
        // フェードのON・OFF

        alpha = 1f * Time.realtimeSinceStartup % 1f;
        SkillTips[0].alpha = alpha;
        SkillTips[1].alpha = 1f-alpha;
    }

    protected override void ManagedUpdate()
    {
        base.ManagedUpdate();
        float mod = 6;
        // Alpha is |t mod 6 − 3| − 1 clamped to 0..1: for t mod 6 in 0–1 and 5–6 it is 1, in 2–4
        // it is 0, with linear fades between; e.g. 4.5 gives 1.5 − 1 = 0.5.
        float alpha = Time.realtimeSinceStartup % mod;
        this.alpha = alpha - (mod / 2f);
        if (this.alpha < 0)
        {
            this.alpha *= -1;
        }
        this.alpha -= (mod / 6);
        if (this.alpha < 0)
        {
            this.alpha = 0;
        }
        else if (this.alpha > 1)
        {
            this.alpha = 1;
        }
        SkillTips[0].alpha = this.alpha;
        SkillTips[1].alpha = 1f-this.alpha;
        return;
    }

}
