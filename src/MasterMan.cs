using System;
using System.IO;
using DB.Master;
using UnityEngine;

/// <summary>
/// Keeps the local master SQLite in step with the one the login named, and loads its tables.
/// </summary>
public class MasterMan : SingletonBehaviour<MasterMan>
{
    /// <summary>
    /// Downloads the remote master unless it is already on this device (the folder is cleared
    /// first, so only the newest master stays), makes it the local one, then loads every table.
    /// A failed download offers a retry.
    /// </summary>
    public void DownLoadMasterSqlite(Action aOnDone)
    {
        if (File.Exists(GameMaster.SqliteRemoteFilePath))
        {
            UseRemote(aOnDone);
            return;
        }
        WWW www = new WWW(GameApiBase.MasterSqliteUrl);
        this.WaitUntil(() => www.isDone, () =>
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("master download error : " + www.error);
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "マスターデータの取得に失敗しました。", "リトライ", pop =>
                {
                    pop.Close(0.2f);
                    DownLoadMasterSqlite(aOnDone);
                });
                return;
            }
            DB.SQLiteMgr.CloseALL();
            if (Directory.Exists(GameMaster.SqliteDirPath))
            {
                Directory.Delete(GameMaster.SqliteDirPath, true);
            }
            Directory.CreateDirectory(GameMaster.SqliteDirPath);
            File.WriteAllBytes(GameMaster.SqliteRemoteFilePath, www.bytes);
            UseRemote(aOnDone);
        });
    }

    private void UseRemote(Action aOnDone)
    {
        GameMaster.SqliteLocalName = GameMaster.SqliteRemoteName;
        GameMaster.SqliteLocalVersion = GameMaster.SqliteRemoteVersion;
        GameMaster.GameSqlitePath = string.Empty;
        GameMaster.Instance.OpenSqliteMaster();
        MasterDataBase.LoadAll();
        aOnDone();
    }
}
