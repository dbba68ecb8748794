/*
 * Drives an EnhancedScroller as a picker of sprite cells. It supplies the cells as the scroller's
 * delegate, snaps to the cell under the centre when a drag ends, and publishes the settled index
 * through OnValueChanged. It can also advance one cell at a time on a timer. Init must run first,
 * since it creates the subject, hooks the drag-end snap and reloads the data. Text labels are
 * hidden while the scroller moves and shown again once it stops.
 */
using System.Collections.Generic;
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace UnionBattleFront
{
    public class FrontCylinder : MonoBehaviour, IEnhancedScrollerDelegate
    {
        public float velocity;
        public int currentIndex;

        public List<Sprite> list;
        public List<string> strList;
        public List<Text> TextList;

        public EnhancedScroller scroller;
        public FrontCylinderCellView cellPrefab;

        public int cellviewSize;

        public Subject<int> OnValueChanged { get; set; }
        public Subject<int> OnClickCell { get; set; }

        public Transform cylinderTrans;

        /// <summary>
        /// These remember the last AutoScroll call so that each finished jump can re-arm the timer.
        /// </summary>
        private float autoDuration;
        private bool isAutoScroll;

        /// <summary>
        /// Holds the pending auto-scroll timer subscription so that a new call can cancel it.
        /// </summary>
        IDisposable disposables;

        public void Init()
        {
            // OnValueChanged is created here, so no jump may complete before Init has run.
            OnValueChanged = new Subject<int>();

            scroller.Delegate = this;
            scroller.ReloadData();

            scroller.ScrollRect.OnEndDragAsObservable().Subscribe(_ =>
            {
                ChangedIndex(GetActiveCellIndex());
            }).AddTo(this);

            // The object is left inactive after setup; a timer that fires while it is inactive is
            // dropped by AutoScroll's filter.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 指定したIndexに移動する処理
        /// </summary>
        /// <param name="dataIndex"></param>
        public void ChangedIndex(int dataIndex)
        {
            //　指定したIndexのセルを表示するところまでスクロール
            scroller.JumpToDataIndex(dataIndex, 0f, 0f, true, EnhancedScroller.TweenType.linear, 0.3f, () =>
            {
                // The modulo folds the cell view index back into the data range; with 4 sprites,
                // index 5 becomes 1.
                currentIndex = GetActiveCellIndex() % list.Count;
                OnValueChanged.OnNext(currentIndex);

                // Each finished jump re-arms the timer, so auto-scroll runs as a chain of one-shot
                // timers.
                if (isAutoScroll) AutoScroll(autoDuration);
            });
        }

        void Update()
        {
            if (scroller.Velocity.y == 0)
            {
                if (TextList != null)
                {
                    foreach (var text in TextList)
                    {
                        if (text)
                        {
                            if (!text.gameObject.activeInHierarchy)
                            {
                                text.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
            else
            {
                if (TextList != null)
                {
                    foreach (var text in TextList)
                    {
                        if (text)
                        {
                            if (text.gameObject.activeInHierarchy)
                            {
                                text.gameObject.SetActive(false);
                                // Hidden texts lose their content, and showing them again does not
                                // restore it.
                                text.text = string.Empty;
                            }
                        }
                    }
                }
            }
        }

        // 現在アクティブなセルViewのIndexを返す
        public int GetActiveCellIndex()
        {
            // Samples half a cell past the scroll position; at position 300 with size 200 it
            // checks 400, the middle of the first visible cell.
            return scroller.GetCellViewIndexAtPosition(scroller.ScrollPosition + (cellviewSize / 2));
        }
        public void AutoScroll(float duration)
        {
            if (disposables != null)
            {
                // Disposing the previous timer keeps at most one auto-advance pending.
                disposables.Dispose();
                disposables = null;
            }

            autoDuration = duration;
            isAutoScroll = true;

            // Observable.Timer emits once. If a filter rejects that tick, no step happens and the
            // chain stops until AutoScroll is called again.
            disposables = Observable.Timer(TimeSpan.FromSeconds(duration))
            .Where(x =>
            {
                return this.gameObject.activeSelf;
            })
            .Where(x =>
            {
                // A mouse press in the same frame, or a tween already running, cancels this step.
                return !Input.GetMouseButtonDown(0) && !scroller.IsTweening;
            })
            .Subscribe(_ =>
            {
                // Moves to the next cell and wraps around, so index 3 of 4 goes to 0.
                ChangedIndex((GetActiveCellIndex() + 1) % (this.list.Count));

            }).AddTo(this);
        }
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // 表示するCellを用意する
            var cellView = scroller.GetCellView(cellPrefab).GetComponent<FrontCylinderCellView>();

            // 表示する値を設定
            cellView.img.sprite = list[dataIndex];

            // The index only needs to fall within strList; the message shown is fixed and does not
            // come from the entry.
            if (dataIndex >= 0 && dataIndex < strList.Count)
            {
                cellView.text.text = "現在は開催していません";
            }

            cellView.gameObject.SetActive(true);

            return cellView;
        }


        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every cell has the same size, which GetActiveCellIndex depends on for its half-cell
            // offset.
            return cellviewSize;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            // The cell count follows the sprite list, so strList may be shorter than list.
            return list.Count;
        }
    }
}
