/*
 * Shows one library entry, either a character or a gear. For owned entries it activates the icon,
 * sets the detail button and decides completion. Each public Init fills the shared fields id,
 * rarity and isComplete, and the private Init then applies them to the ID label, complete mark and
 * frame. If the Character or Gear is null, rarity stays at its initial -2 and the entry gets the
 * "none" frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DB;
using DB.Master;

public class DataBaseDataContent : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> lstSpriteRarityFrame = new List<Sprite>(6);
    [SerializeField]
    private List<Sprite> lstSpriteRarityFrameComp = new List<Sprite>(6);
    [SerializeField]
    private Sprite spriteBlankFrame;
    [SerializeField]
    private Sprite spriteNoneFrame;

    [SerializeField]
    private Image imgFrame;
    [SerializeField]
    private Button btnDetail;

    [SerializeField]
    private GameObject goId;
    [SerializeField]
    private Text txtId;

    [SerializeField]
    private UISysMCharaRoot charaIcon;
    [SerializeField]
    private UISysMGearRoot gearIcon;

    [SerializeField]
    private Image imgComplete;

    private DataBaseScenePresenter.LibraryCharaInfo charaInfo;
    private DataBaseScenePresenter.LibraryGearInfo gearInfo;
    private int id;
    private bool isComplete;
    /// <summary>
    /// -2 means no data, -1 means not owned, and 0 to 5 are rarities; SetFrameSprite switches on
    /// these values.
    /// </summary>
    private int rarity = -2;

    public void Init(DataBaseScenePresenter.LibraryCharaInfo _charaInfo)
    {
        charaInfo = _charaInfo;
        if (charaInfo.Character != null)
        {
            id = charaInfo.Character.id;
            // Only a Level above 0 counts as owned; 0 or below gets the blank frame and no icon or
            // detail handler.
            if (charaInfo.Level > 0)
            { // 取得済み
                charaIcon.gameObject.SetActive(true);

                rarity = charaInfo.Rarity;

                // Only Level exactly 50 marks the entry complete; Level 49 keeps the normal rarity
                // frame.
                if (charaInfo.Level == 50)
                { // MAX LEVEL
                    isComplete = true;
                }
                else
                {
                    isComplete = false;
                }

                charaIcon._data = charaInfo.Character;

                // Character Detail Dialog
                btnDetail.SetOnClick( _ => 
                {
                    // The handler reads the charaInfo and id fields at click time, so a later Init
                    // on this component changes what it opens.
                    var c = new TChara();
                    c.Id    = this.id;
                    // When Rank is 0 it is derived as ceil(Level / 10): Level 35 gives rank 4,
                    // Level 50 gives rank 5.
                    c.Rank  = charaInfo.Rank != 0 ? charaInfo.Rank : ((int)Math.Ceiling(charaInfo.Level / 10.0));
                    c.Lv    = charaInfo.Level;
                    // Exp is set to the required_exp of the master experience row for this rarity
                    // and level.
                    c.Exp   = m_character_exp.GetMCharacterExpByLv(charaInfo.Rarity, charaInfo.Level).required_exp;
                    PopUpMan.i.ShowCharaDetail(c, null);
                });
            }
            else
            {
                rarity = -1;
            }
        }

        Init();
    }

    public void Init(DataBaseScenePresenter.LibraryGearInfo _gearInfo)
    {
        gearInfo = _gearInfo;
        if (gearInfo.Gear != null)
        {
            id = gearInfo.Gear.id;
            // Gear counts as owned from HighQuality 0 upward, unlike characters, which need a
            // Level above 0. HighQuality exactly 20 marks it complete.
            if (gearInfo.HighQuality >= 0)
            {
                gearIcon.gameObject.SetActive(true);

                rarity = gearInfo.Rarity;

                if (gearInfo.HighQuality == 20)
                {// MAX QUALITY
                    isComplete = true;
                }
                else
                {
                    isComplete = false;
                }

                gearIcon._data = gearInfo.Gear;

                btnDetail.SetOnClick( _ => 
                {
                    // Reads the gearInfo field at click time, so it follows the most recent Init.
                    PopUpMan.i.ShowGearModelDetail(gearInfo.Gear);
                });
            }
            else
            {
                rarity = -1;
            }
        }

        Init();
    }

    private void Init()
    {
        // The ID label appears only for positive ids; for example, id 7 shows "No.0007". Nothing
        // here deactivates goId again.
        if (id > 0)
        {
            goId.SetActive(true);
            txtId.text = string.Format("No.{0:D4}", id);
        }

        imgComplete.gameObject.SetActive(isComplete);

        SetFrameSprite();
    }

    private void SetFrameSprite()
    {
        // -1 gives the blank frame; 0 to 5 give the rarity frame, using the completed variant when
        // isComplete is set; anything else, including the initial -2, gives the "none" frame.
        switch (rarity)
        {
            case -1:
                imgFrame.sprite = spriteBlankFrame;
                break;

            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                if (isComplete)
                {
                    imgFrame.sprite = lstSpriteRarityFrameComp[rarity];
                }
                else
                {
                    imgFrame.sprite = lstSpriteRarityFrame[rarity];
                }
                break;

            default:
                // 絶対おかしい。
                imgFrame.sprite = spriteNoneFrame;
                break;
        }
    }
}
