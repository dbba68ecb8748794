/*
 * Flies an enemy missile effect from a start point to a target in a straight tween, then runs the
 * hit callback and deactivates itself. When a camera manager is set, the shot also cuts the quest
 * camera to a skill view and adds a camera reaction and a shake to the hit. Pause signals stop and
 * resume the flight. OnReturn clears the camera manager, the subscription and the tween before the
 * effect goes back to its pool.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

/// <summary>
/// エネミーの通常時のミサイルの発射処理
/// </summary>
public class VGQuestStandardShot : VGQuestEffect,ICamEffect {
    /// <summary>
    /// 弾道用シーケンス
    /// </summary>
    Sequence _seq;
    /// <summary>
    /// 破棄用
    /// </summary>
    CompositeDisposable _dis;
    
    /// <summary>
    /// カメラマネージャ保存用
    /// </summary>
    public VGQuestCameraMgr CamMgr { get; set; }
    
    /// <summary>
    /// 発射処理
    /// </summary>
    /// <param name="aStartPos">発射位置</param>
    /// <param name="aTarget">ターゲット位置</param>
    /// <param name="aPool">エフェクトプール</param>
    /// <param name="aHitAction">当たり判定時の処理</param>
    /// <param name="speed">速度</param>
    public void Shot(Vector3 aStartPos, Transform aTarget, EffectPool aPool, System.Action aHitAction, float speed)
    {
        PlayEffect(aStartPos, aPool);

       // layerをBulletに変更

       gameObject.layer = LayerMask.NameToLayer("BulletEffect");

       // 子供のlayerをBulletに変更
       Transform[] children = gameObject.GetComponentsInChildren<Transform>();

       // The root is included, since GetComponentsInChildren also returns the object's own
       // Transform.
       foreach(Transform child in children)
       {
           if(null != child.GetComponent<Transform>())
           {
               child.gameObject.layer = LayerMask.NameToLayer("BulletEffect");
           }
       }
        //ランダムな誤差を生成し、ロックオン位置を算出
       float leng = 0.5f;
        Vector3 locsabun =
            new Vector3(Random.Range(-leng, leng), 0, Random.Range(-leng, leng));
        Vector3 vec = aTarget.position + locsabun;

        if (null != CamMgr) {
            int locknum = CamMgr.SkillCam(aTarget, transform, 0);
            // Stops the manager's running sequence without jumping to its end state before the
            // camera is placed below.
            VGQuestTPSManager.i.seq.Kill(false);
            //ここにカメラの座標
            VGQuestTPSManager.i._camera.transform.localPosition = new Vector3(0, 2.0f, -1);
            VGQuestTPSManager.i._camera.transform.localRotation = Quaternion.Euler(0,0,0);
            // Appended after the caller's callback, so the original hit logic runs first, then
            // HitCam with the lock number from SkillCam and a half-second shake.
            aHitAction += () => {
                if (null != CamMgr) {
                    CamMgr.HitCam(locknum, 0, 1.0f);
                }
                VGQuestTPSManager.i._camera.transform.DOShakePosition(0.5f, 1.0f, 10, 90, false, false);
            };
        }
        // 弾が出てくる瞬間の向きを的に向ける設定
        transform.LookAt(aTarget);
        // ターゲット位置へ移動させ、到達したら着弾させる
        _seq = DOTween.Sequence();
        // speed is the tween duration in seconds, so 2 means a two-second flight and higher values
        // are slower; the end point is the target's position when fired, so a moving target is not
        // followed.
        _seq.Append(transform.DOMove(aTarget.position, speed)
            .SetEase(Ease.Linear));
        _seq.OnComplete(() =>
        {
            if (null != aHitAction) {
                aHitAction();
            }
            gameObject.SetActive(false);
        });
        _dis = new CompositeDisposable();
        m_pause.Subscribe(
            (flg) => {
                if (flg == true) {
                _seq.Pause();
                } else {
                _seq.Play();
                }
            }).AddTo(_dis).AddTo(this);
    }

    /// <summary>
    /// Killing without completion skips OnComplete, so a returned shot never fires its hit
    /// callback; disposing _dis stops pause signals from reaching a reused instance.
    /// </summary>
    public override void OnReturn() {
        base.OnReturn();
        CamMgr = null;
        if (null != _dis)
        {
            _dis.Dispose();
        }
        if (null != _seq)
        {
            _seq.Kill(false);
        }
    }
}
