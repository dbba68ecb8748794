/*
 * Scene presenter for the bazaar screen: it supplies the header, side-menu and back-button
 * settings that the SceneBehaviour base reads. It tracks which sub-screen is shown in a shared
 * ReactiveProperty. Other components reach it through the static Instance set in Start and update
 * _screenType as the user moves between screens, so the back button can undo the last step.
 */
using UnityEngine;
using UniRx;
using DB.Master;

public class BazaarScenePresenter : SceneBehaviour
{
    public override string _uiName
    {
        get { return "図鑑"; }
    }

    public override HeaderMode _headerMode
    {
        get { return HeaderMode.common; }
    }

    public override bool _showSideMenu
    {
        get { return true; }
    }

    public override SideMenuCategory _sideMenuCategory
    {
        get { return SideMenuCategory.bazzar; }
    }

    public override System.Action _onClickBack
    {
        get { return new System.Action(this.BackBtn); }
    }

    /// <summary>
    /// BackButton用処理
    /// </summary>
    private void BackBtn()
    {
        Debug.Log("BackBtn:"+_screenType.Value);
        // Each state steps back one level: Top and BazaarList leave for the HomeNew scene,
        // SelectParts swaps back to the parts canvas, and the two popup states close popups and
        // return to SelectParts; any other value does nothing.
        switch (_screenType.Value) {
            // ホームに戻る
            case ScreenType.Top:
                SceneMan.Replace("HomeNew");
                break;
            case ScreenType.BazaarList:
                SceneMan.Replace("HomeNew");
                break;
            case ScreenType.SelectParts:
                cvsParts.gameObject.SetActive(true);
                cvsSelect.gameObject.SetActive(false);
                _screenType.Value = ScreenType.BazaarList;
                break;
            case ScreenType.SelectPartsPop:
                PopUpMan.CloseAll();
                _screenType.Value = ScreenType.SelectParts;
                break;
            case ScreenType.BuyStone:
                PopUpMan.CloseLast();
                _screenType.Value = ScreenType.SelectParts;
                break;

        }
    }

    /// <summary>
    /// Assigned in Start, so it is null until this scene's Start has run.
    /// </summary>
    public static BazaarScenePresenter Instance;

    public ReactiveProperty<ScreenType> _screenType = new ReactiveProperty<ScreenType>();

    void Start()
    {
        SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.ItemShop);
        Instance = this;
        _screenType.Subscribe(a => 
        {
            Debug.Log("type:" + a);

        }).AddTo(this);
        cvsParts.gameObject.SetActive(true);
    }

    [SerializeField]
    private Canvas cvsParts;
    [SerializeField]
    private Canvas cvsSelect;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Also closes the bazaar connection manager that PictureBookCell opens, when the scene
        // goes away.
        BazaarPhoenixMgr.Instance.SelfClose();
    }
}
