/*
 * Runs an endless ambient effect that spawns short-lived copies of fog, mini-fog, caption, Nora
 * and Gion template images under fixed parent areas and animates each with a DOTween sequence that
 * destroys the copy when it finishes. One coroutine ticks every 0.1 seconds and uses a counter
 * that wraps at 60, so the pattern repeats about every 6 seconds. Each effect fires when the
 * counter is divisible by its own interval, and some intervals are drawn at random each tick. The
 * move tables below supply start and end positions, and one angle table is paired by index with
 * the mini-fog table.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AnimateVolume : MonoBehaviour
{
    [SerializeField]
    private GameObject goFogArea;
    [SerializeField]
    private GameObject goGionArea;
    [SerializeField]
    private GameObject goTextArea;
    [SerializeField]
    private Image imgFog;
    [SerializeField]
    private Image[] imgMiniFogs;
    [SerializeField]
    private Image[] imgNora;
    [SerializeField]
    private Image[] imgGion;
    [SerializeField]
    private Text txtHot;

    /// <summary>
    /// Pairs a local start position with an end position for one tweened move.
    /// </summary>
    private class MovePosition
    {
        public Vector3 start;
        public Vector3 end;

        public MovePosition(Vector3 _start, Vector3 _end)
        {
            start = _start;
            end = _end;
        }
    }

    /// <summary>
    /// Big-fog paths: the first four cross the area diagonally, for example from (-5,-5) to
    /// (10,10), and the last four cross it along an axis.
    /// </summary>
    private List<MovePosition> lstFogMovePos = new List<MovePosition>()
    {
        new MovePosition(new Vector3(-5f, -5f), new Vector3(10f, 10f)),
        new MovePosition(new Vector3(-5f, 5f), new Vector3(10f, -10f)),
        new MovePosition(new Vector3(5f, -5f), new Vector3(-10f, 10f)),
        new MovePosition(new Vector3(5f, 5f), new Vector3(-10f, -10f)),

        new MovePosition(new Vector3(-7f, 0f), new Vector3(12f, 0f)),
        new MovePosition(new Vector3(7f, 0f), new Vector3(-12f, 0f)),
        new MovePosition(new Vector3(0f, -7f), new Vector3(0f, 12f)),
        new MovePosition(new Vector3(0f, 7f), new Vector3(0f, -12f))
    };

    /// <summary>
    /// Paths that start at the centre and move outward, 60 units on each axis for a diagonal or 80
    /// units along one axis; the Nora effect indexes this list in step with lstAngle.
    /// </summary>
    private List<MovePosition> lstFogMiniMovePos = new List<MovePosition>()
    {
        new MovePosition(Vector3.zero, new Vector3(60f, 60f)),
        new MovePosition(Vector3.zero, new Vector3(60f, -60f)),
        new MovePosition(Vector3.zero, new Vector3(-60f, 60f)),
        new MovePosition(Vector3.zero, new Vector3(-60f, -60f)),

        new MovePosition(Vector3.zero, new Vector3(80f, 0f)),
        new MovePosition(Vector3.zero, new Vector3(-80f, 0f)),
        new MovePosition(Vector3.zero, new Vector3(0f, 80f)),
        new MovePosition(Vector3.zero, new Vector3(0f, -80f))
    };

    /// <summary>
    /// Z rotation for each entry of lstFogMiniMovePos at the same index, so index 0 pairs the
    /// (60,60) path with -45 degrees; both lists must keep eight entries in the same order.
    /// </summary>
    private List<int> lstAngle = new List<int>()
    {
        -45,
        -135,
        45,
        135,
        -90,
        90,
        0,
        180
    };

    /// <summary>
    /// Holds a single entry, so every Gion copy appears at (-80,0,0).
    /// </summary>
    private List<Vector3> lstGionPosision = new List<Vector3>()
    {
        new Vector3(-80f, 0f, 0f)
    };

    /// <summary>
    /// Never exits on its own; it keeps spawning until the coroutine is stopped or its owner is
    /// destroyed.
    /// </summary>
    public IEnumerator AnimateVolumeQuestCoroutine()
    {
        int count = 0;
        while (true)
        {
            // Every third tick, or every 0.3 seconds, a big fog grows from scale zero while it
            // moves for 0.5 seconds, then fades for 1 second and is destroyed.
            if (count % 3 == 0)
            {
                Image tmp = Instantiate(imgFog, goFogArea.transform);
                MovePosition pos = lstFogMovePos.GetAtRandom();
                tmp.rectTransform.localPosition = pos.start;
                tmp.rectTransform.localScale = Vector3.zero;
                // Copies are activated explicitly so they show even when the template is kept
                // inactive.
                tmp.gameObject.SetActive(true);

                Sequence seq = DOTween.Sequence();
                seq.Append(tmp.rectTransform.DOLocalMove(pos.end, 0.5f))
                    .Join(tmp.rectTransform.DOScale(Vector3.one, 0.5f))
                    .Append(tmp.DOColor(new Color(255f, 255f, 255f, 0f), 1f))
                    .OnComplete(() => { Destroy(tmp.gameObject); });
            }

            // The divisor is redrawn each tick from 2 to 5, because the upper bound is exclusive,
            // so mini fogs appear irregularly; count 0 always matches.
            if (count % Random.Range(2, 6) == 0)
            {
                Image tmp = Instantiate(imgMiniFogs.ToList().GetAtRandom(), goFogArea.transform);
                MovePosition pos = lstFogMiniMovePos.GetAtRandom();
                tmp.rectTransform.localPosition = pos.start;
                tmp.gameObject.SetActive(true);

                Sequence seq = DOTween.Sequence();
                seq.Append(tmp.rectTransform.DOLocalMove(pos.end, 0.5f))
                    .Join(tmp.rectTransform.DOLocalRotate(new Vector3(0f, 0f, Random.Range(0, 360)), 0.5f))
                    .Append(tmp.DOColor(new Color(255f, 255f, 255f, 0f), 1f))
                    .OnComplete(() => { Destroy(tmp.gameObject); });
            }

            // Every 20 ticks (counts 0, 20 and 40), two caption copies split apart: one slides to
            // x=-60 tilted +30 degrees and the other to x=60 tilted -30 degrees, then both hold
            // and fade, about 1.5 seconds in all.
            if (count % 20 == 0)
            {
                Text tmp1 = Instantiate(txtHot, goTextArea.transform);
                Text tmp2 = Instantiate(txtHot, goTextArea.transform);
                // hideColor keeps the template's RGB with alpha 0, so the fade changes only
                // transparency.
                Color hideColor = txtHot.color;
                hideColor.a = 0f;

                tmp1.rectTransform.localPosition = Vector3.zero;
                tmp1.rectTransform.localScale = Vector3.one;
                tmp1.gameObject.SetActive(true);

                Sequence seqLeft = DOTween.Sequence();
                seqLeft.Append(tmp1.rectTransform.DOLocalMoveX(-60f, 0.5f))
                    .Join(tmp1.rectTransform.DOLocalRotate(new Vector3(0f, 0f, 30f), 0.5f))
                    .AppendInterval(0.5f)
                    .Append(tmp1.DOColor(hideColor, 0.5f))
                    .OnComplete(() => { Destroy(tmp1.gameObject); });

                tmp2.rectTransform.localPosition = Vector3.zero;
                tmp2.rectTransform.localScale = Vector3.one;
                tmp2.gameObject.SetActive(true);

                Sequence seqRight = DOTween.Sequence();
                seqRight.Append(tmp2.rectTransform.DOLocalMoveX(60f, 0.5f))
                    .Join(tmp2.rectTransform.DOLocalRotate(new Vector3(0f, 0f, -30f), 0.5f))
                    .AppendInterval(0.5f)
                    .Append(tmp2.DOColor(hideColor, 0.5f))
                    .OnComplete(() => { Destroy(tmp2.gameObject); });
            }

            // The interval is 20 or 30 ticks, drawn each tick: count 0 always fires, and count 30
            // fires only if 30 is drawn that tick.
            if (count % (Random.Range(2, 4) * 10) == 0)
            {
                Image tmp = Instantiate(imgNora.ToList().GetAtRandom(), goFogArea.transform);
                // One index picks both the path and the matching rotation, so the image faces its
                // direction of travel; the copy goes out in 1 second, waits 0.5 seconds and
                // returns in 1 second before it is destroyed.
                int index = Random.Range(0, 8);
                MovePosition pos = lstFogMiniMovePos[index];
                tmp.rectTransform.localPosition = pos.start;
                tmp.rectTransform.Rotate(new Vector3(0f, 0f, lstAngle[index]));
                tmp.gameObject.SetActive(true);

                Sequence seq = DOTween.Sequence();
                seq.Append(tmp.rectTransform.DOLocalMove(pos.end, 1f))
                    .AppendInterval(0.5f)
                    .Append(tmp.rectTransform.DOLocalMove(pos.start, 1f))
                    .OnComplete(() => { Destroy(tmp.gameObject); });
            }

            // The interval is 30 or 40 ticks; the copy fades in for 0.5 seconds, holds for 0.5
            // seconds and fades out for 1 second.
            if (count % (Random.Range(3, 5) * 10) == 0)
            {
                Image tmp = Instantiate(imgGion.ToList().GetAtRandom(), goGionArea.transform);
                Vector3 pos = lstGionPosision.GetAtRandom();
                tmp.rectTransform.localPosition = pos;
                tmp.color = new Color(1f, 1f, 1f, 0f);
                tmp.gameObject.SetActive(true);

                Sequence seq = DOTween.Sequence();
                seq.Append(tmp.DOFade(1f, 0.5f))
                    .AppendInterval(0.5f)
                    .Append(tmp.DOFade(0f, 1f))
                    .OnComplete(() => { Destroy(tmp.gameObject); });
            }

            count++;
            // Wrapping at 60 keeps every interval used above (3, 20, 30, 40) aligned at count 0
            // each cycle.
            if (count >= 60)
            {
                count = 0;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
