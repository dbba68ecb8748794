using System;
using DB.Master;
using UniRx;
using UnityEngine;

/// <summary>
/// The title scene: logs in, brings the master up to date, updates the asset-bundle info, then
/// goes on to the tutorial's step while one is on, else to the home.
/// </summary>
public class TitleScenePresenter : SceneBehaviour
{
    public override HeaderMode _headerMode { get { return HeaderMode.none; } }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        Login();
    }

    private void Login()
    {
        GameApi.Login(() =>
        {
            if (GameMaster.SqliteLocalFilePath != GameMaster.SqliteRemoteFilePath)
            {
                SingletonBehaviour<MasterMan>.i.DownLoadMasterSqlite(UpdateAssetBundleInfo);
            }
            else
            {
                MasterDataBase.LoadAll();
                UpdateAssetBundleInfo();
            }
        }, msg =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", msg, "リトライ", pop =>
            {
                pop.Close(0.2f);
                Login();
            });
        });
    }

    private void UpdateAssetBundleInfo()
    {
        AssetBundleMan.PrepareAssetBundleFolder();
        SingletonBehaviour<AssetBundleMan>.i.UpdateAssetBundleInfoAll(() =>
        {
            // A new user (no step yet) starts the first-play tutorial; one in it goes on at the saved step.
            if (TutorialMan.CheckTutorial())
            {
                TutorialMan.TutorialAction();
            }
            else
            {
                GoHomeOrLoginBonus();
            }
        });
    }

    /// <summary>
    /// Opens the home, or first the login bonus screen when the login granted one: its days from
    /// m_login_bonus, today's marked; a tap on it goes on to the home. The bonus is shown once.
    /// </summary>
    public static void GoHomeOrLoginBonus()
    {
        LoginBonusInfo lInfo = GameApi.LoginBonus;
        if (lInfo == null)
        {
            SceneMan.Push("HomeNew");
            return;
        }
        GameApi.LoginBonus = null;
        LoginBonus lBonus = Instantiate(Resources.Load<GameObject>("Prefab/LoginBonus")).GetComponent<LoginBonus>();
        lBonus.Initalize(MasterBase<m_login_bonus>.GetAll());
        lBonus.SetEvent(lInfo.day);
        lBonus.OnEnd.Take(1).Subscribe(_ =>
        {
            Destroy(lBonus.gameObject);
            SceneMan.Push("HomeNew");
        });
    }
}
