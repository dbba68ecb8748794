using UnityEngine;
using UnityEngine.UI;

public class HQ : MonoBehaviour
{

    /// <summary>
    /// The spr hq.
    /// </summary>
    [SerializeField]
    Sprite[] sprHq;

    /// <summary>
    /// The hq1keta.
    /// </summary>
    [SerializeField]
    Image hq1keta;

    /// <summary>
    /// The hq2keta.
    /// </summary>
    [SerializeField]
    Image hq2keta;

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        // Drops the sprite references held by this component once it is destroyed.
        sprHq = null;

        if (hq1keta)
        {
            hq1keta.sprite = null;
            hq1keta = null;
        }
        if (hq2keta)
        {
            hq2keta.sprite = null;
            hq2keta = null;
        }
    }


    /// <summary>
    /// Sets the number.
    /// </summary>
    /// <param name="nm">Nm.</param>
    public void SetNumber(int nm)
    {
        // 2ケタ表示のみです。
        var ience = string.Format("{0:D2}", nm);
        // D2 pads to two digits, e.g. 7 becomes "07". For values over 99 only the first two digits
        // are shown, e.g. 123 shows 12.
        var hq1 = ience.Substring(0, 1);
        var hq2 = ience.Substring(1, 1);
        // The tens digit goes to hq2keta and the ones digit to hq1keta, each picking the sprite at
        // its digit's index; sprHq therefore needs one sprite per digit.
        hq2keta.sprite = sprHq[hq1.ToInt()];
        hq1keta.sprite = sprHq[hq2.ToInt()];
    }
}
