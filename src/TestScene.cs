/*
 * Runs a setup chain on Start. It downloads the master SQLite data, updates all asset bundle info,
 * requests the Anime bundle category and starts the download, then invokes the callback passed to
 * DebugMode. Start passes an empty callback, and EmblemTest has no body.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TestScene : MonoBehaviour
{
    [SerializeField]
    private Image _testImgae;
    
    [Button("EmblemTest")]
    public int emblemTest;
    private static Action fyu;
    public int backId = 1;
    public int backRare = 1;
    public int logo = 1;
    // Start is called before the first frame update
    void Start()
    {
        DebugMode(() =>
        {
        });
    }

    /// <summary>
    ///エンブレムテストインスペクターのボタンタップで呼び出す
    /// </summary>
    public void EmblemTest()
    {
    }
    
    void DebugMode(Action callback)
    {
        // Each step starts only inside the completion callback of the step before it, so the order
        // is strict.
        SingletonBehaviour<MasterMan>.i.DownLoadMasterSqlite(() =>
        {
            SingletonBehaviour<AssetBundleMan>.i.UpdateAssetBundleInfoAll(() =>
            {
                SingletonBehaviour<AssetBundleMan>.i.DownloadReqByCategory(Def.Enum.ABCategory.Anime);
                SingletonBehaviour<AssetBundleMan>.i.StartDownload(() =>
                {
                    // The null-conditional call lets DebugMode accept a null callback.
                    callback?.Invoke();
                });
            });
        });
    }
}
