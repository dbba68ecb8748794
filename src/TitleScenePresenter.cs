using System;
using DB.Master;
using UnityEngine;

/// <summary>
/// The title scene: logs in, brings the master up to date, updates the asset-bundle info, then
/// goes on to the home.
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
        SingletonBehaviour<AssetBundleMan>.i.UpdateAssetBundleInfoAll(GoHomeOrLoginBonus);
    }

    /// <summary>
    /// Opens the home. The login bonus screen (LoginBonus) is not built yet, so a due bonus also
    /// goes home.
    /// </summary>
    public static void GoHomeOrLoginBonus()
    {
        SceneMan.Push("HomeNew");
    }
}
