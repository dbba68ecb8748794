/*
 * Builds a collection-book screen that lists every master character or gear, grouped into one
 * scroller row per rarity, with owned entries shown alongside unowned placeholders.
 * LoadPreparation fetches the player's owned characters and gears from the server and filters them
 * alongside the master tables. OnLoaded wires the tab and type buttons to two reactive properties
 * whose changes funnel into OnClickTypeButton. OnClickTypeButton builds (and caches per type) a
 * list of RarityContainer objects, updates the owned/total text, and reloads the scroller. The
 * IEnhancedScrollerDelegate methods then read that shared list to size and fill each rarity row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DB.Master;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DataBaseScenePresenter : SceneBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Result shape of the dictionary API call: the player's owned characters and gears, consumed
    /// by LoadPreparation.
    /// </summary>
    public struct LibraryApiInfo
    {
        public List<LibraryCharaInfo> lstCharaInfo;
        public List<LibraryGearInfo> lstGearInfo;
    }

    /// <summary>
    /// One character slot in the book; an owned entry carries level and rank, while an unowned
    /// placeholder keeps level -1 and rank 0.
    /// </summary>
    public class LibraryCharaInfo
    {
        DB.Master.m_character character;
        int rank;
        int level = -1;

        public LibraryCharaInfo(DB.Master.m_character aCharacter, int aLevel, int aRank = 0)
        {
            character = aCharacter;
            level = aLevel;
            rank = aRank;
        }
        public LibraryCharaInfo(DB.Master.m_character aCharacter)
        {
            character = aCharacter;
        }

        public DB.Master.m_character Character{ get { return character; } }
        public int Level{ get { return level; } }
        public int Rank{ get { return rank; } }

        /// <summary>
        /// Returns -1 when no master character is set, so such entries fail the Rarity &gt; 0
        /// filter applied after loading.
        /// </summary>
        public int Rarity
        {
            get{ return (character == null)? -1 : character.rarity; }
        }
    }

    /// <summary>
    /// One gear slot in the book, holding per-part high-quality values and their minimum; a
    /// placeholder built from the gear alone keeps HighQuality at -1.
    /// </summary>
    public class LibraryGearInfo
    {
        DB.Master.m_gear gear;
        KeyValueList<Def.Enum.PartsType, int> lstHighQuality = new KeyValueList<Def.Enum.PartsType, int>();
        int hqMini = -1;

        public LibraryGearInfo(DB.Master.m_gear _gear, KeyValueList<Def.Enum.PartsType, int> _lstHighQuality)
        {
            gear = _gear;
            // Every one of the seven parts is seeded with 0 first, so parts absent from the input
            // count as 0, and the loop below copies only keys already seeded, ignoring any others.
            lstHighQuality[Def.Enum.PartsType.Front] = 0;
            lstHighQuality[Def.Enum.PartsType.Rear] = 0;
            lstHighQuality[Def.Enum.PartsType.Right] = 0;
            lstHighQuality[Def.Enum.PartsType.Left] = 0;
            lstHighQuality[Def.Enum.PartsType.Top] = 0;
            lstHighQuality[Def.Enum.PartsType.Engine] = 0;
            lstHighQuality[Def.Enum.PartsType.Wheel] = 0;
            foreach( KeyValuePair<Def.Enum.PartsType, int> kvp in _lstHighQuality )
            {
                if ( lstHighQuality.ContainsKey(kvp.Key) )
                    lstHighQuality[kvp.Key] = kvp.Value;
            }

            SetHqMini();
        }
        public LibraryGearInfo(DB.Master.m_gear _gear, int _hqFront, int _hqRear, int _hqRight, int _hqleft, int _hqTop, int _hqEngine, int _hqWheel)
        {
            gear = _gear;
            lstHighQuality[Def.Enum.PartsType.Front] = _hqFront;
            lstHighQuality[Def.Enum.PartsType.Rear] = _hqRear;
            lstHighQuality[Def.Enum.PartsType.Right] = _hqRight;
            lstHighQuality[Def.Enum.PartsType.Left] = _hqleft;
            lstHighQuality[Def.Enum.PartsType.Top] = _hqTop;
            lstHighQuality[Def.Enum.PartsType.Engine] = _hqEngine;
            lstHighQuality[Def.Enum.PartsType.Wheel] = _hqWheel;
            SetHqMini();
        }
        public LibraryGearInfo(DB.Master.m_gear _gear)
        {
            gear = _gear;
        }


        public DB.Master.m_gear Gear{ get { return gear; } }
        public int HighQuality{ get { return hqMini; } }

        public int Rarity
        {
            get{ return (gear == null)? -1 : gear.rarity; }
        }

        /// <summary>
        /// Takes the lowest value across all parts as the gear's overall HighQuality; for example,
        /// parts of 3, 1, 4, 2, 5, 3, 2 give 1. It needs the Front key present, which both full
        /// constructors guarantee.
        /// </summary>
        void SetHqMini()
        {
            hqMini = lstHighQuality[Def.Enum.PartsType.Front];
            foreach (KeyValuePair<Def.Enum.PartsType, int> kvp in lstHighQuality)
            {
                if (kvp.Value < hqMini)
                    hqMini = kvp.Value;
            }
        }
    }

    public enum LibraryType
    {
        None = 0,
        Chara,
        Gear,
    }

    /// <summary>
    /// Holds one rarity row of the book for either characters or gears, listing every master entry
    /// of that rarity in id order and counting how many are owned. Entries are split into pages of
    /// five for display.
    /// </summary>
    public class RarityContainer
    {
        int rarity;
        LibraryType libraryType;
        List<LibraryCharaInfo> lstCharaInfo;
        List<LibraryGearInfo> lstGearInfo;
        int pageCellCount = 5;
        int possessionCount;

        /// <summary>
        /// A negative _styleType means all battle styles; otherwise both the owned list and the
        /// master table are narrowed to that battle_style.
        /// </summary>
        public RarityContainer(List<LibraryCharaInfo> _lstCharaInfo, int _rarity, int _styleType = -1)
        {
            rarity = _rarity;
            libraryType = LibraryType.Chara;

            List<LibraryCharaInfo> lstPossessionCharaInfo;
            List<DB.Master.m_character> lstMasterCharaInfo;
            if (_styleType >= 0)
            {
                lstPossessionCharaInfo = _lstCharaInfo.Where(x => x.Rarity == rarity && x.Character.battle_style == _styleType).ToList();
                lstMasterCharaInfo = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.rarity == rarity && x.battle_style == _styleType && x._isEssence == false).ToList();
            }
            else
            {
                lstPossessionCharaInfo = _lstCharaInfo.Where(x => x.Rarity == rarity).ToList();
                lstMasterCharaInfo = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.rarity == rarity && x._isEssence == false).ToList();
            }

            // Ascending master id fixes the display order; owned entries are then matched into
            // this order rather than kept in their server order.
            lstMasterCharaInfo.Sort((a, b) => (a.id - b.id));

            lstCharaInfo = new List<LibraryCharaInfo>();
            foreach (DB.Master.m_character character in lstMasterCharaInfo)
            {
                // Owned entries are matched to master rows with Equals; a master row with no match
                // gets a placeholder, and only matches raise possessionCount.
                LibraryCharaInfo _libCharInfo = lstPossessionCharaInfo.Find(x => x.Character.Equals(character));
                if ( _libCharInfo == null || _libCharInfo.Character == null )
                    _libCharInfo = new LibraryCharaInfo(character);
                else
                    possessionCount++;

                lstCharaInfo.Add(_libCharInfo);
            }
        }

        /// <summary>
        /// Same construction as the character overload, applied to gears; master gears are not
        /// filtered by _isEssence.
        /// </summary>
        public RarityContainer(List<LibraryGearInfo> _lstGearInfo, int _rarity, int _styleType = -1)
        {
            rarity = _rarity;
            libraryType = LibraryType.Gear;

            List<LibraryGearInfo> lstPossessionGearInfo;
            List<DB.Master.m_gear> lstMasterGearInfo;
            if (_styleType >= 0)
            {
                lstPossessionGearInfo = _lstGearInfo.Where(x => x.Rarity == rarity && x.Gear.battle_style == _styleType).ToList();
                lstMasterGearInfo = MasterBase<DB.Master.m_gear>.GetAll(false).Where(x => x.rarity == rarity && x.battle_style == _styleType).ToList();
            }
            else
            {
                lstPossessionGearInfo = _lstGearInfo.Where(x => x.Rarity == rarity).ToList();
                lstMasterGearInfo = MasterBase<DB.Master.m_gear>.GetAll(false).Where(x => x.rarity == rarity).ToList();
            }
            lstMasterGearInfo.Sort((a, b) => (a.id - b.id));

            lstGearInfo = new List<LibraryGearInfo>();
            foreach (DB.Master.m_gear gear in lstMasterGearInfo)
            {
                LibraryGearInfo _libGearInfo = lstPossessionGearInfo.Find(x => x.Gear.Equals(gear));
                if (_libGearInfo == null || _libGearInfo.Gear == null)
                    _libGearInfo = new LibraryGearInfo(gear);
                else
                    possessionCount++;

                lstGearInfo.Add(_libGearInfo);
            }
        }

        public int Rarity{ get { return rarity; } }
        public LibraryType LibraryType{ get{ return libraryType; } }
    
        /// <summary>
        /// Pages of pageCellCount (5) cells, rounded up: 12 entries give ceil(12 / 5) = 3 pages,
        /// and 0 entries give 0.
        /// </summary>
        public int PageCount
        {
            get {
                switch(LibraryType)
                {
                    case LibraryType.Chara:
                        return (int)Math.Ceiling((float)lstCharaInfo.Count / (float)pageCellCount);
                    case LibraryType.Gear:
                        return (int)Math.Ceiling((float)lstGearInfo.Count / (float)pageCellCount);
                }

                return 0;
            }
        }
        public int Count
        {
            get {
                switch(LibraryType)
                {
                    case LibraryType.Chara:
                        return lstCharaInfo.Count;
                    case LibraryType.Gear:
                        return lstGearInfo.Count;
                }

                return 0;
            }
        }
        public int PossessionCount{ get { return possessionCount; } }

        /// <summary>
        /// Pages are 1-based here; a wrong library type or a page outside 1..PageCount yields null.
        /// With 12 entries, page 3 skips 10 and takes the last 2.
        /// </summary>
        public List<LibraryCharaInfo> GetCharaPage(int _page)
        {
            if ( libraryType != LibraryType.Chara )
                return null;

            if ( _page < 1 || PageCount < _page )
                return null;

            return lstCharaInfo.Skip(pageCellCount * (_page-1)).Take(pageCellCount).ToList();
        }
        /// <summary>
        /// Returns every page in order, using a 0-based loop, so element 0 equals GetCharaPage(1).
        /// </summary>
        public List<List<LibraryCharaInfo>> GetAllCharaPage()
        {
            if ( libraryType != LibraryType.Chara )
                return null;

            List<List<LibraryCharaInfo>> lstPageContainer = new List<List<LibraryCharaInfo>>();
            for( int page = 0; page < PageCount; page++ )
            {
                lstPageContainer.Add(lstCharaInfo.Skip(pageCellCount * page).Take(pageCellCount).ToList());
            }
            return lstPageContainer;
        }

        /// <summary>
        /// Gear counterpart of GetCharaPage, with the same 1-based paging and null results.
        /// </summary>
        public List<LibraryGearInfo> GetGearPage(int _page)
        {
            if ( libraryType != LibraryType.Gear )
                return null;
            
            if ( _page < 1 || PageCount < _page )
                return null;
            
            return lstGearInfo.Skip(pageCellCount * (_page-1)).Take(pageCellCount).ToList();
        }
        public List<List<LibraryGearInfo>> GetAllGearPage()
        {
            if ( libraryType != LibraryType.Gear )
                return null;
            
            List<List<LibraryGearInfo>> lstPageContainer = new List<List<LibraryGearInfo>>();
            for( int page = 0; page < PageCount; page++ )
            {
                lstPageContainer.Add(lstGearInfo.Skip(pageCellCount * page).Take(pageCellCount).ToList());
            }
            return lstPageContainer;
        }
    }

    [SerializeField] EnhancedScroller m_scroller;
    [SerializeField] DataBaseCellView m_cellViewPrefab;
    [SerializeField] public GameObject goViewport;

    [SerializeField] List<Button> lstTabButton;
    [SerializeField] List<Button> lstTypeButton;
    [SerializeField] Text txtPossesionCount;
    [SerializeField] Button btnGacha;

    /// <summary>
    /// Highest rarity; OnClickTypeButton builds one container per rarity from this value down to 1.
    /// </summary>
    int maxRarity = 5;

    /// <summary>
    /// Tab 0 shows characters and tab 1 shows gears.
    /// </summary>
    ReactiveProperty<int> currentTabButton = new ReactiveProperty<int>(0);
    /// <summary>
    /// Type index 0 means all battle styles; index n filters to battle_style n - 1.
    /// </summary>
    ReactiveProperty<int> currentTypeButton = new ReactiveProperty<int>(0);
    /// <summary>
    /// The last type chosen on each tab, restored when switching back to that tab.
    /// </summary>
    int currentCharaType = 0;
    int currentGearType = 0;

    /// <summary>
    /// Rows currently shown by the scroller; the delegate methods index into it by dataIndex.
    /// </summary>
    List<RarityContainer> lstRarityContainer;
    /// <summary>
    /// Containers cached per type index, so each tab/type combination is built only once per
    /// screen.
    /// </summary>
    KeyValueList<int, List<RarityContainer>> lstCharaContainers;
    KeyValueList<int, List<RarityContainer>> lstGearContainers;

    List<LibraryCharaInfo> lstCharaInfo;
    List<LibraryGearInfo> lstGearInfo;

    List<DB.Master.m_character> lstCharaMaster;
    List<DB.Master.m_gear> lstGearMaster;


    public override string _uiName { get { return "図鑑"; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.database; } }
    public override HeaderMode _headerMode { get { return HeaderMode.none; } }
    public override bool _showSideMenu { get { return true; } }
    
    public override Action _onClickBack {
        get {return () => {
                SceneMan.Push("HomeNew", null, true, true );
            };
        }
    }
    
    /// <summary>
    /// Detaches the scroller delegate so the scroller no longer calls back into this object, and
    /// disposes both reactive properties, which completes their subscriptions.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        m_scroller.Delegate = null;
        m_cellViewPrefab = null;
        goViewport = null;
        lstTabButton = null;
        lstTypeButton = null;
        txtPossesionCount = null;
        btnGacha = null;
        
        lstRarityContainer = null;
        lstCharaContainers = null;
        lstGearContainers = null;
        lstCharaInfo = null;
        lstGearInfo = null;
        
        lstCharaMaster = null;
        lstGearMaster = null;
        
        if ( currentTabButton != null )
            currentTabButton.Dispose();
        currentTabButton = null;
        if ( currentTypeButton != null )
            currentTypeButton.Dispose();
    }

    /// <summary>
    /// Registers one pending load job, which the success callback marks done; on an API error it
    /// navigates back home instead.
    /// </summary>
    public override void LoadPreparation(object aArgument)
    {
        ++_LoadJob;

        GameApi.DictionaryInfo(data => {
            lstCharaInfo = data.lstCharaInfo;
            lstGearInfo = data.lstGearInfo;

            // Owned lists keep only positive rarities and, for characters, non-essence entries,
            // matching the master filters below so owned and total counts are comparable.
            lstCharaInfo = lstCharaInfo.Where(x => x.Rarity > 0 && x.Character._isEssence == false ).ToList();
            lstGearInfo = lstGearInfo.Where(x => x.Rarity > 0 ).ToList();

            ++_LoadJobDone;
        },
        error => {
            _onClickBack.Invoke();
        });

        // These master lists are only used as denominators in the owned/total text.
        lstCharaMaster = MasterBase<DB.Master.m_character>.GetAll(false).Where(x => x.rarity > 0 && x._isEssence == false).ToList();
        lstGearMaster = MasterBase<DB.Master.m_gear>.GetAll(false).Where(x => x.rarity > 0).ToList();
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone=null)
    {
        base.OnLoaded( aArgument );
        SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.CharacterBook);

        // Created before the subscriptions below because a UniRx ReactiveProperty pushes its
        // current value to a new subscriber at once, which runs OnClickTypeButton immediately.
        lstCharaContainers = new KeyValueList<int, List<RarityContainer>>();
        lstGearContainers = new KeyValueList<int, List<RarityContainer>>();

        // On a tab change, the type property is set to the type last used on that tab. A
        // ReactiveProperty only notifies when its value changes, so when both tabs hold the same
        // type that assignment fires nothing and the rebuild is forced directly.
        currentTabButton.Subscribe(tabIndex => {
            switch(tabIndex)
            {
                case 0:
                    currentTypeButton.Value = currentCharaType;
                break;
                case 1:
                    currentTypeButton.Value = currentGearType;
                break;
            }

            if ( currentCharaType == currentGearType )
                OnClickTypeButton(currentTypeButton.Value);

            for ( int i = 0; i < lstTabButton.Count; i++ )
            {
                lstTabButton[i].SetActiveColor(tabIndex == i);
            }
        });

        currentTypeButton.Subscribe(typeIndex => {
            OnClickTypeButton(typeIndex);
        });

        m_scroller.Delegate = this;
        // Moves the scroller's Container child under goViewport.
        Transform ts = m_scroller.transform.Find("Container");
        if (ts != null)
            ts.transform.SetParent(goViewport.transform);

        for ( int i = 0; i < lstTabButton.Count; i++ )
        {
            // The loop index is passed as the button's argument and handed back as index, so each
            // button sets its own position.
            lstTabButton[i].SetOnClick(i,
            index => {
                Debug.Log( "click tab button index: " + index );
                currentTabButton.Value = index.ToInt();
            });
        }

        for ( int i = 0; i < lstTypeButton.Count; i++ )
        {
            lstTypeButton[i].SetOnClick(i,
            index => {
                Debug.Log( "click type button index: " + index );
                currentTypeButton.Value = index.ToInt();
            });
        }

        btnGacha.SetOnClick(null,
        _ => {
            SceneMan.Push("Gacha", null, true, true );
        });

        // This value is already 0, so it does not notify; the initial display comes from the
        // immediate pushes at subscription time.
        currentTabButton.Value = 0;
    }

    /// <summary>
    /// Rebuilds the displayed rows for the current tab using typeIndex as the style filter, then
    /// reloads the scroller and highlights the chosen type button.
    /// </summary>
    void OnClickTypeButton( int typeIndex )
    {
        switch ( currentTabButton.Value )
        {
            case 0:
                currentCharaType = typeIndex;
                if (!lstCharaContainers.ContainsKey(currentCharaType))
                {
                    lstCharaContainers[currentCharaType] = new List<RarityContainer>();
                    for (int i = maxRarity; i > 0; i--)
                    {
                        // Passing currentCharaType - 1 turns type 0 into style -1, which
                        // RarityContainer treats as all styles; type 2 filters to battle_style 1.
                        lstCharaContainers[currentCharaType].Add(new RarityContainer(lstCharaInfo, i, currentCharaType-1));
                    }
                }

                if ( currentCharaType == 0 )
                {
                    // Shown as owned / total master entries for the chosen style.
                    txtPossesionCount.text = string.Format( "{0} / {1}", lstCharaInfo.Count, lstCharaMaster.Count );
                }
                else
                {
                    txtPossesionCount.text = string.Format("{0} / {1}", lstCharaInfo.Where(x => x.Character.battle_style == currentCharaType - 1).Count(), 
                                                                        lstCharaMaster.Where(x => x.battle_style == currentCharaType-1).Count());
                }

                lstRarityContainer = lstCharaContainers[currentCharaType];
            break;
            case 1:
                currentGearType = typeIndex;
                if (!lstGearContainers.ContainsKey(currentGearType))
                {
                    lstGearContainers[currentGearType] = new List<RarityContainer>();
                    for (int i = maxRarity; i > 0; i--)
                    {
                        RarityContainer rarityContainer = new RarityContainer(lstGearInfo, i, currentGearType-1);
                        // Unlike characters, rarities with no master gear are dropped, so gear
                        // rows can number fewer than maxRarity.
                        if ( rarityContainer.Count == 0 ) continue;
                        lstGearContainers[currentGearType].Add(rarityContainer);
                    }
                }

                if ( currentGearType == 0 )
                {
                    txtPossesionCount.text = string.Format( "{0} / {1}", lstGearInfo.Count, lstGearMaster.Count );
                }
                else
                {
                    txtPossesionCount.text = string.Format("{0} / {1}", lstGearInfo.Where(x => x.Gear.battle_style == currentGearType - 1).Count(), 
                                                                        lstGearMaster.Where(x => x.battle_style == currentGearType-1).Count());
                }

                lstRarityContainer = lstGearContainers[currentGearType];
            break;
        }
        m_scroller.ReloadData();

        for ( int i = 0; i < lstTypeButton.Count; i++ )
        {
            lstTypeButton[i].SetActiveColor(typeIndex == i);
        }
    }

    /// <summary>
    /// Each cell is one rarity row; index 0 is the highest rarity because containers are added from
    /// maxRarity downward.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        DataBaseCellView cellView = scroller.GetCellView(m_cellViewPrefab) as DataBaseCellView;
        cellView.gameObject.SetActive(true);
        cellView.Init(lstRarityContainer[dataIndex]);
        return cellView;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return lstRarityContainer.Count;
    }

    /// <summary>
    /// Row height follows the number of five-cell pages in that rarity.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return m_cellViewPrefab.GetSizeY(lstRarityContainer[dataIndex].PageCount);
    }
}
