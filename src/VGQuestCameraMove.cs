/*
 * Camera moves that each start a DOTween on the _pShake object and keep it in the single tween
 * field, so CamKill, CamPause and CamPlay act only on the move started most recently. Starting a
 * new move does not stop the previous one, except in CamBreak.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class VGQuestCameraMove : MonoBehaviour
{
    [SerializeField]
    private GameObject _pShake;

    private Tween tween;
    private float _recoil;

    private FloatReactiveProperty _time = new FloatReactiveProperty(0);

    private float _maxRecoil_x = -100;
    private float _maxRecoil_y = 100;

    private float _recoilSpeed = 100;

    public Vector3 _startBossCam = new Vector3(0, 0, -7);
    public Vector3 _endBossCam = new Vector3(0, 0, -7);
    public Vector3 _bossRotate = new Vector3(0.5f, 0f, 0);

    public void CamDown()
    {
        tween = _pShake.transform.DOLocalPath(new Vector3[] { new Vector3(0, 5, -20), new Vector3(0, 6, -19), new Vector3(0, 7, -17) }, 6f, PathType.Linear, PathMode.Full3D).SetLoops(3);
    }

    public void CamTween()
    {
        // The path starts and ends at (0, 5, -15), so each of the two 10 s loops returns to where
        // it began.
        tween = _pShake.transform.DOLocalPath(new Vector3[] { new Vector3(0, 5, -15), new Vector3(4, 8, -17), new Vector3(-4, 8, -17), new Vector3(0, 5, -15) }, 10, PathType.Linear, PathMode.Full3D).SetLoops(2);
    }

    public void CamRotation()
    {
        // SetLoops uses restart by default, so the 2 s rotation to 70 degrees on X snaps back and
        // repeats four times.
        tween = _pShake.transform.DORotate(new Vector3(70, 0), 2).SetLoops(4);
    }

    public void CamKill()
    {
        tween.Kill();
    }

    public void CamPause()
    {
        tween.Pause();
    }

    public void CamPlay()
    {
        tween.Play();
    }

    public void CamBreak()
    {
        tween.Kill();
        tween = _pShake.transform.DOMove(transform.position, 3);
    }

    public void CamBoss()
    {
        tween = _pShake.transform.DOLocalPath(new Vector3[] { new Vector3(0, 0.8f, -30), new Vector3(0, 0.8f, -30) }, 10, PathType.Linear, PathMode.Full3D);
    }
}
