/*
 * Keeps a per-category catalogue of downloadable asset bundles, downloads missing ones one at a
 * time, saves them under the app's persistent data folder and loads them into memory.
 * UpdateAssetBundleInfoAll, or its coroutine twin, fetches a path token and then a version list
 * from the server. It fills _ABCategoryDic with one ABInfo per listed bundle and deletes local
 * files the list no longer names; that catalogue must exist before any download request or load
 * call. The DownloadReq methods stage ABInfo entries in _DownloadReqList, and StartDownload hands
 * them to a new AssetbundleDownloader, whose byte counts the manager sums for its progress
 * properties. While _SaveLaterF is set, finished downloads are parked in _SaveFileLaterList
 * instead of written, and SaveLaterFile writes them afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Security.Cryptography;
using Def.Enum;

/// <summary>
/// Singleton component through which ABInfo and the downloaders reach shared state such as _Log,
/// _SaveLaterF, _SaveFileLaterList and _AOList via SingletonBehaviour&lt;AssetBundleMan&gt;.i.
/// </summary>
public class AssetBundleMan : SingletonBehaviour<AssetBundleMan>
{
    /// <summary>
    /// When true, the ABInfo and load methods write progress and error messages to the Unity log;
    /// no other behaviour depends on it.
    /// </summary>
    public bool _Log;

    /// <summary>
    /// Version segment placed in every server address built in the Server region, right after the
    /// platform folder.
    /// </summary>
    public string _AsstbundleVersion;
    /// <summary>
    /// Last value passed to Pause.
    /// </summary>
    public bool _Pause;

    [Button("SetSaveLater")]
    public int _SetSaveLater;
    /// <summary>
    /// While true, ABInfo.SaveFile parks each finished download in _SaveFileLaterList and reports
    /// success without touching disk; SaveLaterFile clears it before writing the parked files.
    /// </summary>
    public bool _SaveLaterF;
    [Button("SaveLater")]
    public int _SaveLater;

    /// <summary>
    /// Downloads whose bytes are still held in their WWWEx, waiting for SaveLaterFile; SaveFile
    /// disposes a request only after its file is verified, so the bytes stay available until then.
    /// </summary>
    private List<AssetBundleMan.ABCategoryInfo.ABInfo> _SaveFileLaterList = new List<AssetBundleMan.ABCategoryInfo.ABInfo>();
    /// <summary>
    /// Fraction of the deferred save finished, updated by StartSaveLater; it starts at 1 so that it
    /// reads as complete before any deferred save has run.
    /// </summary>
    private float _SaveFileProgress = 1f;

    #region Binary Load
    /// <summary>
    /// Reads the whole file into memory, hashes it with MD5 and passes the digest to aOnDone as
    /// lowercase hex without separators. Any exception, such as a file that cannot be opened, is
    /// logged and the whole call is repeated one frame later, so aOnDone may run synchronously or
    /// in a later frame, and only once a read has succeeded.
    /// </summary>
    public static void GetMD5Hash(string aPath, System.Action<string> aOnDone)
    {
        var md5 = MD5.Create();
        string md5Hash;

        try
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(aPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, (int)fs.Length);
                    stream.Write(data, 0, (int)fs.Length);
                    byte[] hash = md5. ComputeHash(stream.GetBuffer());

                    // BitConverter yields upper-case pairs joined by dashes, e.g. "0A-FF";
                    // removing the dashes and lowering gives "0aff", the form CheckFile compares
                    // against _MD5Hash.
                    md5Hash = System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();

                    md5 = null;
                }
            }
        }
        catch(System.Exception ex)
        {
            Debug.Log(ex);

            // Retries with the same path and callback after one frame instead of reporting the
            // failure to the caller.
            CoroutineMngr.WaitForFrames(1, () => GetMD5Hash(aPath, aOnDone));

            return;
        }

        aOnDone(md5Hash);
    }
    #endregion AssetBundle_Base

    #region LocalChunk
    /// <summary>
    /// Creates the root folder and one subfolder per entry of _allCategoryList, named by the
    /// category's enum name. CheckFile reports folder_error for a missing category folder, and
    /// SaveFile's FileStream cannot create a file in a folder that does not exist, so this must run
    /// before downloads are saved.
    /// </summary>
    public static void PrepareAssetBundleFolder()
    {
        if (!Directory.Exists(LocalAssetBundlePath()))
        {
            Directory.CreateDirectory(LocalAssetBundlePath());
        }

        for (int i = 0; i < _allCategoryList.Count; i++)
        {
            var lCate = _allCategoryList[i];

            if (!Directory.Exists(LocalAssetBundlePathByCategory(lCate)))
            {
                Directory.CreateDirectory(LocalAssetBundlePathByCategory(lCate));
            }
        }
    }

    /// <summary>
    /// Records the flag and forwards it to every active downloader, which in turn pauses or resumes
    /// each ABInfo in its downloading list.
    /// </summary>
    public void Pause(bool aPause)
    {
        _Pause = aPause;

        for (int i = 0; i < _DownloaderList.Count; i++)
        {
            _DownloaderList[i].Pause(aPause);
        }
    }

    /// <summary>
    /// Only sets the flag; downloads that finish afterwards are parked in memory until
    /// SaveLaterFile runs.
    /// </summary>
    public void SetSaveLater()
    {
        _SaveLaterF = true;
    }

    /// <summary>
    /// Shows the short loading tips and writes all parked files with an empty completion callback.
    /// </summary>
    private void SaveLater()
    {
        SingletonBehaviour<LoadingMan>.i.ShowShortLoadingTips(true, null,false);
        SaveLaterFile(() => { });
    }

    /// <summary>
    /// True while parked downloads are waiting to be written.
    /// </summary>
    public bool _saveLaterFileExist
    {
        get
        {
            return (_SaveFileLaterList.Count != 0);
        }
	}

    public float _saveFileProgress
    {
        get
        {
            return _SaveFileProgress;
		}
	}

    /// <summary>
    /// Writes every parked download to disk. Downloaders are paused for the duration and resumed by
    /// StartSaveLater once the parked list is empty. _SaveLaterF has to be cleared before the first
    /// SaveFile call, because SaveFile checks it and would otherwise put each entry straight back
    /// into _SaveFileLaterList. Entries whose write fails collect in _RetryList and are downloaded
    /// again, and aOnSaveSuccess runs after that download or, with no failures, as soon as saving
    /// ends.
    /// </summary>
    public void SaveLaterFile(System.Action aOnSaveSuccess)
    {
        // Resetting the cached total makes _saveFileSize compute it again from the parked list.
        _SaveLaterTotalSize = 0;

        this.Pause(true);

        _SaveLaterF = false;

        // Total bytes of all parked entries, fixed at the start so progress can be measured
        // against it while the list shrinks.
        long lTotalSize = 0;

        for (int i = 0; i < _SaveFileLaterList.Count; i++)
        {
            lTotalSize += _SaveFileLaterList[i]._FileSize;
        }

        StartSaveLater((progress) => { _SaveFileProgress = progress; },
                       lTotalSize,
                       () => 
                       {
                           // An empty retry list means every write passed its check; otherwise the
                           // failed entries are downloaded again before aOnSaveSuccess runs.
                           if (_RetryList.Count == 0)
                           {
                               aOnSaveSuccess();
                           }
                           else
                           {
                               SingletonBehaviour<AssetBundleMan>.i.StartDownload(aOnSaveSuccess,null, _RetryList);
                           }
                       });
        
    }

    /// <summary>
    /// ABInfo entries whose deferred write failed; SaveLaterFile hands them to StartDownload once
    /// saving ends.
    /// </summary>
    private List<AssetBundleMan.ABCategoryInfo.ABInfo> _RetryList = new List<AssetBundleMan.ABCategoryInfo.ABInfo>();





    /// <summary>
    /// Writes parked entries one per step and recurses through a one-frame wait between files.
    /// Progress is 1 minus the bytes still parked over aTotalSize, measured after the current entry
    /// left the list: with 10 MB total and 4 MB still parked it reports 0.6, and the last file
    /// reports 1. The empty-list case ends the recursion.
    /// </summary>
    private void StartSaveLater(System.Action<float> aOnProgress, long aTotalSize,System.Action aSaveAllDone)
    {
        if (_SaveFileLaterList.Count == 0)
        {
            // The completion callback runs first, then the downloaders paused by SaveLaterFile are
            // resumed.
            aSaveAllDone();

            this.Pause(false);

            return;
        }

        // Takes the next parked entry with the list's Dequeue extension; the remaining-size sum
        // below is taken over what is left in the list.
        var lABI = _SaveFileLaterList.Dequeue<AssetBundleMan.ABCategoryInfo.ABInfo>();

        // _SaveLaterF is false by now, so SaveFile writes to disk and reports whether the written
        // file passed its check.
        lABI.SaveFile((saved) =>
        {
            if(!saved)
            {
                _RetryList.Add(lABI);
            }

            long lRestSize = 0;

            for (int i = 0; i < _SaveFileLaterList.Count; i++)
            {
                lRestSize += _SaveFileLaterList[i]._FileSize;
            }

            // Division in double avoids integer truncation of the byte counts.
            aOnProgress(1f - (float)((double)lRestSize / (double)aTotalSize));

            // The one-frame wait starts the next save on a later frame rather than deeper in the
            // current call stack.
            CoroutineMngr.WaitForFrames(1, () => StartSaveLater(aOnProgress,aTotalSize,aSaveAllDone));
        });
    }

    #endregion LocalChunk

    #region Asset Bundle Loader
    #endregion AssetBundle_Loader

    /// <summary>
    /// Owns one batch of ABInfo entries and downloads them strictly one after another.
    /// _AllDownloadList holds the whole batch for size totals, _DownloadReqList the entries not yet
    /// started and _DownloadingList the entry in flight. An entry belongs to one downloader at a
    /// time, because StartDownload takes it out of its previous owner's batch and queue. When the
    /// last entry finishes, _AllDownloadList is emptied, so every total falls to zero.
    /// </summary>
    public class AssetbundleDownloader
    {
        /// <summary>
        /// Whole batch, used only for size totals; emptied when the batch completes.
        /// </summary>
        private List<ABCategoryInfo.ABInfo> _AllDownloadList = new List<ABCategoryInfo.ABInfo>();
        /// <summary>
        /// Entries not yet started, consumed one per finished download by StartDownloadSubSub.
        /// </summary>
        private List<ABCategoryInfo.ABInfo> _DownloadReqList = new List<ABCategoryInfo.ABInfo>();
        /// <summary>
        /// Entry currently downloading; _cur sums its partially received bytes.
        /// </summary>
        private List<ABCategoryInfo.ABInfo> _DownloadingList = new List<ABCategoryInfo.ABInfo>();

        /// <summary>
        /// Bytes of the whole batch, including entries that were already on disk.
        /// </summary>
        public long _total
        {
            get
            {
                long rSum = 0;

                for (int i = 0; i < _AllDownloadList.Count; i++)
                {
                    rSum += _AllDownloadList[i]._FileSize;
                }

                return rSum;
            }
        }

        /// <summary>
        /// Bytes of entries already present or whose download has completed; with 3 MB present, 2
        /// MB downloaded and 5 MB pending it returns 5 MB.
        /// </summary>
        public long _done
        {
            get
            {
                long rSum = 0;

                for (int i = 0; i < _AllDownloadList.Count; i++)
                {
                    if (_AllDownloadList[i]._Have || _AllDownloadList[i]._Downloaded)
                    {
                        rSum += _AllDownloadList[i]._FileSize;
                    }
                }

                return rSum;
            }
        }

        /// <summary>
        /// Bytes of batch entries whose file has passed CheckFile, excluding entries that are
        /// downloaded but not yet verified.
        /// </summary>
        public long _have
        {
            get
            {
                long rSum = 0;

                for (int i = 0; i < _AllDownloadList.Count; i++)
                {
                    if (_AllDownloadList[i]._Have)
                    {
                        rSum += _AllDownloadList[i]._FileSize;
                    }
                }

                return rSum;
            }
        }

        /// <summary>
        /// Partially received bytes of the in-flight entries, from each one's _curSize.
        /// </summary>
        public long _cur
        {
            get
            {
                long rSum = 0;

                for (int i = 0; i < _DownloadingList.Count; i++)
                {
                    rSum += _DownloadingList[i]._curSize;
                }

                return rSum;
            }
        }

        /// <summary>
        /// Only entries in _DownloadingList are paused or resumed; queued ones are untouched.
        /// </summary>
        public void Pause(bool aPause)
        {
            for (int i = 0; i < _DownloadingList.Count; i++)
            {
                _DownloadingList[i].Pause(aPause);
            }
        }

        /// <summary>
        /// Empties all three lists without stopping the request already in flight. When that
        /// request completes, StartDownloadSubSub finds no queued entries and calls the batch's
        /// completion callback, so the manager removes this downloader only then.
        /// </summary>
        public void Cancel()
        {
            _AllDownloadList.Clear();
            _DownloadReqList.Clear();
            _DownloadingList.Clear();

        }

        /// <summary>
        /// Claims every requested entry: an entry still listed under another downloader is removed
        /// from that downloader's batch and queue, so that batch will not start it, and this
        /// downloader records itself as owner. The entries are then copied into this downloader's
        /// own lists with AddRange, which lets the caller clear its list right after this call.
        /// </summary>
        public void StartDownload(System.Action aOnDone, List<ABCategoryInfo.ABInfo> aDownloadReqList)
        {
            // The mini loading indicator shown here is hidden by the manager's StartDownload once
            // its last active downloader finishes.
            SingletonBehaviour<LoadingMan>.i.ShowMiniLoading(true, "AssetBundleMan.StartDownload()");

            for (int i = 0; i < aDownloadReqList.Count; i++)
            {
                if (aDownloadReqList[i]._AssetbundleDownloader != null)
                {
                    aDownloadReqList[i]._AssetbundleDownloader._AllDownloadList.Remove(aDownloadReqList[i]);
                    aDownloadReqList[i]._AssetbundleDownloader._DownloadReqList.Remove(aDownloadReqList[i]);
                }

                aDownloadReqList[i]._AssetbundleDownloader = this;
            }

            _AllDownloadList.AddRange(aDownloadReqList);

            _DownloadReqList.AddRange(aDownloadReqList);

            StartDownloadSub(aOnDone);
        }

        /// <summary>
        /// Finishes at once on an empty queue. Without network it shows the not-reachable popup and
        /// tries this step again from its button, so nothing is dequeued until a connection exists.
        /// </summary>
        private void StartDownloadSub(System.Action aOnDone)
        {
            if (_DownloadReqList.Count == 0)
            {
                aOnDone(); return;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // The popup callback repeats this same step and closes the popup.
                SingletonBehaviour<PopUpMan>.i.ShowInternetNotAvirable((pop) => { StartDownloadSub(aOnDone); pop.Close(0.2f); });
                return;
            }

            StartDownloadSubSub(aOnDone);
        }

        /// <summary>
        /// Moves one queued entry to the downloading list and starts it; its completion either
        /// finishes the batch or starts the next entry, so each downloader has at most one entry
        /// downloading.
        /// </summary>
        private void StartDownloadSubSub(System.Action aOnDone)
        {
            var lABI = _DownloadReqList.Dequeue(); _DownloadingList.Add(lABI);

            lABI.Download(() =>
            {
                _DownloadingList.Remove(lABI);

                if (_DownloadReqList.Count == 0)
                {
                    // Emptying the batch makes _total and _done zero, which the manager's progress
                    // properties read as complete.
                    _AllDownloadList.Clear();

                    aOnDone();
                }
                else
                {
                    StartDownloadSubSub(aOnDone);
                }

            });
        }
    }


    #region Utility
    /// <summary>
    /// Deletes each category subfolder under the root by removing its files and then the folder;
    /// files lying directly in the root are left. Directory.Delete is called without the recursive
    /// flag, so it throws for a category folder that still contains a subfolder. Removing the
    /// download_cancel key makes CheckAllDownload offer the optional download again.
    /// </summary>
    public void DeleteAssetBundle()
    {
        var lDirPaths = Directory.GetDirectories(LocalAssetBundlePath());

        for (int i = 0; i < lDirPaths.Length; i++)
        {
            var lFilePaths = Directory.GetFiles(lDirPaths[i]);

            for (int j = 0; j < lFilePaths.Length; j++)
            {
                File.Delete(lFilePaths[j]);
            }

            Directory.Delete(lDirPaths[i]);
        }

        Player.Instance.DeleteKey("download_cancel");
    }

    /// <summary>
    /// Pauses every active downloader without changing _Pause.
    /// </summary>
    public void DownloadPause()
    {
        for (int i = 0; i < _DownloaderList.Count; i++)
        {
            _DownloaderList[i].Pause(true);
        }
    }

    /// <summary>
    /// Resumes every active downloader; same as Pause(false) except that _Pause is left as it is.
    /// </summary>
    public void DownloadUnPause()
    {
        for (int i = 0; i < _DownloaderList.Count; i++)
        {
            _DownloaderList[i].Pause(false);
        }
    }

    /// <summary>
    /// Cancels each active downloader; they stay in _DownloaderList until their in-flight entry
    /// completes.
    /// </summary>
    public void DownloadCancel()
    {
        for (int i = 0; i < _DownloaderList.Count; i++)
        {
            _DownloaderList[i].Cancel();
        }
    }


    /// <summary>
    /// Converts bytes to mebibytes by dividing by 1024 twice and formats them with two decimals in
    /// the current culture: 1,572,864 bytes gives "1.50". Only exactly 0 bytes gives "0", so 100
    /// bytes gives "0.00". Callers append the "MB" unit themselves.
    /// </summary>
    public static string ToStrFileSize(long aFileSizeByte)
    {
        string rRet;

        float fMB = aFileSizeByte / 1024f /1024f;

        if(fMB == 0)
        {
            return "0";
        }

        rRet = fMB.ToString("0.00");

        return rRet;
    }
    #endregion Utility

    #region Download
    /// <summary>
    /// Sums the listed sizes of entries not yet verified on disk, in bytes even though callers name
    /// the result lSizeMB. Every category passed must already be in _ABCategoryDic, or the indexer
    /// throws; aLog logs each missing file name.
    /// </summary>
    public long GetSizeOfAssetBundleDonwLoadByCategoryList(List<ABCategory> aCategoryList, bool aLog = false)
    {
        long rSize = 0;

        for (int i = 0; i < aCategoryList.Count; i++)
        {
            foreach (var pair in _ABCategoryDic[aCategoryList[i]]._AbInfoDic)
            {
                if (!pair.Value._Have)
                {
                    if (aLog)
                    {
                        Debug.Log("dont have = " + pair.Value._FileName);
                    }
                    rSize += pair.Value._FileSize;
                }
            }
        }

        return rSize;
    }
    #endregion Download

    #region Info
    /// <summary>
    /// Root folder for saved bundles; each category folder sits directly under it.
    /// </summary>
    private static string LocalAssetBundlePath()
    {
        return Application.persistentDataPath + "/AssetBundle/Android";
    }

    /// <summary>
    /// Folder for one category, named by the enum value's name; GetLocalPath and CheckFile append
    /// "/" and the file name.
    /// </summary>
    private static string LocalAssetBundlePathByCategory(ABCategory aCategory)
    {
        return Application.persistentDataPath + "/AssetBundle/Android/" + aCategory.ToString();
    }

    /// <summary>
    /// Resolves the file name against the category folder and accepts it only if the full path
    /// still starts with that folder plus a separator. A name such as "../x" or an absolute path
    /// resolves elsewhere and is rejected. The trailing separator keeps a sibling folder whose name
    /// merely begins with the category name from matching; trimming first means a base with or
    /// without a final slash gives the same prefix.
    /// </summary>
    private static bool IsFileInCategoryFolder(ABCategory aCategory, string aFileName)
    {
        var lBase = Path.GetFullPath(LocalAssetBundlePathByCategory(aCategory)).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        var lFull = Path.GetFullPath(Path.Combine(lBase, aFileName));

        // Ordinal comparison matches the prefix character for character, without culture rules.
        return lFull.StartsWith(lBase, StringComparison.Ordinal);
    }
    #endregion Info

    #region Server
    /// <summary>
    /// Base address shared by every server request built below.
    /// </summary>
    private static string _assetHost
    {
        get
        {
            return "https://assets.contenthost.example/";
        }
    }

    /// <summary>
    /// Address of the path-check file; its text becomes gPathCheck, which every address below
    /// embeds, so this file has to be fetched first.
    /// </summary>
    private static string PathCheckAddress()
    {
        return _assetHost + "Android/" + SingletonBehaviour<AssetBundleMan>.i._AsstbundleVersion + "/" + "path_check.txt";
    }

    /// <summary>
    /// Category folder on the server: host, platform, version, the path token from gPathCheck, then
    /// the category's enum name.
    /// </summary>
    private static string AssetBundleDownloadAddressByCategory(ABCategory aCategory)
    {
        return _assetHost + "Android/" + SingletonBehaviour<AssetBundleMan>.i._AsstbundleVersion + "/" + gPathCheck + "/" + aCategory.ToString();
    }

    /// <summary>
    /// Version list covering all categories, fetched by the update methods once gPathCheck is set.
    /// </summary>
    private static string VersionCheckAddress()
    {
        return _assetHost + "Android/" + SingletonBehaviour<AssetBundleMan>.i._AsstbundleVersion + "/" + gPathCheck + "/" + "version_check.txt";
    }

    /// <summary>
    /// Per-category version list, placed inside the category's download folder.
    /// </summary>
    private static string VersionCheckAddressByCategory(ABCategory aCategory)
    {
        return AssetBundleDownloadAddressByCategory(aCategory)  + "/version_check.txt";
    }
    #endregion Server

    #region ValueData

    /// <summary>
    /// Catalogue of one category, keyed by asset bundle name exactly as written in the version
    /// list.
    /// </summary>
    public class ABCategoryInfo
    {
        public Dictionary<string, ABInfo> _AbInfoDic = new Dictionary<string, ABInfo>();

        /// <summary>
        /// State of one bundle through its life: the listing data from the version file, whether a
        /// verified copy is on disk (_Have), the download request holding its bytes, and the loaded
        /// AssetBundle with its pending load callbacks. Init runs the disk check, Download fetches
        /// and saves, and Load or LoadAsync load from the saved file, LoadAsync downloading first
        /// when needed.
        /// </summary>
        public class ABInfo
        {
            /// <summary>
            /// Result of CheckFile; Init treats anything but no_error as not present, and SaveFile
            /// acts on no_error and file_error.
            /// </summary>
            enum FileCheckStat
            {
                no_error,
                folder_error,
                file_error,
                size_error,
                hash_error,
            }

            private ABCategory _Category;
            private string _AssetBundleName;
            /// <summary>
            /// File name on disk and on the server: the version-list entry's first space-separated
            /// field, such as "name@3".
            /// </summary>
            public string _FileName;
            /// <summary>
            /// Expected digest; when null, CheckFile accepts any existing file without hashing it.
            /// </summary>
            private string _MD5Hash;
            private long _Version;
            public long _FileSize;
            /// <summary>
            /// True once CheckFile has confirmed the file on disk.
            /// </summary>
            public bool _Have;
            /// <summary>
            /// Set when the request completes, before the bytes are saved, so a parked save-later
            /// entry already counts toward _done.
            /// </summary>
            public bool _Downloaded;

            /// <summary>
            /// Downloader currently owning this entry; StartDownload uses it to take the entry out
            /// of a previous batch.
            /// </summary>
            public AssetbundleDownloader _AssetbundleDownloader;

            /// <summary>
            /// Download request whose bytes SaveFile writes; it is disposed only after the saved
            /// file has passed its check.
            /// </summary>
            private WWWEx _WWWEx;


            /// <summary>
            /// Pending asynchronous load, also tracked in the manager's _AOList.
            /// </summary>
            private AssetBundleCreateRequest _LoadReq = null;
            /// <summary>
            /// Loaded bundle, handed back as is by later Load and LoadAsync calls.
            /// </summary>
            private AssetBundle _Loaded = null;
            /// <summary>
            /// Combined callbacks of every LoadAsync call made while a load is pending; invoked
            /// once and then cleared.
            /// </summary>
            private System.Action<AssetBundle> _OnLoadDone = null;
            /// <summary>
            /// True from the start of a LoadAsync load or download until OnLoadDone runs.
            /// </summary>
            private bool _Loading = false;

            public ABInfo()
            {

            }

            /// <summary>
            /// Returns the entry to its empty state before the catalogue is rebuilt. The download
            /// request is disposed, and a loaded bundle is unloaded with true, which also destroys
            /// objects already loaded from it. Pending load callbacks are dropped without being
            /// called.
            /// </summary>
            public void Unload()
            {
                _Category = ABCategory.Chara;
                _AssetBundleName = null;
                _FileName = null;
                _MD5Hash = null;
                _Version = 0;
                _FileSize = 0;
                _Have = false;
                _Downloaded = false;
                _AssetbundleDownloader = null;
                if (_WWWEx != null)
                {
                    _WWWEx.Dispose();
                }
                _WWWEx = null;
                _LoadReq = null;
                if (_Loaded != null)
                {
                    _Loaded.Unload(true);
                }
                _Loaded = null;
                _OnLoadDone = null;
                _Loading = false;
            }

            #region Download
            /// <summary>
            /// Keeps an entry out of download requests when it is on disk, already downloaded (a
            /// parked save-later entry included) or currently downloading, so repeated requests do
            /// not queue it again.
            /// </summary>
            public bool _dontNeedDownload
            {
                get
                {
                    if (_Have)
                        return true;

                    if (_Downloaded)
                        return true;

                    if (_WWWEx != null && _WWWEx._Stat == WWWEx.Stat.downloading)
                        return true;

                    return false;
                }
            }

            /// <summary>
            /// Bytes received so far, estimated from request progress: a 2,000,000-byte file at
            /// progress 0.25 gives 500,000.
            /// </summary>
            public long _curSize
            {
                get
                {
                    return (long)(_FileSize * _WWWEx._progress);
                }
            }
            #endregion Download

            /// <summary>
            /// Stores the version-list data and runs CheckFile to set _Have. With a null hash the
            /// check completes before Init returns; with a hash, _Have may be set frames later,
            /// because GetMD5Hash can retry. Both Init calls in this class pass a null hash.
            /// </summary>
            public void Init(ABCategory aCategory, string aAssetBundleName, string aFileName, string aMD5Hash, long aVersion, long aFileSize)
            {
                _Category = aCategory;
                _AssetBundleName = aAssetBundleName;
                _FileName = aFileName;
                _MD5Hash = aMD5Hash;
                _Version = aVersion;
                _FileSize = aFileSize;

                // Any result other than no_error leaves _Have false.
                CheckFile(chk => _Have = (chk == FileCheckStat.no_error));
            }

            /// <summary>
            /// Reports folder_error when the category folder is missing and file_error when the
            /// file is missing. Otherwise it reports no_error if there is no expected hash or the
            /// file's MD5 matches it, and hash_error if the hash differs. Only the hash path can
            /// call back after this method has returned.
            /// </summary>
            private void CheckFile(System.Action<FileCheckStat> aOnCheckDone)
            {
                if (Directory.Exists(LocalAssetBundlePathByCategory(_Category)))
                {
                    var lPath = LocalAssetBundlePathByCategory(_Category) + "/" + _FileName;

                    var lCheck = File.Exists(lPath);

                    if (lCheck)
                    {
                        if (_MD5Hash == null)
                        {
                            if (SingletonBehaviour<AssetBundleMan>.i._Log)
                            {
                                Debug.Log("file check ok = " + _Category + " " + _FileName);
                            }

                            aOnCheckDone(FileCheckStat.no_error);
                        }
                        else
                        {
                            // Compared with the lowercase hex from GetMD5Hash, so _MD5Hash only
                            // matches when it is lowercase hex too.
                            GetMD5Hash(lPath, md5 =>
                            {
                                if (md5 == _MD5Hash)
                                {
                                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                                    {
                                        Debug.Log("file check ok = " + _Category + " " + _FileName);
                                    }

                                    aOnCheckDone(FileCheckStat.no_error);
                                }
                                else
                                {
                                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                                    {
                                        Debug.LogError("file md5hash error = " + _Category + " " + _FileName);
                                    }

                                    aOnCheckDone(FileCheckStat.hash_error);
                                }
                            });
                        }
                    }
                    else
                    {
                        if (SingletonBehaviour<AssetBundleMan>.i._Log)
                        {
                            Debug.LogError("file exist error = " + _Category + " " + _FileName);
                        }

                        aOnCheckDone(FileCheckStat.file_error);
                    }
                }
                else
                {
                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                    {
                        Debug.LogError("folder exist error = " + _Category + " " + _FileName);
                    }

                    aOnCheckDone(FileCheckStat.folder_error);
                }
            }

            /// <summary>
            /// Builds the server URL and passes it through Uri, whose AbsoluteUri escapes
            /// characters not allowed in a URL, so a space becomes %20. A malformed address makes
            /// the Uri constructor throw.
            /// </summary>
            private string GetDownloadAddress()
            {
                var lAddress = AssetBundleDownloadAddressByCategory(_Category) + "/" + _FileName;

                Uri uri = new Uri(lAddress);

                return uri.AbsoluteUri;
            }

            /// <summary>
            /// With _SaveLaterF set, parks this entry and reports success without writing.
            /// Otherwise it writes the downloaded bytes with FileMode.CreateNew, which fails when
            /// the file already exists; any exception is logged and the save is repeated after one
            /// frame. A frame after a successful write, CheckFile decides: no_error sets _Have and
            /// frees the request, file_error starts another save, and aOnSave receives _Have.
            /// </summary>
            public void SaveFile(System.Action<bool> aOnSave)
            {
                if (SingletonBehaviour<AssetBundleMan>.i._SaveLaterF)
                {
                    SingletonBehaviour<AssetBundleMan>.i._SaveFileLaterList.Add(this);
                    aOnSave(true);
                }
                else
                {
                    string lPath = GetLocalPath();

                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                    {
                        Debug.Log("save file = " + lPath);
                    }

                    try
                    {
                        using (System.IO.FileStream fs = new System.IO.FileStream(lPath, System.IO.FileMode.CreateNew))
                        {
                            fs.Write(_WWWEx.bytes, 0, _WWWEx.bytes.Length);
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.Log(e);
                        CoroutineMngr.WaitForFrames(1, () => SaveFile(aOnSave));

                        return;
                    }


                    CoroutineMngr.WaitForFrames(1, () => CheckFile(chk =>
                    {
                        if (chk == FileCheckStat.no_error)
                        {
                            _Have = true;
                        }

                        // A file that is still missing after the write is saved again.
                        if (chk == FileCheckStat.file_error)
                        {
                            SaveFile(aOnSave);
                        }

                        // Bytes are released only once a verified copy exists, so a failed check
                        // leaves them available for another write.
                        if (_Have)
                        {
                            _WWWEx.Dispose();
                        }

                        aOnSave(_Have);
                    }));
                }

            }


            /// <summary>
            /// Does nothing while a request for this entry is still downloading, and aOnDone is
            /// then not called. Otherwise it starts a new request; on success _Downloaded is set
            /// and the bytes are saved. aOnDone runs only after a successful save, while a failed
            /// save calls Retry on the same request.
            /// </summary>
            public void Download(System.Action aOnDone)
            {
                if (_WWWEx != null && _WWWEx._Stat == WWWEx.Stat.downloading)
                {
                    return;
                }

                var lUrl = GetDownloadAddress();

                _WWWEx = new WWWEx(lUrl, www =>
                {
                    _Downloaded = true;

                    SaveFile(saved =>
                    {
                        if (saved)
                        {
                            aOnDone();
                        }
                        else
                        {
                            _WWWEx.Retry();
                        }
                    });

                },null,false);
            }

            /// <summary>
            /// In this class it is reached only through a downloader's _DownloadingList, whose
            /// entries have had Download called.
            /// </summary>
            public void Pause(bool aPause)
            {
                _WWWEx.Pause(aPause);
            }

            #region Utility
            /// <summary>
            /// The same path CheckFile inspects and SaveFile writes.
            /// </summary>
            public string GetLocalPath()
            {
                return LocalAssetBundlePathByCategory(_Category) + "/" + _FileName;
            }
            #endregion Utility


            #region Load

            #region AssetBundle_Load_Async
            /// <summary>
            /// Clears _Loading first, invokes every combined callback once with the result, then
            /// drops them.
            /// </summary>
            private void OnLoadDone(AssetBundle aAB)
            {
                _Loading = false;

                _OnLoadDone(aAB);

                _OnLoadDone = null;
            }

            /// <summary>
            /// Adds aOnDone to the pending callbacks and starts at most one load. While loading it
            /// only waits, an already loaded bundle is handed back at once, a verified file is
            /// loaded asynchronously, and a missing file is downloaded first. _Loading is set after
            /// those branches, so the download branch reports failure a frame later: reporting
            /// synchronously would let that assignment set _Loading again after OnLoadDone had
            /// cleared it.
            /// </summary>
            public void LoadAsync(System.Action<AssetBundle> aOnDone)
            {
                if (aOnDone != null)
                {
                    // += chains callbacks, so every caller waiting on the same load is notified
                    // when it finishes.
                    _OnLoadDone += aOnDone;
                }

                if (_Loading)
                {
                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                    {
                        Debug.Log("アセットバンドル " + _AssetBundleName + "はロード中です");
                    }
                }
                else if (_Loaded != null)
                {
                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                    {
                        Debug.Log("アセットバンドル " + _AssetBundleName + "はロード済みです");
                    }

                    // OnLoadDone invokes this caller's callback together with any others still
                    // pending.
                    OnLoadDone(_Loaded);
                }
                else
                {
                    if (_Have)
                    {
                        if (SingletonBehaviour<AssetBundleMan>.i._Log)
                        {
                            Debug.Log("アセットバンドル " + _AssetBundleName + "をロードします");
                        }

                        // The request joins _AOList so that _loadProgress includes it until it
                        // completes.
                        _LoadReq = AssetBundle.LoadFromFileAsync(GetLocalPath());

                        SingletonBehaviour<AssetBundleMan>.i._AOList.Add(_LoadReq);

                        // The mini loading indicator is skipped while that manager's instance
                        // exists.
                        if (!VGQuestTPSManager.i)
                        {
                            SingletonBehaviour<LoadingMan>.i.ShowMiniLoading(true, "AssetBundleMan.LoadAsync() " + _AssetBundleName);
                        }

                        MonoBehaviourExtension.WaitUntil(SingletonBehaviour<AssetBundleMan>.i, () => _LoadReq.isDone, () =>
                        {
                            if (SingletonBehaviour<AssetBundleMan>.i._Log)
                            {
                                Debug.Log("アセットバンドル " + _AssetBundleName + "をロード完了");
                            }

                            if (!VGQuestTPSManager.i)
                            {
                                SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false, "AssetBundleMan.LoadAsync()  " + _AssetBundleName);
                            }

                            SingletonBehaviour<AssetBundleMan>.i._AOList.Remove(_LoadReq);

                            _Loaded = _LoadReq.assetBundle;

                            _LoadReq = null;

                            // Registers the bundle for later release; for Chara this can unload
                            // the oldest Chara bundle.
                            SetLoadedAssetBundle(_Category, _Loaded,false);

                            OnLoadDone(_Loaded);
                        });
                    }
                    else
                    {
                        if (SingletonBehaviour<AssetBundleMan>.i._Log)
                        {
                            Debug.Log("アセットバンドル " + _AssetBundleName + "を持っていません　ダウンロードします");
                        }

                        // Stages this bundle unless it is on disk, downloaded or downloading, then
                        // starts a downloader for everything staged, which may include entries
                        // staged earlier by other callers.
                        SingletonBehaviour<AssetBundleMan>.i.DownloadReqByIndividual(_Category, _AssetBundleName);
                        SingletonBehaviour<AssetBundleMan>.i.StartDownload(() =>
                       {
                           if (_Have)
                           {
                               // _Loading is cleared so the nested call takes the load-from-disk
                               // branch instead of only waiting; every pending callback, this
                               // caller's included, is served by that load.
                               _Loading = false;
                               LoadAsync(null);
                           }
                           else
                           {
                               // When the download produced no verified file, the callbacks get
                               // null one frame later, after _Loading has been set below, so
                               // OnLoadDone's reset is the last one.
                               CoroutineMngr.WaitForFrames(1, () => OnLoadDone(null));
                           }
                       });
                    }

                    _Loading = true;
                }
            }

            /// <summary>
            /// Synchronous counterpart: returns the cached bundle, loads a verified file and
            /// registers it with dontDestroy, or returns null without downloading when no verified
            /// file exists.
            /// </summary>
            public AssetBundle Load(bool dontDestroy = false)
            {
                if (_Loaded != null)
                {
                    if (SingletonBehaviour<AssetBundleMan>.i._Log)
                    {
                        Debug.Log("アセットバンドル " + _AssetBundleName + "はロード済みです");
                    }

                    return _Loaded;
                }
                else
                {
                    if (_Have)
                    {
                        // LoadFromFile blocks the calling frame until the bundle is read.
                        _Loaded = AssetBundle.LoadFromFile(GetLocalPath());

                        SetLoadedAssetBundle(_Category, _Loaded, dontDestroy);

                        return _Loaded;
                    }
                    else
                    {
                        if (SingletonBehaviour<AssetBundleMan>.i._Log)
                        {
                            Debug.Log("アセットバンドル " + _AssetBundleName + "を持っていません");
                        }

                        return null;
                    }
                }               
            }
            #endregion AssetBundle_Load_Async

            #endregion Load
        }
    }

    #endregion ValueData


    #region MainLogic

    /// <summary>
    /// Path token read from the server's path-check file; the category and version-list addresses
    /// embed it, so it must be set before they are built.
    /// </summary>
    private static string gPathCheck;

    /// <summary>
    /// Chara bundles go to a queue capped at five: the sixth enqueue makes the count 6, the oldest
    /// is unloaded with false, so objects already loaded from it stay alive, and the count returns
    /// to 5, followed by an unused-asset sweep and a garbage collection. If the oldest slot holds
    /// null nothing is dequeued and the count stays above five. Other bundles go to a dictionary
    /// with their dontDestroy flag, and Dictionary.Add throws if the same bundle is registered
    /// twice.
    /// </summary>
    private static void SetLoadedAssetBundle(ABCategory category, AssetBundle loadedAssetBundle, bool donDestroy = false)
    {
        if (category == ABCategory.Chara)
        {
            _loadedCharaAssetBundle.Enqueue(loadedAssetBundle);

            if (_loadedCharaAssetBundle.Count > 5)
            {
                if (_loadedCharaAssetBundle.Peek() != null)
                {
                    var almostOldestLoadedAssetBundle = _loadedCharaAssetBundle.Dequeue();
                    almostOldestLoadedAssetBundle.Unload(false);
                }

                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        }
        else
        {
            _loadedAssetBundle.Add(loadedAssetBundle, donDestroy);
        }
    }

    /// <summary>
    /// Unloads non-Chara bundles, skipping those marked dontDestroy unless destroy is true; the
    /// flag also becomes Unload's argument, so a dontDestroy bundle that is unloaded takes its
    /// loaded objects with it. The dictionary is then rebuilt from entries whose key is still
    /// non-null, and Unity's overloaded null check treats unloaded bundles as null, so only the
    /// skipped bundles remain. Every Chara bundle is unloaded with false and the queue emptied.
    /// </summary>
    public static void ClearLoadedAssetBundle(bool destroy = false)
    {
        foreach (var ab in _loadedAssetBundle)
        {
            if (ab.Key != null)
            {
                if (ab.Value && !destroy) continue;
                ab.Key.Unload(ab.Value);
            }
        }

        // Built as a new dictionary instead of removing entries during enumeration, which
        // Dictionary does not allow.
        var abgontDestroy = new Dictionary<AssetBundle, bool>();
        foreach(var pair in _loadedAssetBundle)
        {
            if(pair.Key != null)
            {
                abgontDestroy.Add(pair.Key, pair.Value);
                Debug.Log(pair.Key.name);
            }
        }
        _loadedAssetBundle.Clear();
        _loadedAssetBundle = abgontDestroy;

        foreach (var ab in _loadedCharaAssetBundle)
        {
            if (ab != null)ab.Unload(false);
        }
        _loadedCharaAssetBundle.Clear();
    }

    /// <summary>
    /// Non-Chara bundles mapped to their dontDestroy flag.
    /// </summary>
    private static Dictionary<AssetBundle, bool> _loadedAssetBundle = new Dictionary<AssetBundle, bool>();
    /// <summary>
    /// Chara bundles in load order, oldest at the head.
    /// </summary>
    private static Queue<AssetBundle> _loadedCharaAssetBundle = new Queue<AssetBundle>();


    private static List<ABCategory> _EssantialCategoryList;

    /// <summary>
    /// Categories checked by CheckEssentialDownload. The list is built once and cached, and every
    /// read returns the same instance, so a caller that changes it changes it for all later reads.
    /// </summary>
    public static List<ABCategory> _essantialCategoryList
    {
        get
        {
            if (_EssantialCategoryList == null)
            {
                _EssantialCategoryList = new List<ABCategory>()
                {
                    ABCategory.Bg,
                    ABCategory.Icon,
                    ABCategory.OpFukidashi,
                    ABCategory.OpBg,
                    ABCategory.Enemy,
                    ABCategory.Effect,
                    ABCategory.Anime,
                    ABCategory.Sprite,
                    ABCategory.Material,
                    ABCategory.Performance,
					ABCategory.Comic,
                    ABCategory.Bgm,
                    ABCategory.Se,
                    ABCategory.TitleImage,
					ABCategory.BossBanner,
					ABCategory.BackGround,
                    ABCategory.UI,
                };
            }

            return _EssantialCategoryList;
        }
    }

    private static List<ABCategory> _AllCategoryList;

    /// <summary>
    /// Every category the manager handles: it sets the keys of _ABCategoryDic, the local folders
    /// PrepareAssetBundleFolder creates and the order in which version-list sections are processed.
    /// Cached like the essential list.
    /// </summary>
    public static List<ABCategory> _allCategoryList
    {
        get
        {
            if (_AllCategoryList == null)
            {
                _AllCategoryList = new List<ABCategory>()
                {
                    ABCategory.Enemy,
                    ABCategory.Gear,
                    ABCategory.QuestMap,
                    ABCategory.BaseTown,
                    ABCategory.Effect,
                    ABCategory.Bg,
                    ABCategory.Tutorial,
                    ABCategory.VgQuest,
                    ABCategory.Voice,
                    ABCategory.Bgm,
                    ABCategory.Se,
                    ABCategory.Icon,
                    ABCategory.OpFukidashi,
                    ABCategory.OpBg,
                    ABCategory.BattleEnvironment,
                    ABCategory.Comic,
                    ABCategory.Anime,
                    ABCategory.Performance,
                    ABCategory.CharaIcon,
                    ABCategory.GearIcon,
                    ABCategory.GearAtlas,
                    ABCategory.Sprite,
                    ABCategory.Material,
                    ABCategory.Chara,
                    ABCategory.Banner,
                    ABCategory.Prefab,
                    ABCategory.TitleImage,
					ABCategory.BossBanner,
					ABCategory.BackGround,
                    ABCategory.UI,
                };
            }

            return _AllCategoryList;
        }
    }

    [Button("DeleteAssetBundle")]
    public int _DeleteAssetBundle;

    [Button("DownloadPause")]
    public int _DownloadPause;

    [Button("DownloadUnPause")]
    public int _DownloadUnPause;

    [Button("DownloadCancel")]
    public int _DownloadCancel;


    /// <summary>
    /// Catalogue per category; null until the first update, and replaced wholesale by each later
    /// one after its old entries are unloaded, so ABInfo references held elsewhere then point to
    /// reset entries.
    /// </summary>
    public Dictionary<ABCategory, ABCategoryInfo> _ABCategoryDic;

    /// <summary>
    /// Total entry count of all version-list sections, added to by each
    /// UpdateAssetBundleInfoAllAsync run without being reset here.
    /// </summary>
    public int _assetBundleCountAll;

	/// <summary>
	/// Cached total for _saveFileSize; zero means it is computed again on the next read.
	/// </summary>
	private long _SaveLaterTotalSize;

    /// <summary>
    /// Version-list entries handled by the coroutine update, skipped names included; observers of
    /// the reactive property see each increment.
    /// </summary>
    public UniRx.ReactiveProperty<int> _updatedAssetBundleCount = new UniRx.ReactiveProperty<int>(0);

    /// <summary>
    /// Rebuilds the catalogue. Without network it waits on the not-reachable popup and starts over;
    /// otherwise it unloads every existing entry, creates an empty ABCategoryInfo for each
    /// category, fetches the path token and then the version list, and hands the parsed sections to
    /// UpdateAssetBundleInfoAllSub. A failure of either request shows a retry popup that restarts
    /// the whole method. The mini loading shown here is hidden by the Sub method.
    /// </summary>
    public void UpdateAssetBundleInfoAll(System.Action aOnDone)
    {
        SingletonBehaviour<LoadingMan>.i.ShowMiniLoading(true, "AssetBundleMan.UpdateAssetBundleInfoAll()");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SingletonBehaviour<PopUpMan>.i.ShowInternetNotAvirable((pop) => 
            {
                UpdateAssetBundleInfoAll(aOnDone);
                pop.Close(0.2f);
            });
            return;
        }

        if (_ABCategoryDic != null)
        {
            // Every category is present because the dictionary was built from this same list.
            for (int i = 0; i < _allCategoryList.Count; i++)
            {
                var lCat = _allCategoryList[i];

                foreach (var pair in _ABCategoryDic[lCat]._AbInfoDic)
                {
                    pair.Value.Unload();
                }
            }
        }

        _ABCategoryDic = new Dictionary<ABCategory, ABCategoryInfo>();

        for (int i = 0; i < _allCategoryList.Count; i++)
        {
            var lCat = _allCategoryList[i];

            _ABCategoryDic.Add(lCat, new ABCategoryInfo());
        }

        // Appending the server time makes the URL differ with each time value, so a cached
        // response for an earlier URL is not reused.
        var lUrl = PathCheckAddress() + "?t=" + GameApiBase.NowServerTimeUnix;
        Debug.Log("PathCheckAddress:" + lUrl);


        WWWEx www = new WWWEx(lUrl, w =>
        {
            // Must be stored before VersionCheckAddress is built just after, because that address
            // embeds it.
            gPathCheck = w.text;

            WWWEx lVerChk = new WWWEx(VersionCheckAddress(), ww =>
            {
                List<ABCategory> lCateList = new List<ABCategory>();

                lCateList.AddRange(_allCategoryList);

                var lVerChkTxt = ww.text;

                // The version list is read as sections introduced by '*': a section's first line
                // is a category name and its other non-empty lines are bundle entries. For
                // "header*Bg\na@1 10\n*Se\nb@2 20" the text before the first '*' is dropped,
                // giving Bg with ["a@1 10"] and Se with ["b@2 20"]. Trailing whitespace and every
                // carriage return go first, so CRLF text splits cleanly on '\n'.
                lVerChkTxt = lVerChkTxt.TrimEnd();
                lVerChkTxt = lVerChkTxt.Replace("\r", string.Empty);

                var lVerChkLineArr = lVerChkTxt.Split('*').ToList();

                // Drops the piece before the first '*', which is empty when the text starts with
                // '*'.
                lVerChkLineArr.Remove(lVerChkLineArr[0]);

                Dictionary<string, List<string>> lCateChkDic = new Dictionary<string, List<string>>();

                for (int i = 0; i < lVerChkLineArr.Count; i++)
                {
                    var lStr = lVerChkLineArr[i];

                    var lLineArr = lStr.Split('\n').ToList();

                    var lCate = lLineArr[0];

                    lLineArr.Remove(lLineArr[0]);

                    lLineArr.RemoveAll(string.IsNullOrEmpty);

                    // A category name heading two sections makes Add throw.
                    lCateChkDic.Add(lCate, lLineArr);
                }

                // A fresh copy of the category list is passed because the Sub method removes
                // categories from it as it goes.
                UpdateAssetBundleInfoAllSub(lCateChkDic, lCateList, aOnDone);

            }, ww =>
            {
                // Either request failing shows the same retry popup, which closes itself and
                // restarts from the path-check fetch.
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "ゲームデータ更新処理に失敗しました。", "リトライ", pop =>
                {
                    pop.Close(0.2f);
                    UpdateAssetBundleInfoAll(aOnDone);
                });
            });

        }, w =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "ゲームデータ更新処理に失敗しました。", "リトライ", pop =>
            {
                pop.Close(0.2f);
                UpdateAssetBundleInfoAll(aOnDone);
            });
        });
    }

    /// <summary>
    /// Handles the first category of aCategoryList and recurses on the rest, removing each handled
    /// category from both collections. An entry has the form name@version size: "hero@3 2048" gives
    /// file name "hero@3", bundle name "hero", version 3 and size 2048. ABInfo objects are reused
    /// by bundle name, every listed entry is re-initialised, which rechecks the disk, and files the
    /// list does not name are deleted. A category without a section logs an error, hides loading
    /// and calls aOnDone, leaving later categories empty.
    /// </summary>
    private void UpdateAssetBundleInfoAllSub(Dictionary<string, List<string>> aCategoryCheckDic, List<ABCategory> aCategoryList, System.Action aOnDone)
    {
        // aCategoryList must be non-empty; the first call passes a full copy of _allCategoryList
        // and the recursion stops before the list is empty.
        var lCat = aCategoryList[0];
        var lABC = _ABCategoryDic[lCat];

        if (!aCategoryCheckDic.ContainsKey(lCat.ToString()))
        {
            Debug.LogError(lCat + " error");
            SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false,"AssetBundleMan.UpdateAssetBundleInfoAllSub()");
            aOnDone();
            return;
        }

        var lVerChkLineArr = aCategoryCheckDic[lCat.ToString()];

        List<string> lRequiredFileList = new List<string>();

        for (int i = 0; i < lVerChkLineArr.Count; i++)
        {
            var lLine = lVerChkLineArr[i];

            // The file name is everything before the first space.
            var lFileName = (lLine.Split(' '))[0];

            // Names that would resolve outside the category folder are skipped, so they are
            // neither registered nor added to the required list.
            if (!IsFileInCategoryFolder(lCat, lFileName))
            {
                Debug.LogError("invalid file name = " + lCat + " " + lFileName);
                continue;
            }

            var lAssetBundleName = (lLine.Split('@'))[0];

            var lVersion = (lLine.Split('@'))[1].Split(' ')[0].ToLong();

            var lFileSize = lLine.Split(' ')[1].ToLong();

            var lRequiredFileLocalPath = LocalAssetBundlePathByCategory(lCat) + "/" + lFileName;

            // Built with '/' separators to match the normalised paths compared below.
            lRequiredFileList.Add(lRequiredFileLocalPath);

            if(!lABC._AbInfoDic.ContainsKey(lAssetBundleName))
            {
                var lABI = new ABCategoryInfo.ABInfo();

                lABC._AbInfoDic.Add(lAssetBundleName, lABI);
            }

            var rABI = lABC._AbInfoDic[lAssetBundleName];

            // A null hash makes the disk check test existence only.
            rABI.Init(lCat, lAssetBundleName, lFileName, null, lVersion, lFileSize);
        }

        if (Directory.Exists(LocalAssetBundlePathByCategory(lCat)))
        {
            var existingFileList = Directory.GetFiles(LocalAssetBundlePathByCategory(lCat)).ToList();

            for (int i = 0; i < existingFileList.Count; i++)
            {
                // GetFiles returns paths joined with the platform separator, which can be '\\';
                // normalising to '/' lets Contains compare them with the required paths.
                existingFileList[i] = existingFileList[i].Replace("\\", "/");
            }

            for (var j = 0; j < existingFileList.Count; j++)
            {
                // Any file the current list does not name is deleted, older versions of a bundle
                // included, since the version is part of the file name.
                if (!lRequiredFileList.Contains(existingFileList[j]))
                {
                    File.Delete(existingFileList[j]);
                }
            }
        }

        // List.Remove deletes the first element equal to this one, which is the category just
        // handled.
        aCategoryList.Remove(aCategoryList[0]);
        aCategoryCheckDic.Remove(lCat.ToString());

        if (aCategoryList.Count == 0)
        {
            SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false,"AssetBundleMan.UpdateAssetBundleInfoAllSub()");
            aOnDone();
        }
        else
        {
            UpdateAssetBundleInfoAllSub(aCategoryCheckDic, aCategoryList, aOnDone);
        }
    }

    #region API
    /// <summary>
    /// Coroutine form of UpdateAssetBundleInfoAll that spreads the work across frames: one yield
    /// per category while unloading, one after building the empty catalogue, and further yields in
    /// the Sub coroutine. It must be run with StartCoroutine; a retry from a popup starts a fresh
    /// coroutine after this one has ended. Before processing it totals the entries of all sections
    /// into _assetBundleCountAll, so together with _updatedAssetBundleCount a caller can show
    /// per-entry progress.
    /// </summary>
    public IEnumerator UpdateAssetBundleInfoAllAsync(System.Action aOnDone)
    {
        SingletonBehaviour<LoadingMan>.i.ShowMiniLoading(true, "AssetBundleMan.UpdateAssetBundleInfoAllAsync()");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SingletonBehaviour<PopUpMan>.i.ShowInternetNotAvirable((pop) =>
            {
                StartCoroutine(UpdateAssetBundleInfoAllAsync(aOnDone));
                pop.Close(0.2f);
            });
            // yield break ends this run; the popup's button starts a new one.
            yield break;
        }

        yield return null;

        if (_ABCategoryDic != null)
        {
            for (int i = 0; i < _allCategoryList.Count; i++)
            {
                var cat = _allCategoryList[i];

                foreach (var pair in _ABCategoryDic[cat]._AbInfoDic)
                {
                    pair.Value.Unload();
                }

                yield return null;
            }
        }

        _ABCategoryDic = new Dictionary<ABCategory, ABCategoryInfo>();

        for (int i = 0; i < _allCategoryList.Count; i++)
        {
            var lCat = _allCategoryList[i];

            _ABCategoryDic.Add(lCat, new ABCategoryInfo());
        }

        yield return null;

        var url = PathCheckAddress() + "?t=" + GameApiBase.NowServerTimeUnix;
        Debug.Log("PathCheckAddress:" + url);


        WWWEx www = null;
        www = new WWWEx(url, (WWW w) =>
        {
            gPathCheck = w.text;

            WWWEx lVerChk = new WWWEx(VersionCheckAddress(), (WWW ww) =>
            {
                List<ABCategory> lCateList = new List<ABCategory>();

                lCateList.AddRange(_allCategoryList);

                var lVerChkTxt = ww.text;

                lVerChkTxt = lVerChkTxt.TrimEnd();
                lVerChkTxt = lVerChkTxt.Replace("\r", string.Empty);

                var lVerChkLineArr = lVerChkTxt.Split('*').ToList();

                lVerChkLineArr.Remove(lVerChkLineArr[0]);

                Dictionary<string, List<string>> lCateChkDic = new Dictionary<string, List<string>>();

                for (int i = 0; i < lVerChkLineArr.Count; i++)
                {
                    var lStr = lVerChkLineArr[i];

                    var lLineArr = lStr.Split('\n').ToList();

                    var lCate = lLineArr[0];

                    lLineArr.Remove(lLineArr[0]);

                    lLineArr.RemoveAll(string.IsNullOrEmpty);

                    lCateChkDic.Add(lCate, lLineArr);
                }

                foreach (var item in lCateChkDic)
                {
                    // Sections for categories outside _allCategoryList are counted here too,
                    // though the Sub coroutine never handles them.
                    _assetBundleCountAll += item.Value.Count;
                }

                Debug.Log("assetBundleCountAll:" + _assetBundleCountAll);

                StartCoroutine(UpdateAssetBundleInfoAllSubAsync(lCateChkDic, lCateList, aOnDone));

            }, (WWWEx ww) =>
            {
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "ゲームデータ更新処理に失敗しました。", "リトライ", pop =>
                {
                    pop.Close(0.2f);
                    StartCoroutine(UpdateAssetBundleInfoAllAsync(aOnDone));
                });
            });

        }, (WWWEx w) =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "ゲームデータ更新処理に失敗しました。", "リトライ", pop =>
            {
                pop.Close(0.2f);
                StartCoroutine(UpdateAssetBundleInfoAllAsync(aOnDone));
            });
        });
    }

    /// <summary>
    /// Coroutine counterpart of UpdateAssetBundleInfoAllSub with the same entry format and
    /// deletions. It yields whenever the sizes added since the last yield exceed 3,000,000: entries
    /// of 1,200,000, 1,500,000 and 800,000 bytes reach 3,500,000 on the third, which yields and
    /// resets the sum. It also yields after each deleted file and once before moving on, then
    /// starts a new coroutine for the next category.
    /// </summary>
    public IEnumerator UpdateAssetBundleInfoAllSubAsync(Dictionary<string, List<string>> aCategoryCheckDic, List<ABCategory> aCategoryList, System.Action aOnDone)
    {
        var lCat = aCategoryList[0];
        var lABC = _ABCategoryDic[lCat];

        if (!aCategoryCheckDic.ContainsKey(lCat.ToString()))
        {
            Debug.Log(lCat + " error");
            SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false, "AssetBundleMan.UpdateAssetBundleInfoAllSubAsync()");
            if (aOnDone != null)
            {
                aOnDone();
            }
            yield break;
        }

        var lVerChkLineArr = aCategoryCheckDic[lCat.ToString()];

        List<string> lRequiredFileList = new List<string>();

        long lFileSizeSum = 0;

        int assetBundleCount = lVerChkLineArr.Count;

        for (int i = 0; i < assetBundleCount; i++)
        {
            var lLine = lVerChkLineArr[i];

            var lFileName = (lLine.Split(' '))[0];

            if (!IsFileInCategoryFolder(lCat, lFileName))
            {
                Debug.LogError("invalid file name = " + lCat + " " + lFileName);
                // Skipped names still advance the counter, so it moves once per entry of every
                // section handled.
                _updatedAssetBundleCount.Value++;
                continue;
            }

            var lAssetBundleName = (lLine.Split('@'))[0];

            var lVersion = (lLine.Split('@'))[1].Split(' ')[0].ToLong();

            var lFileSize = lLine.Split(' ')[1].ToLong();

            var lRequiredFileLocalPath = LocalAssetBundlePathByCategory(lCat) + "/" + lFileName;

            lRequiredFileList.Add(lRequiredFileLocalPath);

            if (!lABC._AbInfoDic.ContainsKey(lAssetBundleName))
            {
                var lABI = new ABCategoryInfo.ABInfo();

                lABC._AbInfoDic.Add(lAssetBundleName, lABI);
            }

            var rABI = lABC._AbInfoDic[lAssetBundleName];

            rABI.Init(lCat, lAssetBundleName, lFileName, null, lVersion, lFileSize);

            _updatedAssetBundleCount.Value++;

            lFileSizeSum += rABI._FileSize;

            if(lFileSizeSum > 3000000)
            {
                lFileSizeSum = 0;
                yield return null;
            }
        }

        if (Directory.Exists(LocalAssetBundlePathByCategory(lCat)))
        {
            var existingFileList = Directory.GetFiles(LocalAssetBundlePathByCategory(lCat)).ToList();

            for (int i = 0; i < existingFileList.Count; i++)
            {
                existingFileList[i] = existingFileList[i].Replace("\\", "/");
            }

            for (var j = 0; j < existingFileList.Count; j++)
            {
                if (!lRequiredFileList.Contains(existingFileList[j]))
                {
                    File.Delete(existingFileList[j]);

                    // Each deletion is followed by a yield, so at most one file is deleted per
                    // frame here.
                    yield return null;
                }
            }
        }

        yield return null;

        aCategoryList.Remove(aCategoryList[0]);
        aCategoryCheckDic.Remove(lCat.ToString());

        if (aCategoryList.Count == 0)
        {
            SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false, "AssetBundleMan.UpdateAssetBundleInfoAllSubAsync()");
            aOnDone();
        }
        else
        {
            StartCoroutine(UpdateAssetBundleInfoAllSubAsync(aCategoryCheckDic, aCategoryList, aOnDone));
        }
    }

    /// <summary>
    /// Combined fraction over all active downloaders: done plus in-flight bytes over total. With 10
    /// MB total, 4 MB done and 1 MB partly received it returns 0.5. With no downloaders, or only
    /// ones whose batches were cleared on completion, the total is 0 and it returns 1.
    /// </summary>
    public float _downloadProgress
    {
        get
        {
            long allTotal = 0;
            long allDone = 0;
            long allCur = 0;

            for (int i = 0; i < _DownloaderList.Count; i++)
            {
                allTotal += _DownloaderList[i]._total;
                allDone += _DownloaderList[i]._done;
                allCur += _DownloaderList[i]._cur;
            }

            if (allTotal == 0) return 1f;

            return (float)((double)(allDone + allCur) / (double)allTotal);
        }
    }

    /// <summary>
    /// Same sums as _downloadProgress formatted as done over total, for example "5.00MB/10.00MB".
    /// </summary>
    public string _downloadSize
    {
        get
        {
            long allTotal = 0;
            long allDone = 0;
            long allCur = 0;

            for (int i = 0; i < _DownloaderList.Count; i++)
            {
                allTotal += _DownloaderList[i]._total;
                allDone += _DownloaderList[i]._done;
                allCur += _DownloaderList[i]._cur;
            }

            var allSizeTxt = ToStrFileSize(allTotal) + "MB";
            var downSizeTxt = ToStrFileSize(allDone + allCur) + "MB";

            return downSizeTxt + "/" + allSizeTxt;
        }
    }

    /// <summary>
    /// Progress text for the deferred save: the total is cached in _SaveLaterTotalSize when read
    /// while zero, and done is that total minus the bytes still parked. With 10 MB cached and 4 MB
    /// still parked it shows "6.00MB/10.00MB".
    /// </summary>
    public string _saveFileSize
    {
        get
        {
            if(_SaveLaterTotalSize == 0)
            {
                for (int i = 0; i < _SaveFileLaterList.Count; i++)
                {
                    _SaveLaterTotalSize += _SaveFileLaterList[i]._FileSize;
                }
            }

            long allTotal = _SaveLaterTotalSize;
			long allCur = 0;

			for (int i = 0; i < _SaveFileLaterList.Count; i++)
			{
				allCur += _SaveFileLaterList [i]._FileSize;
			}

            var allDone = allTotal - allCur;

            var allSizeTxt = ToStrFileSize(allTotal) + "MB";
            var downSizeTxt = ToStrFileSize(allDone) + "MB";

            return downSizeTxt + "/" + allSizeTxt;
        }
    }


    /// <summary>
    /// Fraction of the batches' bytes already verified on disk, ignoring downloaded-but-unchecked
    /// and in-flight bytes; 1 with no active batch.
    /// </summary>
    public float _downloadProgreessHave
    {
        get
        {
            float allTotal = 0;
            float allHave = 0;

            for (int i = 0; i < _DownloaderList.Count; i++)
            {
                allTotal += _DownloaderList[i]._total;
                allHave += _DownloaderList[i]._have;
            }

            if (allTotal == 0) return 1f;

            return (float)((double)allHave / (double)allTotal);
        }
    }

    /// <summary>
    /// Staging list filled by the DownloadReq methods and handed to the next StartDownload.
    /// </summary>
    private List<ABCategoryInfo.ABInfo> _DownloadReqList = new List<ABCategoryInfo.ABInfo>();
    /// <summary>
    /// Active downloaders; each is removed when its batch completes.
    /// </summary>
    private List<AssetbundleDownloader> _DownloaderList = new List<AssetbundleDownloader>();

    /// <summary>
    /// Moves everything staged so far, plus aDownloadReqList, into a new downloader and starts it.
    /// With nothing to download aOnDone runs at once and neither a downloader nor the start
    /// callback is involved. The mini loading indicator is hidden only when the last active
    /// downloader finishes, and aOnDone runs after its downloader has been removed.
    /// </summary>
    public void StartDownload(System.Action aOnDone, System.Action aOnStartDownload = null,List<ABCategoryInfo.ABInfo> aDownloadReqList = null)
    {
        if(aDownloadReqList != null)
        {
            _DownloadReqList.AddRange(aDownloadReqList);
        }

        if (_DownloadReqList.Count == 0)
        {
            aOnDone(); return;
        }

        var lDP = new AssetbundleDownloader();

        _DownloaderList.Add(lDP);

        // Runs after the downloader is registered but before it starts its first entry.
        if(aOnStartDownload != null)
        {
            aOnStartDownload();
        }

        lDP.StartDownload(() => 
        {
            _DownloaderList.Remove(lDP);

            if (_DownloaderList.Count == 0)
            {
                SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false, "AssetBundleMan.StartDownload()");
                
            }

            aOnDone();
            
        }, _DownloadReqList);

        // The downloader copied the entries with AddRange, so clearing the staging list does not
        // affect its lists.
        _DownloadReqList.Clear();
    }

    /// <summary>
    /// Stages one bundle unless it is on disk, downloaded or downloading; a missing catalogue,
    /// category or name stages nothing. The name is lowercased for the lookup, so only lowercase
    /// catalogue keys can be found.
    /// </summary>
    public void DownloadReqByIndividual(ABCategory aCategory, string aAssetBundleName)
    {
        if (_ABCategoryDic == null)
        {
            return;
        }

        if(!_ABCategoryDic.ContainsKey(aCategory))
        {
            return;
        }

        if(!_ABCategoryDic[aCategory]._AbInfoDic.ContainsKey(aAssetBundleName.ToLower()))
        {
            return;
        }

        var lABI = _ABCategoryDic[aCategory]._AbInfoDic[aAssetBundleName.ToLower()];

        List<ABCategoryInfo.ABInfo> lDownloadList = new List<ABCategoryInfo.ABInfo>();

        if (!lABI._dontNeedDownload)
        {
            lDownloadList.Add(lABI);
        }

        _DownloadReqList.AddRange(lDownloadList);
    }

    /// <summary>
    /// All-or-nothing: every category and lowercased name is checked first, and a single unknown
    /// one returns with nothing staged. Each entry not on disk, downloaded or downloading is then
    /// staged; a name listed twice is staged twice.
    /// </summary>
    public void DownloadReqByIndividualList(Dictionary<ABCategory, List<string>> aAssetBundleDic)
    {
        if (_ABCategoryDic == null)
        {
            return;
        }

        foreach (var pair in aAssetBundleDic)
        {
            if (!_ABCategoryDic.ContainsKey(pair.Key))
            {
                return;
            }

            foreach (var name in pair.Value)
            {
                if (!_ABCategoryDic[pair.Key]._AbInfoDic.ContainsKey(name.ToLower()))
                {
                    return;
                }
            }
        }

        List<ABCategoryInfo.ABInfo> lDownloadList = new List<ABCategoryInfo.ABInfo>();

        foreach (var pair in aAssetBundleDic)
        {
            foreach (var name in pair.Value)
            {
                if (!_ABCategoryDic[pair.Key]._AbInfoDic.ContainsKey(name.ToLower()))
                {
                    return;
                }

                var lABI = _ABCategoryDic[pair.Key]._AbInfoDic[name.ToLower()];

                if (!lABI._dontNeedDownload)
                {
                    lDownloadList.Add(lABI);
                }
            }
        }

        _DownloadReqList.AddRange(lDownloadList);
    }

    /// <summary>
    /// Stages every entry of the category that still needs downloading.
    /// </summary>
    public void DownloadReqByCategory(ABCategory aCategory)
    {
        if (_ABCategoryDic == null)
        {
            return;
        }

        if (!_ABCategoryDic.ContainsKey(aCategory))
        {
            return;
        }

        List<ABCategoryInfo.ABInfo> lDownloadList = new List<ABCategoryInfo.ABInfo>();

        foreach (var pair in _ABCategoryDic[aCategory]._AbInfoDic)
        {
            if (!pair.Value._dontNeedDownload)
            {
                lDownloadList.Add(pair.Value);
            }
        }

        _DownloadReqList.AddRange(lDownloadList);
    }

    /// <summary>
    /// Same as DownloadReqByCategory for several categories, except that one unknown category
    /// stages nothing at all.
    /// </summary>
    public void DownloadReqByCategoryList(List<ABCategory> aList)
    {
        if (_ABCategoryDic == null)
        {
            return;
        }

        for (int i = 0; i < aList.Count; i++)
        {
            if (!_ABCategoryDic.ContainsKey(aList[i]))
            {
                return;
            }
        }

        List<ABCategoryInfo.ABInfo> lDownloadList = new List<ABCategoryInfo.ABInfo>();

        for (int i = 0; i < aList.Count; i++)
        {
            foreach (var pair in _ABCategoryDic[aList[i]]._AbInfoDic)
            {
                if (!pair.Value._dontNeedDownload)
                {
                    lDownloadList.Add(pair.Value);
                }
            }
        }

        _DownloadReqList.AddRange(lDownloadList);
    }

    /// <summary>
    /// If any essential entry is missing from disk, clears the _BlockBtn flag on the mini loading
    /// and fade instances that exist and shows a confirmation with the download size. Confirming
    /// stages and starts the download, then calls aOnDownloadStart right after the start, while
    /// aOnDownloadDone waits for completion. With nothing missing aOnDownloadDone runs at once.
    /// </summary>
    public void CheckEssentialDownload(System.Action aOnDownloadStart, System.Action aOnDownloadDone, bool aContinueToAllDownlaod = true)
    {
        List<ABCategory> lList = _essantialCategoryList;

        long lSizeMB = SingletonBehaviour<AssetBundleMan>.i.GetSizeOfAssetBundleDonwLoadByCategoryList(lList);

        // The value is in bytes; ToStrFileSize converts it for the popup text.
        if (lSizeMB != 0)
        {
            if (MiniLoading.i)
            {
                MiniLoading.i._BlockBtn = false;
            }

            if (SingletonBehaviour<FadeMan>.i)
            {
                SingletonBehaviour<FadeMan>.i._BlockBtn = false;
            }

            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "必須ゲームデータをダウンロードします。\n（" + ToStrFileSize(lSizeMB) + "MB）", "ダウンロード", pop => 
            {
                pop.Close(0.2f);

                SingletonBehaviour<AssetBundleMan>.i.DownloadReqByCategoryList(lList);
                SingletonBehaviour<AssetBundleMan>.i.StartDownload(() =>
                {
                    aOnDownloadDone();
                });

                aOnDownloadStart();
            });
        }
        else
        {
            aOnDownloadDone();
        }
    }

    /// <summary>
    /// Offers the optional download of every missing entry unless it was skipped before. Skipping
    /// stores the download_cancel key, so later calls go straight to aOnDownloadDone until
    /// DeleteAssetBundle removes it. Accepting shows the cancel button, stages all categories and
    /// starts the download, calling aOnDownloadStart before and aOnDownloadDone after it. Every
    /// path ends in aOnDownloadDone, which may be null.
    /// </summary>
    private void CheckAllDownload(System.Action aOnDownloadStart, System.Action aOnDownloadDone)
    {
        List<ABCategory> lList = _allCategoryList;

        long lSizeMB = SingletonBehaviour<AssetBundleMan>.i.GetSizeOfAssetBundleDonwLoadByCategoryList(lList);

        if (lSizeMB != 0)
        {
            if (!Player.Instance.HasKey("download_cancel"))
            {
                if (MiniLoading.i)
                {
                    MiniLoading.i._BlockBtn = false;
                }

                if (SingletonBehaviour<FadeMan>.i)
                {
                    SingletonBehaviour<FadeMan>.i._BlockBtn = false;
                }
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "追加ゲームデータがあります。\n（" + ToStrFileSize(lSizeMB) + "MB）\nダウンロードしますか？\nスキップも可能です。\n\nスキップすると必要な時にダウンロードされます。\nあとで設定からまとめてダウンロードも可能です。", "ダウンロード", pop2 =>
                {
                    pop2.Close(0.2f);

                    if(aOnDownloadStart != null)
                    {
                        aOnDownloadStart();
                    }

                    SingletonBehaviour<LoadingMan>.i.ShowCancelButton();
                    SingletonBehaviour<AssetBundleMan>.i.DownloadReqByCategoryList(lList);
                    SingletonBehaviour<AssetBundleMan>.i.StartDownload(() =>
                    {
                        aOnDownloadDone();
                    });
                }, "スキップ", pop2 =>
                 {
                     // Only the key's presence is checked; an empty string is stored.
                     Player.Instance.SetString("download_cancel", string.Empty);

                     pop2.Close(0.2f);

                     if (aOnDownloadDone != null)
                     {
                         aOnDownloadDone();
                     }
                 },true);
            }
            else
            {
                if (aOnDownloadDone != null)
                {
                    aOnDownloadDone();
                }
            }
        }
        else
        {
            if (aOnDownloadDone != null)
            {
                aOnDownloadDone();
            }
        }
    }


    /// <summary>
    /// Synchronous lookup by lowercased name: null when the catalogue is not built or the name is
    /// unknown, otherwise whatever ABInfo.Load returns, which is null for a bundle not verified on
    /// disk. A category missing from the catalogue makes the indexer throw.
    /// </summary>
    public AssetBundle LoadAssetBundle(ABCategory aCategory, string aAssetBundleName, bool dontDestroy = false)
    {
        if (_ABCategoryDic == null)
        {
            return null;
        }

        var lABC = _ABCategoryDic[aCategory];

        ABCategoryInfo.ABInfo lABI;

        string lFileName = aAssetBundleName.ToLower();

        if (lABC._AbInfoDic.ContainsKey(lFileName))
        {
            lABI = lABC._AbInfoDic[lFileName];

            return lABI.Load(dontDestroy);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Asynchronous lookup; unlike LoadAssetBundle it needs the catalogue already built. A known
    /// name goes to ABInfo.LoadAsync, which may download first and passes null when that fails; an
    /// unknown name calls aOnNotFound if given.
    /// </summary>
    public void LoadAssetBundleAsync(ABCategory aCategory, string aAssetBundleName, System.Action<AssetBundle> aOnDone, System.Action aOnNotFound = null)
    {
        var lABC = _ABCategoryDic[aCategory];

        ABCategoryInfo.ABInfo lABI;

        string lFileName = aAssetBundleName.ToLower();

        if (lABC._AbInfoDic.ContainsKey(lFileName))
        {
            lABI = lABC._AbInfoDic[lFileName];

            lABI.LoadAsync((ab) => { aOnDone(ab); });
        }
        else
        {
            if (aOnNotFound != null)
            {
                aOnNotFound();
            }
        }
    }
    #endregion API
    #endregion MainLogic

    #region AssetBundle Loader
    #region LoadAssetbundle

    #region Await
    /// <summary>
    /// Average progress of pending bundle and asset loads, 1 when none are pending: loads at 0.2
    /// and 0.6 give 0.4.
    /// </summary>
    public float _loadProgress
    {
        get
        {
            if (_AOList.Count == 0)
            {
                return 1f;
            }

            float lSum = 0;

            for (int i = 0; i < _AOList.Count; i++)
            {
                lSum += _AOList[i].progress;
            }

            return lSum / _AOList.Count;
        }
    }
    #endregion Await

    /// <summary>
    /// Pending async operations, added when a load starts and removed when it completes.
    /// </summary>
    private List<AsyncOperation> _AOList = new List<AsyncOperation>();

    /// <summary>
    /// Synchronous asset load, without the loading indicator or progress tracking.
    /// </summary>
    public T LoadSingleAsset<T>(AssetBundle aAssetBundle, string aAssetName) where T : UnityEngine.Object
    {
        return aAssetBundle.LoadAsset<T>(aAssetName);
    }

    public UnityEngine.Object LoadSingleAsset(AssetBundle aAssetBundle, string aAssetName, System.Type aType)
    {
        return aAssetBundle.LoadAsset(aAssetName, aType);
    }

    /// <summary>
    /// Loads one asset of type T asynchronously and reports through one of the callbacks: an empty
    /// name fails at once, a loaded asset goes to aOnDone cast with as, and a missing asset goes to
    /// aOnError. The request is tracked in _AOList for _loadProgress, and the mini loading
    /// indicator covers the wait unless that manager's instance exists.
    /// </summary>
    public void LoadSingleAssetAsync<T>(AssetBundle aAssetBundle, string aAssetName, System.Action<T> aOnDone, System.Action aOnError) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(aAssetName))
        {
            aOnError();
            return;
        }

        if (!VGQuestTPSManager.i)
        {
            SingletonBehaviour<LoadingMan>.i.ShowMiniLoading(true, "AssetBundleMan.LoadSingleAssetAsync()  " + aAssetName);
        }

        if (SingletonBehaviour<AssetBundleMan>.i._Log)
        {
            Debug.Log("アセットバンドル " + aAssetBundle.name + "から" + aAssetName + "をロードします");
        }

        AssetBundleRequest abr = aAssetBundle.LoadAssetAsync<T>(aAssetName);

        _AOList.Add(abr);

        MonoBehaviourExtension.WaitUntil(this, () => abr.isDone, () =>
        {
            _AOList.Remove(abr);

            if (!VGQuestTPSManager.i)
            {
                SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false, "AssetBundleMan.LoadSingleAssetAsync()  " + aAssetName);
            }

            // Unity's bool conversion is false for a null or destroyed object, which routes it to
            // aOnError.
            if (abr.asset)
            {
                if (SingletonBehaviour<AssetBundleMan>.i._Log
                    && abr.asset)
                {
                    Debug.Log("アセットバンドル " + aAssetBundle.name + "から" + aAssetName + "をロードしました");
                }

                aOnDone(abr.asset as T);
            }
            else
            {
                if (SingletonBehaviour<AssetBundleMan>.i._Log
                    && !abr.asset)
                {
                    Debug.Log("アセットバンドル " + aAssetBundle.name + "から" + aAssetName + "のロードに失敗しました");
                }

                aOnError();
            }

        });
    }

    /// <summary>
    /// Untyped variant; unlike the generic one, an empty name reports aOnDone(null) instead of
    /// aOnError.
    /// </summary>
    public void LoadSingleAssetAsync(AssetBundle aAssetBundle, string aAssetName, System.Type aType, System.Action<UnityEngine.Object> aOnDone, System.Action aOnError)
    {
        if (string.IsNullOrEmpty(aAssetName))
        {
            aOnDone(null);
            return;
        }

        if (!VGQuestTPSManager.i)
        {
            SingletonBehaviour<LoadingMan>.i.ShowMiniLoading(true, "AssetBundleMan.LoadSingleAssetAsync() " + aAssetName);
        }

        if (SingletonBehaviour<AssetBundleMan>.i._Log)
        {
            Debug.Log("アセットバンドル " + aAssetBundle.name + "から" + aAssetName + "をロードします");
        }

        AssetBundleRequest abr = aAssetBundle.LoadAssetAsync(aAssetName, aType);

        _AOList.Add(abr);

        MonoBehaviourExtension.WaitUntil(this, () => abr.isDone, () =>
        {

            _AOList.Remove(abr);

            if (!VGQuestTPSManager.i)
            {
                SingletonBehaviour<LoadingMan>.i.HideMiniLoading(false, "AssetBundleMan.LoadSingleAssetAsync()  " + aAssetName);
            }

            if (abr.asset)
            {
                if (SingletonBehaviour<AssetBundleMan>.i._Log
                    && abr.asset)
                {
                    Debug.Log("アセットバンドル " + aAssetBundle.name + "から" + aAssetName + "をロードしました");
                }

                aOnDone(abr.asset);
            }
            else
            {
                if (SingletonBehaviour<AssetBundleMan>.i._Log
                    && !abr.asset)
                {
                    Debug.Log("アセットバンドル " + aAssetBundle.name + "から" + aAssetName + "のロードに失敗しました");
                }

                aOnError();
            }

        });
    }

    /// <summary>
    /// Loads the named assets one after another and returns them keyed by each object's own name,
    /// which can differ from the requested name. aAssetList is emptied in the process, so pass a
    /// copy to keep it. A failure calls aOnError and stops without calling aOnDone; an empty list
    /// returns an empty dictionary at once.
    /// </summary>
    public void LoadMultiAssetAsync<T>(AssetBundle aAssetBundle, List<string> aAssetList, System.Action<Dictionary<string, T>> aOnDone, System.Action aOnError) where T : UnityEngine.Object
    {
        Dictionary<string, T> lObjDic = new Dictionary<string, T>();

        LoadMultiAssetAsyncSub(aAssetBundle, lObjDic, aAssetList, aOnDone, aOnError);
    }

    /// <summary>
    /// Each step loads the first remaining name, removes it and recurses from the load callback, so
    /// the next load starts only after the previous one completes.
    /// </summary>
    private void LoadMultiAssetAsyncSub<T>(AssetBundle aAssetBundle, Dictionary<string, T> aObjDic, List<string> aAssetList, System.Action<Dictionary<string, T>> aOnDone, System.Action aOnError) where T : UnityEngine.Object
    {
        if (aAssetList.Count == 0)
        {
            aOnDone(aObjDic); return;
        }

        LoadSingleAssetAsync<T>(aAssetBundle, aAssetList[0], (obj) =>
        {
            // obj is null when the as-cast to T fails, and such an asset is left out.
            if (obj)
            {
                // Two assets with the same object name make Add throw.
                aObjDic.Add(obj.name, obj);
            }

            aAssetList.Remove(aAssetList[0]);

            LoadMultiAssetAsyncSub(aAssetBundle, aObjDic, aAssetList, aOnDone, aOnError);

        }, () => { aOnError(); });
    }
    #endregion LoadAssetbundle
    #endregion AssetBundle Loader
}
