/*
 * Singleton that shows and hides the loading screens and reports whether loading has finished. The
 * tips screen and the small wait indicator are created from Resources prefabs on demand and
 * parented under this object. Completion combines the scene progress kept here, the asset bundle
 * manager's download and load progress, and whether any loader is still in _ActiveList.
 * HideMiniLoading keeps rechecking that state until it can destroy the indicator.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;

//---------------------------------------------------------
// ロードの監視、ロードのイベント通知
//---------------------------------------------------------
public class LoadingMan : SingletonBehaviour<LoadingMan>
{
	public GameObject				_GoWait;
	public LoadingTips			_LoadingTips;
	PrefabLoader 					_QuestStart;						// クエスト開始前の背景

	public bool					_isLoaderLoading { get { return _ActiveList.Count != 0; } }

	public bool					_loadingAllDone
	{
		get
		{
			// Done only when each progress is exactly 1.0 and no loader is active;
			// _loadingExcludeDownloadDone leaves out the download check.
			return SingletonBehaviour<LoadingMan>.i._sceneLoadProgress == 1.0f &&
				SingletonBehaviour<AssetBundleMan>.i._downloadProgress == 1.0f &&
				SingletonBehaviour<AssetBundleMan>.i._loadProgress == 1.0f &&
				!_isLoaderLoading;
		}
	}

	public bool					_loadingExcludeDownloadDone
	{
		get
		{
			return
				SingletonBehaviour<LoadingMan>.i._sceneLoadProgress == 1.0f &&
				SingletonBehaviour<AssetBundleMan>.i._loadProgress == 1.0f &&
				!_isLoaderLoading;
		}
	}

	public List<ILoader>					_ActiveList = new List<ILoader>();
	float							_SceneLoadProgress = 1.0f;


	public float				_sceneLoadProgress
	{
		get
		{
			return _SceneLoadProgress;
		}
		set
		{
			_SceneLoadProgress = value;
		}
	}

	/// <summary>
	/// Calls the callback at once; aTutorial is not read.
	/// </summary>
	public void QuestStartLoading(System.Action aOnDone, bool aTutorial = false)
	{
		aOnDone.Invoke();
	}

	public void QuestLoaded()
	{
		// Does nothing unless _QuestStart has been assigned.
		if (_QuestStart)
		{
			DestroyImmediate(_QuestStart.gameObject);
		}
	}

	/// <summary>
	/// ロード表示を初期化する。
	/// </summary>
	void CreateLoadingTips()
	{
		_LoadingTips = Instantiate(Resources.Load<GameObject>("Prefab/LoadingTips")).GetComponent<LoadingTips>();
		_LoadingTips.transform.SetParent(transform);
		// Sibling order under this object places the tips at index 1 and the mini loading at index
		// 2.
		_LoadingTips.transform.SetSiblingIndex(1);
		var wCanvas = _LoadingTips.GetComponentsInChildren<Canvas>();
		for (int i = 0 ; i < wCanvas.Length; i++)
		{
			// Every canvas in the tips prefab renders through the main camera.
			wCanvas[i].worldCamera = CameraMan.i._MainCam;
		}
	}

	/// <summary>
	/// ロード表示を初期化する。
	/// </summary>
	void CreateMiniLoading()
	{
		_GoWait = Instantiate(Resources.Load<GameObject>("Prefab/MiniLoading"));
		_GoWait.transform.SetParent(transform);
		_GoWait.transform.SetSiblingIndex(2);
	}

    /// <summary>
	/// ロード表示のキャンセルボタンを有効にする。
	/// </summary>
	public void ShowCancelButton()
    {
        _LoadingTips._BtnCancel.gameObject.SetActive(true);
    }


	/// <summary>
	/// ロード表示を開始する。
	/// </summary>
	public void ShowLongLoadingTips(bool aReset = true, System.Action aOnDone = null)
	{
		// Skips when a LoadingTips instance already exists or a movie is playing.
		if (SingletonBehaviour<LoadingTips>.i)
		{
			return;
		}
		if (MovieScenePresenter.i && MovieScenePresenter.i._isMoviePlaying)
		{
			return;
		}
		CreateLoadingTips();
		_LoadingTips.ShowLongLoadingTips(aReset, aOnDone);
		// Unused assets are released each time a tips screen opens.
		Resources.UnloadUnusedAssets();
	}

	public void ShowShortLoadingTips(bool aReset = true, System.Action aOnDone = null, bool aHideTips = false)
	{
		if (SingletonBehaviour<LoadingTips>.i)
		{
			return;
		}
		if (MovieScenePresenter.i && MovieScenePresenter.i._isMoviePlaying)
		{
			return;
		}
		CreateLoadingTips();
		_LoadingTips.ShowShortLoadingTips(aReset, aOnDone, aHideTips);
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// ロード表示を隠す。
	/// </summary>
	public void HideLoadingTips()
	{
		if (!_LoadingTips)
		{
			return;
		}
		_LoadingTips.HideLoadingTips();
	}
	
	public void ShowMiniLoading(bool aBlockBtn = true, string reason = "")
	{
		Debug.Log("ShowMiniLoading:" + reason);
        // No indicator is shown while VGQuestTPSManager.i exists.
        if ( VGQuestTPSManager.i )
        {
            return;
        }
        // Created on first use and reused until a hide destroys it.
        if ( _GoWait == null )
		{
			CreateMiniLoading();
		}
		if ( _GoWait != null )
		{
			_GoWait.SetActive( true );
			MiniLoading.i._BlockBtn = aBlockBtn;
		}
	}

	public void HideMiniLoading(bool aForce = false, string reason = "")
	{
		Debug.Log("HideMiniLoading:" + reason);
		if (_GoWait != null)
		{
			if (aForce)
			{
				// A forced hide destroys at once and lifts button blocking without checking load
				// state.
				DestroyImmediate(_GoWait);
				MiniLoading.i._BlockBtn = false;
				return;
			}
			// If loading is not all done, the callback calls this method again, which waits
			// another 0.5 s, so the indicator stays until everything finishes.
			this.WaitForSeconds(0.5f, () =>
			{
				if (SingletonBehaviour<LoadingMan>.i._loadingAllDone)
				{
					MiniLoading.i._BlockBtn = false;
					DestroyImmediate(_GoWait);
				}
				else
				{
					HideMiniLoading(false, "LoadingMan.HideMiniLoading()");
				}
			});
		}
	}
}
