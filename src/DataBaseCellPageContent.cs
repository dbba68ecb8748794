/*
 * Fills one page of a database cell. Each DataBaseDataContent slot is initialised from the
 * matching character or gear entry. The page background is then picked by rarity, using the
 * completed variant unless a shown entry has a negative Level or HighQuality.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DataBaseCellPageContent : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> lstSpriteBg = new List<Sprite>(6);
    [SerializeField]
    private List<Sprite> lstSpriteBgComp = new List<Sprite>(6);
    [SerializeField]
    private Image imgBg;
    [SerializeField]
    private List<DataBaseDataContent> lstDataContent = new List<DataBaseDataContent>(5);

    private int rarity;
    private List<DataBaseScenePresenter.LibraryCharaInfo> lstCharaInfo;
    private List<DataBaseScenePresenter.LibraryGearInfo> lstGearInfo;

    /// <summary>
    /// The sprite lists are indexed by rarity, so only values 0 to 5 change the background; any
    /// other rarity leaves the current sprite in place.
    /// </summary>
    private void Init(int aRarity, bool aIsComp)
    {
        rarity = aRarity;
        if (0 <= rarity && rarity <= 5)
        {
            if (aIsComp)
            {
                imgBg.sprite = lstSpriteBgComp[rarity];
            }
            else
            {
                imgBg.sprite = lstSpriteBg[rarity];
            }
        }
    }

    public void Init(List<DataBaseScenePresenter.LibraryCharaInfo> _lstCharaInfo, int _rarity)
    {
        // Starts true, so an empty list still gets the completed background. Entries beyond the
        // slot count are neither shown nor checked. Example: Levels 3, -1, 7 set isComp to false.
        bool isComp = true;

        lstCharaInfo = _lstCharaInfo;
        for (int i = 0; i < lstCharaInfo.Count && i < lstDataContent.Count; i++)
        {
            if (lstCharaInfo[i].Level < 0)
            {
                isComp = false;
            }
            lstDataContent[i].Init(lstCharaInfo[i]);
        }

        Init(_rarity, isComp);
    }

    public void Init(List<DataBaseScenePresenter.LibraryGearInfo> _lstGearInfo, int _rarity)
    {
        // Follows the same rule as the character overload, with HighQuality negative instead of
        // Level negative.
        bool isComp = true;

        lstGearInfo = _lstGearInfo;
        for (int i = 0; i < lstGearInfo.Count && i < lstDataContent.Count; i++)
        {
            if (lstGearInfo[i].HighQuality < 0)
            {
                isComp = false;
            }
            lstDataContent[i].Init(lstGearInfo[i]);
        }

        Init(_rarity, isComp);
    }
}
