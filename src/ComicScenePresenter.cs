using DB.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The story comic scene's presenter: the comics by name, and opening one. The scene argument is
/// the ComicType; its m_comic row (comic_type) names the comic's prefab, whose pages the manager
/// plays with the scene's page buttons. Going on from the last page, or the skip button, ends the
/// comic: a running tutorial goes on to its next step, else the scene before opens again.
/// </summary>
public class ComicScenePresenter : SceneBehaviour
{
    public enum ComicType
    {
        Opening,
        Opening2,
        InputName,
        BeforGacha,
        Comic12,
        AfterQuest,
        Comic13,
        Comic15,
        Comic16,
        Comic29,
        Comic_ReleaseGuild,
        Comic_Garage,
        Comic_AfterEventTower_1001,
    }

    /// <summary>
    /// A comic to show and the scene (with its argument) to go back to afterwards.
    /// </summary>
    public class ToComicData
    {
        public ComicType comicType;
        public string backSceneName;
        public string backSceneArgument;

        public ToComicData(ComicType aType, string aBackSceneName, string aBackSceneArgument)
        {
            comicType = aType;
            backSceneName = aBackSceneName;
            backSceneArgument = aBackSceneArgument;
        }
    }

    public static void StartComic(ToComicData aData)
    {
        SceneMan.Push("Comic", aData);
    }

    public static ComicScenePresenter Instance;

    public Button _pageAdvanceButton;
    public Button _pageBackButton;
    public Button _allSkipButton;

    public ComicProduction_Manager _manager;

    bool _isEnd;

    public override HeaderMode _headerMode { get { return HeaderMode.none; } }

    /// <summary>
    /// Opens the comic scene with that comic.
    /// </summary>
    public static void StartComic(ComicType aType)
    {
        SceneMan.Push("Comic", aType);
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        base.OnDestroy();
    }

    public override void LoadPreparation(object aArgument)
    {
        // The typed console's push hands the comic's name; the tower map a ToComicData.
        var type = aArgument is ComicType ? (ComicType)aArgument : aArgument is ToComicData ? ((ToComicData)aArgument).comicType : (ComicType)System.Enum.Parse(typeof(ComicType), aArgument.ToString());
        var comic = m_comic.Find(x => x.comic_type == (int)type);
        _manager = Instantiate(Resources.Load<GameObject>("Comic/" + comic.comic_prefab_name), transform, false).GetComponent<ComicProduction_Manager>();
        _pageAdvanceButton.SetOnClick(null, _ =>
        {
            if (_manager.m_currentPageNum >= _manager.m_pageList.Length - 1)
            {
                EndComic();
            }
            else
            {
                _manager.AdvancePage();
            }
        });
        _pageBackButton.SetOnClick(null, _ => _manager.BackPage());
        _allSkipButton.SetOnClick(null, _ => EndComic());
    }

    public override void OnLoaded(object aArgument, System.Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        _manager.Initialize(_pageAdvanceButton, _pageBackButton, () => _manager.AnimationStart(0));
    }

    public void SetAdvanceButton(bool aActive)
    {
        _pageAdvanceButton.gameObject.SetActive(aActive);
    }

    public void SetBackButton(bool aActive)
    {
        _pageBackButton.gameObject.SetActive(aActive);
    }

    public void DisableAllSkipButton()
    {
        _allSkipButton.gameObject.SetActive(false);
    }

    void EndComic()
    {
        if (_isEnd)
        {
            return;
        }
        _isEnd = true;
        if (TutorialMan.CheckTutorial())
        {
            TutorialMan.NextTutorial();
        }
        else
        {
            SceneMan.Pop();
        }
    }
}
