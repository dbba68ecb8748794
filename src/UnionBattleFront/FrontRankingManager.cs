/*
 * Shows a paged ranking list that the user can switch by ranking type through a cylinder selector
 * and by term through a dropdown. Changing either selection calls InitRanking. InitRanking fetches
 * the first page from the server when dicRankingDetail does not already hold it, and ReloadRanking
 * then binds this object as the scroller's delegate. While the scroller shows the last cached row,
 * a throttled subscription calls AddData to fetch and append the next page. dicTermList must hold
 * a term list for each type the cylinder can select before Initialize runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using EnhancedUI.EnhancedScroller;
using DB;
using System;
using UniRx;
using System.Linq;

namespace UnionBattleFront
{
    public class FrontRankingManager : MonoBehaviour, IUnionBattleFront, IEnhancedScrollerDelegate
    {
        /// <summary>
        /// Term id used as the second key into dicRankingDetail; 0 means the current term, and the
        /// value is read from dicTermList entries, not from a dropdown index.
        /// </summary>
        public int currentTerm;
        /// <summary>
        /// RankingType cast to int; it selects the term list, the detail cache and the server
        /// ranking id.
        /// </summary>
        public int currentType;

        public FrontCylinder frontCylinder;
        public Dropdown pulldouwn;
        public EnhancedScroller scroller;
        public FrontRankingCellView cellPrefab;
        public FrontRankingCellView myCellView;

        public Dictionary<int, List<DB.Master.m_ranking>> dicRankingMaster; // master

        // termは0指定で現在
        public Dictionary<int, List<RankingTerm>> dicTermList;
        /// <summary>
        /// Fetched rankings keyed by type and then by term; lstRanking grows as AddData appends
        /// later pages.
        /// </summary>
        public Dictionary<int, Dictionary<int, RankingDetail>> dicRankingDetail;

        /// <summary>
        /// Cylinder index applied in OnOpen; a nonzero value goes through ChangedIndex instead of
        /// loading directly.
        /// </summary>
        private int initIndex;

        /// <summary>
        /// Set once a page returns fewer than GET_ITEM_SIZE rows, which blocks further page
        /// requests for the shown list.
        /// </summary>
        private bool isEmpty;
        private const int GET_ITEM_SIZE = 10;

        /// <summary>
        /// Paging watcher on the scroller's end index; it is disposed on close and before each
        /// InitRanking, so at most one watcher is active.
        /// </summary>
        IDisposable disposables;

        public void Initialize(RankingType rankingType = RankingType.personal)
        {
            initIndex = (int)rankingType;
            // Walks backwards so RemoveAt does not shift indices still to visit; entries at index
            // dicTermList.Count or above are dropped, e.g. with 2 term lists and 3 entries, index
            // 2 goes.
            for (int i = frontCylinder.list.Count - 1; i >= 0; --i)
            {
                if (dicTermList.Count > i)
                {
                    continue;
                }
                frontCylinder.list.RemoveAt(i);
            }
            frontCylinder.Init();
            // 種別が変更された
            frontCylinder.OnValueChanged.Subscribe(x => {
                currentType = x;
                currentTerm = dicTermList[currentType][0].term; // とりあえず変更したら頭に戻す
                SetPullDownTerm();
                InitRanking();

                Debug.LogFormat("OnChanged RankingType -> {0}", ((RankingType)currentType));
            }).AddTo(this);
            // The dropdown value is polled for changes, and the active check keeps changes made
            // while the view is closed from loading; the index x works because SetPullDownTerm
            // builds options in term list order.
            pulldouwn.ObserveEveryValueChanged(x => x.value).Where(x => this.gameObject.activeSelf).Subscribe(x => {
                currentTerm = dicTermList[currentType][x].term;
                InitRanking();
                Debug.LogFormat("OnChanged Term -> {0}", currentTerm);
            }).AddTo(this);
        }

        public void OnCloe()
        {
            // Stopping the paging watcher keeps AddData from firing while hidden; cached details
            // are kept, so reopening does not refetch them.
            this.gameObject.SetActive(false);
            frontCylinder.gameObject.SetActive(false);
            if (disposables != null) {
                disposables.Dispose();
                disposables = null;
            }
        }

        public void OnOpen()
        {
            this.gameObject.SetActive(true);
            frontCylinder.gameObject.SetActive(true);
            // For a nonzero index, the cylinder is moved with ChangedIndex, and loading happens in
            // the OnValueChanged handler from Initialize when that event fires.
            if (initIndex == 0) {
                SetPullDownTerm();
                InitRanking();
            } else {
                frontCylinder.ChangedIndex(initIndex);
            }
        }

        public void SetPullDownTerm()
        {
            List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
            var terms = dicTermList[currentType];
            for (int i = 0; i < terms.Count; ++i) {
                Dropdown.OptionData data = new Dropdown.OptionData() {
                    text = string.Format("開催期間 {0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}", terms[i].releasedAt, terms[i].expiredAt)
                };
                list.Add(data);
            }
            pulldouwn.options = list;
            // Selects the first term, the same one the cylinder handler sets as currentTerm.
            pulldouwn.value = 0;
        }

        public void InitRanking()
        {
            if (disposables != null) {
                disposables.Dispose();
                disposables = null;
            }
            // Detached so the scroller cannot ask for cells of a list that has not loaded yet.
            scroller.Delegate = null;
            // ロード
            if (!ContainsDetail(currentType, currentTerm)) {
                // Captured so that a late response for a selection the user has already left is
                // still cached but not shown.
                int reqType = currentType;
                int reqTerm = currentTerm;
                GameApi.GetUnionRankingDetail(GetRankingId(), currentTerm, 1, GET_ITEM_SIZE, (dt) => {
                    SetRankingDetail(dt);
                    if (reqType == currentType && reqTerm == currentTerm) {
                        ReloadRanking();
                    }
                });
                return;
            }
            ReloadRanking();
        }

        public void ReloadRanking()
        {
            isEmpty = false;
            scroller.Delegate = this;
            scroller.ReloadData(0.0f);
            switch ((RankingType)currentType)
            {
                case RankingType.personal:
                case RankingType.inGuild:
                    myCellView.SetUserData(dicRankingDetail[currentType][currentTerm].myRanking);
                    break;
                case RankingType.guild:
                    myCellView.SetGuildData(dicRankingDetail[currentType][currentTerm].myRanking);
                    break;
            }

            // The null check stops a second watcher from being added while one is already running.
            if (disposables == null && dicRankingDetail[currentType][currentTerm].lstRanking.Count >= GET_ITEM_SIZE) { // これ10件ない場合はストップする
                // Fires when EndDataIndex reaches the last cached row, e.g. index 19 of 20 rows; x
                // > 0 ignores the empty start, and ThrottleFirst drops repeats within one second
                // so that one page is requested.
                disposables = scroller.ObserveEveryValueChanged(x => x.EndDataIndex)
                    .Where(x => this.gameObject.activeSelf) // もrankingが開いているとき
                    .Where(x => !isEmpty) // もしロード完了していたらもえない
                    .Where(x => x > 0 && (dicRankingDetail[currentType][currentTerm].lstRanking.Count - 1) == x) // 終端でした
                    .ThrottleFirst(System.TimeSpan.FromSeconds(1))
                    .Subscribe(_ => {
                    AddData();
                }).AddTo(this);
            }
        }

        /// <summary>
        /// The first response for a type and term is kept; a later one for the same key is ignored,
        /// so pages appended to it are not overwritten.
        /// </summary>
        public void SetRankingDetail(RankingDetail dt)
        {
            if (dicRankingDetail == null)
            {
                dicRankingDetail = new Dictionary<int, Dictionary<int, RankingDetail>>();
            }

            int type = (int)dt.RankingType;
            if (!dicRankingDetail.ContainsKey(type))
            {
                dicRankingDetail[type] = new Dictionary<int, RankingDetail>();
            }

            if (!dicRankingDetail[type].ContainsKey(dt.term))
            {
                dicRankingDetail[type][dt.term] = dt;
            }
        }

        public void AddData()
        {
            int reqType = currentType;
            int reqTerm = currentTerm;
            // The next page follows from the cached row count, e.g. 20 rows gives page 2, so page
            // 3 is requested.
            GameApi.GetUnionRankingDetail(GetRankingId(), currentTerm, GetCurrentPage() + 1, GET_ITEM_SIZE, (dt) => {
                if (reqType != currentType || reqTerm != currentTerm) {
                    return;
                }

                // A short page marks the end but is still appended below.
                if (dt.lstRanking.Count < GET_ITEM_SIZE) {
                    isEmpty = true;
                }
                // Velocity and position are saved so that rebuilding the scroller after the append
                // leaves the user's scroll where it was.
                var v = scroller.Velocity;
                float p = scroller.ScrollPosition;
                scroller.ClearAll(); // 一旦全部削除
                dicRankingDetail[currentType][currentTerm].lstRanking.AddRange(dt.lstRanking);
                scroller.ReloadData(0.0f); // やっぱ再度読み込む
                scroller.ScrollPosition = p;
                scroller.Velocity = v;
            });
        }

        public int GetCurrentPage()
        {
            // Float division then ceiling, so a partial last page counts: 25 rows gives 2.5,
            // rounded up to 3.
            float added = dicRankingDetail[currentType][currentTerm].lstRanking.Count / (float)GET_ITEM_SIZE;
            return Mathf.CeilToInt(added);
        }

        /// <summary>
        /// 必要なcellを返す
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // dataIndex indexes lstRanking directly; GetNumberOfCells bounds it to the cached row
            // count.
            FrontRankingCellView item = scroller.GetCellView(cellPrefab).GetComponent<FrontRankingCellView>();
            switch ((RankingType)currentType)
            {
                case RankingType.personal:
                case RankingType.inGuild:
                    item.SetUserData(dicRankingDetail[currentType][currentTerm].lstRanking[dataIndex]);
                    break;
                case RankingType.guild:
                    item.SetGuildData(dicRankingDetail[currentType][currentTerm].lstRanking[dataIndex]);
                    break;
            }
            item.gameObject.SetActive(true);
            return item;
        }

        /// <summary>
        /// 個々のcellの大きさを返す
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row takes the prefab's height, whatever dataIndex is.
            return cellPrefab.GetComponent<RectTransform>().sizeDelta.y;
        }

        /// <summary>
        /// Returns the number of cells the scroller will have
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return dicRankingDetail[currentType][currentTerm].lstRanking.Count;
        }

        /// <summary>
        /// termListをランキングの種類ごとにまとめる
        /// </summary>
        public void ReloadTermList()
        {
            // Regroups dicTermList from ranking id keys to ranking type keys, so that the current
            // and previous ids of one type share a list; the first id's list object is reused and
            // later lists are appended onto it.
            Dictionary<int, List<RankingTerm>> newTermList = new Dictionary<int, List<RankingTerm>>();
            int newType = 0;
            foreach (var pair in dicTermList)
            {
                newType = (int)GetRankingType(pair.Key);
                if (!newTermList.ContainsKey(newType))
                {
                    newTermList.Add(newType, pair.Value);
                }
                else
                {
                    newTermList[newType].AddRange(pair.Value);
                }
            }
            dicTermList = newTermList;
        }

        public bool ContainsDetail(int type, int term)
        {
            // Term 0 is looked up directly; any other term must also appear in the type's term
            // list, so a cached term missing from dicTermList counts as absent and is fetched
            // again.
            if (dicRankingDetail != null && dicRankingDetail.ContainsKey(type))
            {
                if (term == 0) {
                    return dicRankingDetail[type].ContainsKey(term);
                }
                else {
                    if (dicTermList[type].Any(x => x.term == term)) {
                        return dicRankingDetail[type].ContainsKey(term);
                    } else {
                        return false;
                    }
                }
            }
            return false;
        }

        public int GetRankingId()
        {
            // Term 0 picks the current id of each type and any other term picks the other id; an
            // unmatched type yields -1.
            switch ((RankingType)currentType) {
                case RankingType.guild :
                    return currentTerm == 0 ? 1 : 2;
                case RankingType.personal :
                    return currentTerm == 0 ? 3 : 4;
                case RankingType.inGuild :
                    return currentTerm == 0 ? 5 : 6;
            }
            return -1;
        }

        public RankingType GetRankingType(int rankingId)
        {
            // Pairs each current and previous id with its type; any unmatched id falls back to
            // personal.
            switch ((RankingId)rankingId) {
                case RankingId.guild_current :
                case RankingId.guild_previous :
                    return RankingType.guild;
                case RankingId.personal_current :
                case RankingId.personal_previous :
                    return RankingType.personal;
                case RankingId.in_guild_current :
                case RankingId.in_guild_previous :
                    return RankingType.inGuild;
                default :
                    return RankingType.personal;
            }
        }
    }
}
