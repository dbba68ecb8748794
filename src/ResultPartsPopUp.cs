/*
 * Fills a result popup for one gear part with its icon, type, style, name, HQ, evaluation before
 * and after, and six stat pairs, while spinning and pulsing the level-up badge. Data comes from
 * the UpPartsInfo plus the gear-parts and gear masters. Done runs the callback stored by the last
 * Set.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResultPartsPopUp : MonoBehaviour
{
  [SerializeField] private Text txtPartsName = null;
  [SerializeField] private Text txtLvBefore = null;
  [SerializeField] private Text txtLvAfter = null;
  [SerializeField] private Text[] txtVolueBefore = null;
  [SerializeField] private Text[] txtVolueAfter = null;
  [SerializeField] private Image imgStyle = null;
  [SerializeField] private Image imgPartsType = null;
  [SerializeField] private Image imgParts = null;
  [SerializeField] private Image imgHQ1 = null;
  [SerializeField] private Image imgHQ2 = null;
  [SerializeField] private Sprite[] pType = null;
  [SerializeField] private GameObject goLvUp = null;
  [SerializeField] private HQ hq = null;
  private Action OnDone = null;

  public void Set(UpPartsInfo info, Action ondone = null)
  {
    OnDone = ondone;
    // The badge animation chains three 0.2 s tweens: a full turn, a grow to 1.3 and a shrink back
    // to 1, for 0.6 s in all.
    goLvUp.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.2f, RotateMode.FastBeyond360)
    .OnComplete(() =>
    {
      goLvUp.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f)
      .OnComplete(() =>
      {
        goLvUp.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
      });
    });

    var player_parts = Player.Instance.Parts.Where(x => x.uId == info.PartsUid).FirstOrDefault();
    // A parts uid not found among the player's parts leaves the HQ display as it was.
    if (player_parts != null)
    {
      hq.SetNumber(player_parts.HQ);
    }
    var mParts = MasterBase<DB.Master.m_gear_parts>.Instance.ById(info.PartsId);
    // The gear is found through the part's gear_id, so the icon, style and attribute belong to the
    // part's parent gear.
    var mGear = MasterBase<DB.Master.m_gear>.Instance.ById(MasterBase<DB.Master.m_gear_parts>.Instance.ById(info.PartsId).gear_id);
    SingletonBehaviour<ResourceMan>.i.SetGearPartsIcon(mGear, MasterBase<DB.Master.m_gear_parts>.Instance.ById(info.PartsId).gear_parts_type, 1, imgParts);
    // pType is indexed by the parts type value, so it needs one sprite for each such value in enum
    // order.
    imgPartsType.sprite = pType[(int)mParts._partsType];
    imgStyle.sprite = SingletonBehaviour<ResourceMan>.i.GetAttributeStyleIconSprite((Def.Enum.StyleType)mGear.battle_style, (Def.Enum.Attribute)mGear.attribute);
    txtPartsName.text = mParts._mGear.name + " " + mParts._partsTypeName;

    txtLvBefore.text = info.Evaluation.before + "/" + info.MaxEvaluation.before;
    txtLvAfter.text = info.Evaluation.after + "/" + info.MaxEvaluation.after;

    // Stat rows are fixed by index: 0 HP, 1 attack, 2 defense, 3 mobility, 4 conversion, 5 luck.
    // Both text arrays therefore need six entries.
    txtVolueBefore[0].text = info.Hp.before.ToString();
    txtVolueAfter[0].text = info.Hp.after.ToString();

    txtVolueBefore[1].text = info.Attack.before.ToString();
    txtVolueAfter[1].text = info.Attack.after.ToString();

    txtVolueBefore[2].text = info.Def.before.ToString();
    txtVolueAfter[2].text = info.Def.after.ToString();

    txtVolueBefore[3].text = info.Mobility.before.ToString();
    txtVolueAfter[3].text = info.Mobility.after.ToString();

    txtVolueBefore[4].text = info.Conversion.before.ToString();
    txtVolueAfter[4].text = info.Conversion.after.ToString();

    txtVolueBefore[5].text = info.Luck.before.ToString();
    txtVolueAfter[5].text = info.Luck.after.ToString();
  }

  public void Done()
  {
    if (OnDone != null)
    {
      OnDone();
    }
  }
}
