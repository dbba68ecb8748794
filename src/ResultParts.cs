/*
 * Shows one gear part's level, experience gauge and status values on a result screen, and animates
 * them from their before values to their after values. SetBefore draws the starting state.
 * SetAfter then builds DOTween tweens that count up the experience text and grow the gauge. Along
 * the way it calls OnLvUp when the gauge crosses a level, and CheckAfterMax plus the caller's
 * callback at the end. OnLvUp publishes the info on OnLevelUp and rewrites the level and status
 * texts as before-to-after rich text. Displayed levels are the part's evaluation minus the master
 * row's _evaluation.
 */
using System.Text;

using UnityEngine;
using UnityEngine.UI;
using DB.Master;
using DG.Tweening;
using UniRx;

public class ResultParts : MonoBehaviour
{
  public Text txtLv;
  public Text txtExp;
  public Image imgPartsType;
  public Image imgGauge;
  public Text txtPartsName;
  public Animator animLvUp;
  public Text[] txtValues;
  public Sprite[] pType;
  /// <summary>
  /// Filled by SetSequence and null until SetSequence or SetAfter runs, so CompleteAllSequences
  /// needs one of them first.
  /// </summary>
  Sequence[] sequences;
  /// <summary>
  /// Full gauge width. Gauge width is 0.345 per experience point, clamped to 0..345, so 1000
  /// experience fills it; for example 500 gives 172.5.
  /// </summary>
  public const float DEF_GAUGE_SIZEDELTA_X = 345f;

  public const string LV_ARROW = "▶";
  public const string BEFOR_STATUS_COLORCODE = "FFDF6EFF";
  public const string AFTER_STATUS_COLORCODE = "00FF0CFF";

  public m_gear_parts m_Gear_Parts;
  public Subject<UpPartsInfo> OnLevelUp = new Subject<UpPartsInfo>();

  /// <summary>
  /// Disposes OnLevelUp and drops the text, image and sprite references when the object is
  /// destroyed.
  /// </summary>
  void OnDestroy()
  {
    txtLv = null;
    txtExp = null;

    if (imgPartsType)
    {
      imgPartsType.sprite = null;
      imgPartsType = null;
    }
    if (imgGauge)
    {
      imgGauge.sprite = null;
      imgGauge = null;
    }

    pType = null;

    if (OnLevelUp != null)
    {
      OnLevelUp.Dispose();
      OnLevelUp = null;
    }
  }

  public void SetBefore(UpPartsInfo info)
  {
    txtLv.text = "Lv." + (info.Evaluation.before - MasterBase<m_gear_parts>.Instance.ById(info.PartsId)._evaluation).ToString();
    int type = MasterBase<m_gear_parts>.Instance.ById(info.PartsId).gear_parts_type;
    // gear_parts_type indexes pType directly, so pType needs a sprite for every type value found
    // in the master.
    imgPartsType.sprite = pType[type];



    // Below max evaluation, the gauge and text follow the before experience. At max, the gauge is
    // drawn full and the text reads MAX.
    if (info.Evaluation.before != info.MaxEvaluation.before)
    {
      float x = Mathf.Clamp(0.345f * info.Exp.before, 0, DEF_GAUGE_SIZEDELTA_X);
      imgGauge.rectTransform.sizeDelta = new Vector2(x, imgGauge.rectTransform.sizeDelta.y);
      txtExp.text = info.Exp.before.ToString();
    }
    else
    {
      
      imgGauge.rectTransform.sizeDelta = new Vector2(DEF_GAUGE_SIZEDELTA_X, imgGauge.rectTransform.sizeDelta.y);
      txtExp.text = "MAX";
    }

    for (int i = 0; i < txtValues.Length; i++)
    {
      txtValues[i].text = info.GetStatusToIndex(i).before.ToString();
    }

    SetPartsNama(info);
  }

  public void SetPartsNama(UpPartsInfo info)
  {
    // Types 0 to 6 map to fixed part names. Any other value leaves the previous name text as it
    // was.
    switch (MasterBase<m_gear_parts>.Instance.ById(info.PartsId).gear_parts_type)
    {
      case 0: txtPartsName.text = "フロントアーマー"; break;
      case 1: txtPartsName.text = "リアアーマー"; break;
      case 2: txtPartsName.text = "ライトアーマー"; break;
      case 3: txtPartsName.text = "レフトアーマー"; break;
      case 4: txtPartsName.text = "トップアーマー"; break;
      case 5: txtPartsName.text = "エンジン"; break;
      case 6: txtPartsName.text = "タイヤ"; break;
    }
  }

  public void CheckAfterMax(UpPartsInfo info)
  {

    if (info.Evaluation.after == info.MaxEvaluation.after)
    {
      imgGauge.rectTransform.sizeDelta = new Vector2(DEF_GAUGE_SIZEDELTA_X, imgGauge.rectTransform.sizeDelta.y);

      txtExp.text = "MAX";
    }
  }

  public void SetAfter(UpPartsInfo info, System.Action ondone = null)
  {
    float aTime = 0.3f;
    SetSequence(2);
    // The level rose, so the tweens run in this order: experience up to 1000 (full gauge), OnLvUp,
    // then from 0 up to the after value. The final text shows the gain as 1000 + after - before;
    // for example, before 800 and after 200 gives +400.
    if (info.Evaluation.after > info.Evaluation.before)
    {
      sequences[0].Append(
        DOTween.To(n => txtExp.text = n.ToString("N0"), info.Exp.before, 1000, aTime)
      );

      // Join runs the gauge tween alongside the preceding text tween, so both finish together
      // after 0.3 s.
      sequences[0].Join(
        GaugeTween(info.Exp.before, 1000, 0.3f).OnComplete(() => OnLvUp(info))
      );

      sequences[0].Append(
        DOTween.To(n => txtExp.text = n.ToString("N0"), 0, info.Exp.after, aTime).OnComplete(() => txtExp.text = info.Exp.after.ToString() + " (+" + (1000 + info.Exp.after - info.Exp.before).ToString() + ")")
      );
        sequences[0].Join(
          GaugeTween(0, info.Exp.after, 0.3f).OnComplete(() => {
          CheckAfterMax(info);
          if (ondone != null) ondone();
          })
       );
    }
    else
    {
      // Experience is unchanged, so no tween is built and the MAX check and ondone run
      // immediately.
      if (info.Exp.before == info.Exp.after)
      {
        CheckAfterMax(info);
        if (ondone != null) ondone();
      }
      else {
        sequences[0].Append(
          DOTween.To(n => txtExp.text = n.ToString("N0"), info.Exp.before, info.Exp.after, aTime).OnComplete(() => txtExp.text = info.Exp.after.ToString() + " (+" + (info.Exp.after - info.Exp.before).ToString() + ")")
        );

        sequences[0].Join(
          GaugeTween(info.Exp.before, info.Exp.after, 0.3f).OnComplete(() => {
          CheckAfterMax(info);
          if (ondone != null) ondone();
          })
        );
      }

    }
  }

  public Tween GaugeTween(float aBefor, float aAfter, float aTime = 0.3f)
  {
    var x1 = Mathf.Clamp(0.345f * aBefor, 0, DEF_GAUGE_SIZEDELTA_X);
    var x2 = Mathf.Clamp(0.345f * aAfter, 0, DEF_GAUGE_SIZEDELTA_X);
    return DOTween.To(n => imgGauge.rectTransform.sizeDelta = new Vector2(n, imgGauge.rectTransform.sizeDelta.y), x1, x2, aTime);
  }

  /// <summary>
  /// Turning the animator object off before on restarts its level-up animation even when it is
  /// already showing.
  /// </summary>
  public void OnLvUp(UpPartsInfo info)
  {
    OnLevelUp.OnNext(info);
    if (animLvUp.gameObject.activeSelf == true)
      animLvUp.gameObject.SetActive(false);
    animLvUp.gameObject.SetActive(true);

    txtLv.text = "Lv." + (info.Evaluation.after - MasterBase<m_gear_parts>.Instance.ById(info.PartsId)._evaluation).ToString();
    for (int i = 0; i < txtValues.Length; i++)
      txtValues[i].text = GetTxtToUpDate(info.GetStatusToIndex(i)).ToString();
  }

  /// <summary>
  /// Writes the before value in BEFOR_STATUS_COLORCODE. The arrow and the after value in
  /// AFTER_STATUS_COLORCODE are appended only when the value increased; for example, 10 to 12 gives
  /// 10▶12, while 10 to 10 gives just 10.
  /// </summary>
  public StringBuilder GetTxtToUpDate(UpdateData info)
  {
    StringBuilder builder = new StringBuilder();
    builder.AppendFormat("<color=#{0}>{1}</color>", BEFOR_STATUS_COLORCODE, info.before);
    if (info.before < info.after)
    {
      builder.Append(LV_ARROW);
      builder.AppendFormat("<color=#{0}>{1}</color>", AFTER_STATUS_COLORCODE, info.after);
    }
    return builder;
  }

  /// <summary>
  /// Replaces the array with num new empty DOTween sequences. SetAfter calls it with 2 and appends
  /// its tweens to the first.
  /// </summary>
  public void SetSequence(int num)
  {
    sequences = new Sequence[num];
    for (int i = 0; i < sequences.Length; i++)
    {
      sequences[i] = DOTween.Sequence();
    }
  }
  public void CompleteAllSequences()
  {
    foreach (var sequence in sequences)
    {
      sequence.Complete();
    }
  }
}
