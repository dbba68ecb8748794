/*
 * Sweeps the line along Z: each frame Z is set to cnt, cnt drops by one and alpha grows once cnt
 * is below zero; every 8 seconds cnt resets to 30.
 */
using UniRx;
using UnityEngine;

public class LineMgr : MonoBehaviour
{
    private float cnt = 0.0f;
    private LineRenderer lr;

    private void Awake()
    {
        this.lr = transform.GetComponent<LineRenderer>();
        this.lr.material.SetColor("_TintColor", Color.clear);
    }

    private void Start()
    {
        System.TimeSpan stsp = System.TimeSpan.FromMilliseconds(8000D);
        System.IObservable<long> source = UniRx.Observable.Interval(stsp);
        System.IDisposable disposable = source.Subscribe((long l) =>
        {
            cnt = 30f;
        });
        disposable.AddTo (this);
    }

    private void Update()
    {
        this.transform.SetPositionZ(cnt);
        cnt--;
        var col = this.lr.material.GetColor("_TintColor");
        // Example: cnt -135 gives 0.5, scaled by 0.3 to 0.15; a positive cnt gives a negative
        // alpha.
        float colCnt = (cnt / -270);
        col = new Color(1,1,1,colCnt);

        this.lr.material.SetColor("_TintColor", col * 0.3f);
    }
}
