/*
 * Shows the available gachas in a scrolling list and opens the gacha screen for a tapped entry.
 * During load preparation it requests item info and gacha info, counting each request in _LoadJob
 * and each success in _LoadJobDone. The gacha callback sorts the list by id, descending, and drops
 * hidden or expired entries. Once loaded, the presenter becomes the scroller's delegate, so the
 * scroller counts, sizes and fills its cells from m_gachaInfoList.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GachaListScenePresenter : SceneBehaviour, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate {
	[SerializeField] private Transform rectPopup;
	[NonSerialized] public List<GameApi.APIGachaInfo> m_gachaInfoList = new List<GameApi.APIGachaInfo>();
	[SerializeField, Header("セルのサイズ")] private float m_CellSize = 140;
	public EnhancedUI.EnhancedScroller.EnhancedScroller m_scroller;
	public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView m_cellViewPrefab;
	public override string _uiName { get { return "ガチャリスト"; } }
	public override HeaderMode _headerMode { get { return HeaderMode.common; } }
	public override bool _showSideMenu { get { return true; } }
	public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.gacha; } }
	public override Action _onClickBack { get { return () => SceneMan.Push("HomeNew", null, allowBack: true); } }

	public override void LoadPreparation(object aArgument) {
		base.LoadPreparation(aArgument);

		// The counter rises before the request starts, and _LoadJobDone rises only in the success
		// callback, so a failed request leaves the two counts unequal.
		_LoadJob++;
		GameApi.GetItemInfo(() => {
			_LoadJobDone++;
		}, (string e) => {
		});

		// ガチャ情報を読み込んでください
		_LoadJob++;
		m_gachaInfoList.Clear();
		GameApi.GetGachaInfo((gachaInfo) => {

			m_gachaInfoList = gachaInfo;
			// Negating the difference sorts by id, descending: for ids 3 and 5 the comparer gives
			// (3-5)*-1 = 2, which places 5 before 3.
			m_gachaInfoList.Sort((a,b) => (a.id - b.id) * -1);

			// メインストーリーガチャは非表示
			m_gachaInfoList.Remove(m_gachaInfoList.Find(a => a.id == 1000));

			// チュートリアル未完了の場合励まし編を非表示
			if (!TutorialMan.CheckTutorial()) {
				m_gachaInfoList.Remove(m_gachaInfoList.Find(a => a.id == 1));
			}

			// ガチャ期間の永過ぎをガチャリストから除外する
			var tTemp = m_gachaInfoList.FindAll(a => a.limit_time != 0);
			// Entries with limit_time 0 are never removed here; any other entry goes once its
			// limit_time is earlier than the current Unix time.
			m_gachaInfoList.RemoveAll(a => tTemp.Contains(a) && a.limit_time < Util.UnixTime.Now());

			_LoadJobDone++;
		}, (string error) => {
			Debug.LogError("ガチャの情報取得に失敗しました。:" + error);
		});


	}
	public override void OnLoaded(object aArgument, Action aOnFadeInDone = null) {

		base.OnLoaded(aArgument, aOnFadeInDone);

		// The delegate must be set before ReloadData, because the scroller asks it for the cell
		// count, sizes and views.
		m_scroller.Delegate = this;
		m_scroller.ReloadData();
	}
	public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex) {
		GachaListCell mCell = scroller.GetCellView(m_cellViewPrefab) as GachaListCell;
		
		Sprite sprite = null;
		SingletonBehaviour<ResourceMan>.i.GetBannerSpriteAsync(m_gachaInfoList[cellIndex].banner_small_img_id, spr => { sprite = spr; });
		
		mCell.SetData(m_gachaInfoList[cellIndex],sprite);

		// ThrottleFirst passes only the first click in each half-second window, and AddTo ties the
		// subscription to this component's lifetime.
		mCell.OnClickNode
			.ThrottleFirst(TimeSpan.FromSeconds(0.5f))
			.Subscribe(id => {
				m_gachaInfoList.Remove(m_gachaInfoList.Find(a => a.id == 1000));
				if (!TutorialMan.CheckTutorial()) {
					m_gachaInfoList.Remove(m_gachaInfoList.Find(a => a.id == 1));
				}
				Debug.Log("GachaID" +m_gachaInfoList[cellIndex].id);
				// The gacha id at this cell's index becomes the argument for the Gacha scene, with
				// back navigation allowed.
				SceneMan.Push("Gacha",m_gachaInfoList[cellIndex].id,allowBack:true);
			}).AddTo(this);
		return mCell;
	}

	private void NoItemGachaRemove(List<GameApi.APIGachaInfo> minfolist) {
		foreach (GameApi.APIGachaInfo tGachaInfo in minfolist) {
			// ガチャ配列
			List<Def.Enum.GachaDrawType> tGachaDrawList = new List<Def.Enum.GachaDrawType>();


			foreach (object tIope in System.Enum.GetValues(typeof(Def.Enum.GachaDrawType))) {
				int tand = tGachaInfo.draw_type & (int)tIope;
				if (tand > 0) {
					tGachaDrawList.Add((Def.Enum.GachaDrawType)tIope);
				}
			}


			foreach (Def.Enum.GachaDrawType tDrawType in tGachaDrawList) {
				switch (tDrawType) {
					case Def.Enum.GachaDrawType.ItemDrawTen:
						int tTempItemNum = 0;
						// アイテムチケットを所持しているかどうか。
						var tTen = GachaInfo.GetGachaTicketInfo(tGachaInfo.series_id,Def.Enum.ItemEffectType.GachaTenShot,out tTempItemNum);
						if (tTempItemNum >= 1) {
						}

						break;
					case Def.Enum.GachaDrawType.ItemDrawOne:
						int tTempTicketNum = 0;
						var tOne = GachaInfo.GetGachaTicketInfo(tGachaInfo.series_id,Def.Enum.ItemEffectType.GachaOneShot,out tTempTicketNum);

						if (tTempTicketNum >= 1) {
						}
						break;
				}
			}
		}
	}

	public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex) {
		// Every cell gets the same inspector-set m_CellSize, whatever its data index.
		return m_CellSize;
	}

	public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller) {
		// A null list yields zero cells instead of an exception.
		if (m_gachaInfoList == null) return 0;
		return m_gachaInfoList.Count;
	}
}
