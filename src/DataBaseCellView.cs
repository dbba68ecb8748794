/*
 * Builds one scroller cell for a rarity group. It clears page objects left from earlier use of the
 * cell and sets the header and possession sprites and the owned/total count. Then it instantiates
 * and initialises one page-content prefab per page of characters or gear. GetSizeY gives the
 * height to reserve for a given page count, and OnDestroy drops the references the component
 * holds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Linq;

public class DataBaseCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private List<Sprite> lstSpriteHeader = new List<Sprite>(6);
    [SerializeField]
    private List<Sprite> lstSpritePossesionBg = new List<Sprite>(6);
    [SerializeField]
    private Image imgHeader;
    [SerializeField]
    private Image imgPossesionBg;
    [SerializeField]
    private Text txtCount;
    [SerializeField]
    private GameObject goPageContentPrefab;
    [SerializeField]
    private GameObject goContents;

    private DataBaseScenePresenter.RarityContainer container;

    private void OnDestroy()
    {
        lstSpriteHeader     = null;
        lstSpritePossesionBg= null;
        imgHeader           = null;
        imgPossesionBg      = null;
        txtCount            = null;
        goPageContentPrefab = null;
        goContents          = null;
        container           = null;
    } 

    public void Init(DataBaseScenePresenter.RarityContainer _container)
    {
        container   = _container;

        // Scroller cells are reused, so pages created by a previous Init are destroyed first.
        // Unity's Destroy is deferred to the end of the frame, so the old children still exist
        // during the rest of this call.
        List<DataBaseCellPageContent> contents = goContents.GetComponentsInChildren<DataBaseCellPageContent>().ToList<DataBaseCellPageContent>();
        foreach (var cont in contents)
        {
            Destroy(cont.gameObject);
        }

        // Only rarity 0 to 5 indexes the sprite lists; outside that range the previous header and
        // background sprites stay.
        if (0 <= container.Rarity && container.Rarity <= 5)
        {
            imgHeader.sprite        = lstSpriteHeader[container.Rarity];
            imgPossesionBg.sprite   = lstSpritePossesionBg[container.Rarity];
        }
        // Example: 3 owned out of 12 shows "3 / 12".
        txtCount.text = string.Format("{0} / {1}", container.PossessionCount, container.Count);

        // Any LibraryType other than Chara or Gear leaves the cell with no pages.
        switch (container.LibraryType)
		{
		case DataBaseScenePresenter.LibraryType.Chara:
            var charaContainer = container.GetAllCharaPage();
            foreach (var lstCharaInfo in charaContainer)
            {
                GameObject contentsObj = Instantiate(goPageContentPrefab, goContents.transform);
                // Activating each copy makes it visible even if the prefab asset itself is stored
                // inactive.
                contentsObj.SetActive(true);
                DataBaseCellPageContent cellContent = contentsObj.GetComponent<DataBaseCellPageContent>();
                cellContent.Init(lstCharaInfo, container.Rarity);
            }
			break;

		case DataBaseScenePresenter.LibraryType.Gear:
            var gearContainer = container.GetAllGearPage();
            foreach (var lstGearInfo in gearContainer)
            {
                GameObject contentsObj = Instantiate(goPageContentPrefab, goContents.transform);
                contentsObj.SetActive(true);
                DataBaseCellPageContent cellContent = contentsObj.GetComponent<DataBaseCellPageContent>();
                cellContent.Init(lstGearInfo, container.Rarity);
            }
			break;
		}
    }

    /// <summary>
    /// Height is the header height plus the prefab height times pageCount; for example, a header of
    /// 40 and pages of 200 with 3 pages gives 640. It reads sizeDelta, which matches the drawn size
    /// only when the rect is not stretched by its anchors.
    /// </summary>
    public float GetSizeY(int pageCount)
    {
        var sizeHeader = imgHeader.rectTransform.sizeDelta;
        var prefabRect = goPageContentPrefab.GetComponent<RectTransform>();
        var prefabSizeY = prefabRect.sizeDelta.y;
        return sizeHeader.y + prefabSizeY * pageCount;
    }
}
