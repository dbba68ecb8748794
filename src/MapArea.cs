/*
 * Builds and runs one quest area map. Init copies the map sprite onto child renderers, spawns a
 * MapPoint under each MapPointMgr anchor, and sets each point to Lock, Try or UnLock from the
 * quest master rows and the player's QuestInfo list. It then wires tap handlers that pan the
 * camera and report the quest through QuestSelectScenePresenter.OnClickQuest, and places the
 * camera on the selected or most advanced point. Newly reachable points gathered in unLockPoints
 * are then revealed one by one by UnlockQuests and LookUnlockPoints, after which OnInited receives
 * 0. mapPoints and unLockPoints are filled by Init, so the other public methods rely on it having
 * run.
 */
using DB.Master;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// マップ毎にある クエストポイントなどを管理するクラス
/// </summary>
public class MapArea : MonoBehaviour
{
    [SerializeField] Image imgMapGrid;
    // Map上にあるクエストポイント
    [HideInInspector] public MapPoint[] mapPoints;
    // 現在選択中のQuestId
    private int currentSelectQuestId;
    // クエストポイントの触れない状態制御
    public CanvasGroup canvasGroup;
    // ロードの初期化完了を通知する
    public Subject<int> OnInited = new Subject<int>();

    // 開放ポイント
    List<MapPoint> unLockPoints = new List<MapPoint>();

    public MapArea()
    {
    }

    void FixedUpdate()
    {
        // Each fixed step shifts the offset by (-0.01, +0.01), so the grid keeps drifting
        // diagonally for as long as this component runs.
        this.imgMapGrid.material.SetTextureOffset("_MainTex", imgMapGrid.material.GetTextureOffset("_MainTex") + (Vector2.left + Vector2.up) / 100);
    }

    private void OnDestroy()
    {
        // Zeroing the offset on destroy removes the drift that FixedUpdate accumulated on the
        // material.
        if (imgMapGrid)
        {
            this.imgMapGrid.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
        }

        if (imgMapGrid)
        {
            imgMapGrid = null;
        }
        OnInited = null;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(List<QuestInfo> infos, bool showUnlock = true)
    {
        // Replaces any Inspector value with the grid image found under the presenter; FixedUpdate
        // scrolls it and OnDestroy resets it.
        imgMapGrid = QuestSelectScenePresenter.i.transform.Find("CanvasMap/imgMapGrid").GetComponent<Image>();

        // 子のSpriteRendererにmapのSpriteを当てる
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        var map = this.transform.Find("map");
        // Added here rather than taken from the prefab; the tap handler below turns interactable
        // off when an open point is tapped.
        canvasGroup = gameObject.AddComponent<CanvasGroup>();
        // Every SpriteRenderer under this object, at any depth, gets the sprite of the map child's
        // Image.
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sprite = map.GetComponent<Image>().sprite;
        }

        // The map is moved under front_canvas only after its sprite has been copied.
        map.SetParent(this.transform.Find("front_canvas"));
        // MapPointの初期化処理
        MapPointMgr[] points = this.transform.GetComponentsInChildren<MapPointMgr>();
        // One slot per MapPointMgr anchor in hierarchy order; the slot index is what SetOnClick
        // hands back to the tap handler.
        mapPoints = new MapPoint[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            // The prefab copy is parented to its anchor and its local position zeroed so it sits
            // exactly on the anchor.
            GameObject inst = Object.Instantiate(points[i].goMapPoint);
            if (inst != null)
            {
                inst.transform.SetParent(points[i].transform);
                inst.SetActive(true);
                inst.transform.localPosition = new Vector3(0, 0, 0);
                var mapPoint = inst.GetComponent<MapPoint>();
                // Binds the point to the master row for the anchor's QuestId; all later lookups
                // match points by quest.id.
                mapPoint.Init(MasterBase<m_quest>.Instance.ById(points[i].QuestId, false), false);
                mapPoints[i] = mapPoint;
            }
        }

        // エリア内のQuestIdと開放先のQuestIdを集める
        var all = MasterBase<DB.Master.m_quest>.GetAll(false);
        var filters = all.Where(x => x.area_id == Player.Instance.Battle.SelectedAreaId);
        List<int> filterIds = new List<int>();
        foreach (var filter in filters)
        {
            var master = all.Where(x => x.id == filter.id).FirstOrDefault();
            if (master != null)
            {
                filterIds.Add(master.id);
                if (master.unlock_quest_id1 != 0)
                {
                    filterIds.Add(master.unlock_quest_id1);
                }
                if (master.unlock_quest_id2 != 0)
                {
                    filterIds.Add(master.unlock_quest_id2);
                }
                if (master.unlock_quest_id3 != 0)
                {
                    filterIds.Add(master.unlock_quest_id3);
                }
                if (master.unlock_quest_id4 != 0)
                {
                    filterIds.Add(master.unlock_quest_id4);
                }
                if (master.unlock_quest_id5 != 0)
                {
                    filterIds.Add(master.unlock_quest_id5);
                }
            }
            filterIds.Add(filter.id);
        }

        // いったん全Pointの状態をLockにしておく
        for (int i = 0; i < mapPoints.Length; i++)
        {
            // Starting every point at Lock means a point only opens if the status pass below
            // promotes it.
            mapPoints[i].Status = PointStatusType.Lock;
        }

        // ポイントボタンのクリックイベント
        for (int i = 0; i < mapPoints.Length; i++)
        {
            mapPoints[i].btnObj.SetOnClick(i, (_i) =>
            {
                // The index comes from the callback argument instead of the captured loop variable
                // i, which would hold mapPoints.Length by the time any tap happens.
                int index = (int)_i;
                var questId = mapPoints[index].quest.id;
                // Taps on a Lock point are ignored entirely, so canvasGroup and the current
                // selection stay as they are.
                if (mapPoints[index].Status == PointStatusType.Lock)
                {
                    return;
                }
                canvasGroup.interactable = false;
                // A tap on a different point disables camera dragging, pans there over 0.5 s, then
                // re-enables dragging and reports the quest; tapping the point already selected
                // reports it at once.
                if (currentSelectQuestId != questId)
                {
                    var drag = BC.DragCamera.i;
                    drag.enabled = false;
                    mapPoints[index].MoveCamera(()=>
                    {
                        drag.enabled = true;
                        if (QuestSelectScenePresenter.i != null)
                        {
                            QuestSelectScenePresenter.i.OnClickQuest.OnNext(questId);
                        }
                    }, 0.5f, true, 0);
                }
                else
                {
                    if (QuestSelectScenePresenter.i != null)
                    {
                        QuestSelectScenePresenter.i.OnClickQuest.OnNext(questId);
                    }
                }
                // Recorded at tap time, before the pan has finished.
                currentSelectQuestId = questId;
            }, false, false);
        }


        // 各ポイントの状態を設定する
        foreach (var quest in filters)
        {
            // Area quests with no placed point are skipped; if two points share an id, only the
            // first is updated.
            var point = mapPoints.Where(x => x.quest.id == quest.id).FirstOrDefault();
            if (point == null)
            {
                continue;
            }

            var mst = all.Where(x => x.id == quest.id).FirstOrDefault();
            point.txtName.text = mst.name;
            // around holds the nonzero ids listed on this quest; they are used only if the quest
            // turns out to be cleared.
            List<int> around = new List<int>();
            if (mst.unlock_quest_id1 != 0)
            {
                around.Add(mst.unlock_quest_id1);
            }
            if (mst.unlock_quest_id2 != 0)
            {
                around.Add(mst.unlock_quest_id2);
            }
            if (mst.unlock_quest_id3 != 0)
            {
                around.Add(mst.unlock_quest_id3);
            }
            if (mst.unlock_quest_id4 != 0)
            {
                around.Add(mst.unlock_quest_id4);
            }
            if (mst.unlock_quest_id5 != 0)
            {
                around.Add(mst.unlock_quest_id5);
            }

            // 解放中のQuestの場合
            var info = infos.Where(x => x.id == quest.id).FirstOrDefault();
            // A quest missing from infos keeps Lock here, though a cleared quest that lists it may
            // still promote it below.
            if (info != null)
            {
                // Quest id 1 needs no cleared prerequisite: while uncleared it is Try and, unlike
                // other quests, it is never queued for the unlock animation.
                if (info.id == 1 && !info.is_cleared)
                {
                    // クエストを開始済みの場合
                    point.Status = PointStatusType.Try;
                }
                else if (info.id != 1 && !info.is_cleared)
                {
                    // クエストを開始済みの場合
                    if (mst.unlock_quest_id1 != 0)
                    {
                        // An uncleared quest becomes Try when any of its listed ids is cleared.
                        // The point is added to unLockPoints only once, however many ids are
                        // cleared.
                        var quest_list = infos.Where(x => x.id == mst.unlock_quest_id1).FirstOrDefault();
                        if (quest_list != null && quest_list.is_cleared)
                        {
                            // アンロック対象
                            point.Status = PointStatusType.Try;
                            if (!unLockPoints.Contains(point)) unLockPoints.Add(point);
                        }
                    }
                    if (mst.unlock_quest_id2 != 0)
                    {
                        var quest_list = infos.Where(x => x.id == mst.unlock_quest_id2).FirstOrDefault();
                        if (quest_list != null && quest_list.is_cleared)
                        {
                            // アンロック対象
                            point.Status = PointStatusType.Try;
                            if (!unLockPoints.Contains(point)) unLockPoints.Add(point);
                        }
                    }
                    if (mst.unlock_quest_id3 != 0)
                    {
                        var quest_list = infos.Where(x => x.id == mst.unlock_quest_id3).FirstOrDefault();
                        if (quest_list != null && quest_list.is_cleared)
                        {
                            // アンロック対象
                            point.Status = PointStatusType.Try;
                            if (!unLockPoints.Contains(point)) unLockPoints.Add(point);
                        }
                    }
                    if (mst.unlock_quest_id4 != 0)
                    {
                        var quest_list = infos.Where(x => x.id == mst.unlock_quest_id4).FirstOrDefault();
                        if (quest_list != null && quest_list.is_cleared)
                        {
                            // アンロック対象
                            point.Status = PointStatusType.Try;
                            if (!unLockPoints.Contains(point)) unLockPoints.Add(point);
                        }
                    }
                    if (mst.unlock_quest_id5 != 0)
                    {
                        var quest_list = infos.Where(x => x.id == mst.unlock_quest_id5).FirstOrDefault();
                        if (quest_list != null && quest_list.is_cleared)
                        {
                            // アンロック対象
                            point.Status = PointStatusType.Try;
                            if (!unLockPoints.Contains(point)) unLockPoints.Add(point);
                        }
                    }
                }// クリアしてしまった場合
                else if (info.is_cleared)
                {
                    // Cleared wins: the point becomes UnLock and leaves the animation queue if it
                    // was queued.
                    point.Status = PointStatusType.UnLock;
                    if (unLockPoints.Contains(point))
                    {
                        unLockPoints.Remove(point);
                    }
                    // 周辺を解放状態にしていく
                    foreach (var id in around)
                    {
                        // Example: quest 5 cleared with unlock_quest_id1 = 6 turns point 6 from
                        // Lock to Try; a point already UnLock or Try is left alone, and this step
                        // queues nothing for animation.
                        var lst = mapPoints.Where(x => x.quest.id == id).FirstOrDefault();
                        if (lst != null)
                        {
                            // Tryがまだの項目のみ
                            if (lst.Status == PointStatusType.Lock)
                            {
                                lst.Status = PointStatusType.Try;
                            }
                        }
                    }
                }
            }
        }

        // 選択中のクエストがこのエリアにあればそこへギアを移動する
        m_quest mastQuest = MasterBase<DB.Master.m_quest>.GetAll(false)
            .Find(x => x.area_id == Player.Instance.Battle.SelectedAreaId && x.id == Player.Instance.Battle.SelectedQuestId);
        // The remembered quest is used only if it belongs to the selected area; otherwise
        // AutoMoveGear chooses from the statuses just computed, and both moves are instant.
        if (mastQuest != null)
        {
            MoveGear(Player.Instance.Battle.SelectedQuestId, 0f, null);
        }
        else
        {
            AutoMoveGear();
        }

        // With showUnlock false, OnInited fires here; otherwise it fires from LookUnlockPoints
        // after the last reveal, a chain that UnlockQuests skips while the Expedition tutorial
        // runs.
        if (showUnlock)
        {
            // 開放演出
            UnlockQuests();
        }
        else
        {
            OnInited.OnNext(0);
        }

    }

    /// <summary>
    /// 開放ポイント解放演出
    /// </summary>
    public void UnlockQuests()
    {
        // 開放済みQuest群を取得
        var ids = Player.Instance.GetString("Unlock_QuestIDs_" + Player.Instance.Battle.SelectedAreaId, string.Empty);
        // 記録
        var strings = ids.Split(',');
        // strings holds the ids saved for this area by the previous call.
        var saveids = string.Empty;
        for (int i = 0; i < this.unLockPoints.Count; i++)
        {
            // Every queued id is saved, including ones removed just below, so later calls skip
            // them; e.g. a queue of 12 and 15 saves ",12,15", whose leading comma only adds an
            // empty entry after Split.
            saveids += "," + this.unLockPoints[i].quest.id;
            // 既に開放済みなら演出しない＆非表示なら演出しない
            if (strings.Contains(this.unLockPoints[i].quest.id.ToString()) || !this.unLockPoints[i].gameObject.activeSelf)
            {
                // Removal shifts the next point into slot i, so i-- makes the loop check that
                // point too.
                this.unLockPoints.Remove(this.unLockPoints[i]);
                i--;
            }
            else
            {
                // Shown as Lock again until LookUnlockPoints flips it to Try on camera.
                this.unLockPoints[i].Status = PointStatusType.Lock;
            }
        }
        // The stored list is overwritten, not merged, so it holds exactly this call's queue.
        Player.Instance.SetString("Unlock_QuestIDs_" + Player.Instance.Battle.SelectedAreaId, saveids);

        // During the Expedition tutorial the reveal is skipped, the queued points stay Lock, and
        // OnInited is not sent from here.
        if (TutorialMan._runningIndividualTutorialType != TutorialMan.IndividualTutorialType.Expedition)
        {
            this.LookUnlockPoints(0);
        }
    }

    /// <summary>
    /// 開放ポイントを順に見せてアニメーションさせる（再帰処理）
    /// </summary>
    public void LookUnlockPoints(int aIndex)
    {
        // Ends the chain: past the last queued point, or at once for an empty queue, OnInited
        // receives 0.
        if (this.unLockPoints.Count <= aIndex)
        {
            OnInited.OnNext(0);
            return;
        }

        // Pans to the point over 0.5 s; the status change, sound and effect happen only once the
        // pan completes.
        this.unLockPoints[aIndex].MoveCamera(()=>
        {
            this.unLockPoints[aIndex].Status = PointStatusType.Try;
            SoundMan.i.PlaySe(SoundMan.SeType.Gacha_OpenCharaDetailPopUp_Normal, false);
            var obj = ResourceMan.i.GetEffect(20069, true);
            // そのまま代入するとおかしなことになったので一旦数値戻しておく
            var pos = obj.transform.localPosition;
            var rot = new Vector3(obj.transform.localEulerAngles.x, obj.transform.localEulerAngles.y, obj.transform.localEulerAngles.z);
            // SetParent keeps the world pose by default, so the local position and rotation read
            // beforehand are written back to place the effect at that same offset from the point.
            obj.transform.SetParent(this.unLockPoints[aIndex].transform);
            obj.transform.SetLocalPosition(pos);
            obj.transform.SetLocalEulerAngles(rot.x, rot.y, rot.z);
            this.WaitForSeconds(0.3f, () =>
            {
                // The next point starts 0.3 s after this one's effect, so reveals play strictly
                // one after another.
                LookUnlockPoints(aIndex + 1);
            });
        }, 0.5f, false, 0);
    }

    /// <summary>
    /// レイドのアイコンを立てる
    /// </summary>
    public void SetRaidIcons()
    {
        // mapPoints is null until Init runs, so this method and SetPointsIconActive must be called
        // after it.
        for (int i = 0; i < mapPoints.Length; i++)
        {
            mapPoints[i].SetRaidIcon();
        }
    }

    /// <summary>
    /// 指定QuestIDへギアをセット
    /// </summary>
    public void MoveGear(int quest_id, float aTime = 0.5f, System.Action onDone = null)
    {
        // 特殊ID対応
        if (quest_id == Def.Define.ID_QUEST_DEMO)
        {
            // ID_QUEST_DEMO is looked up as quest 1, while the original id still goes to MoveCamera.
            currentSelectQuestId = 1;
        }
        else
        {
            currentSelectQuestId = quest_id;
        }
        // If no point has this id, nothing moves and onDone is never called.
        var point = mapPoints.Where(x => x.quest.id == currentSelectQuestId).FirstOrDefault();
        if (point != null)
        {
            point.MoveCamera(onDone, aTime, true, quest_id);
        }
    }


    /// <summary>
    /// 開放済みクエストからギアを自動でセットさせる
    /// </summary>
    public void AutoMoveGear()
    {
        // クリア済みの中でIDが最大のものへ移動する
        MapPoint mapPoint = mapPoints.Where(x => x.Status == PointStatusType.UnLock).OrderByDescending(y => y.quest.id).FirstOrDefault();
        // Example: UnLock points 3 and 7 plus Try point 8 move the camera to 7 instantly; with no
        // UnLock point it goes to 8; with every point Lock it stays put.
        if (mapPoint != null)
        {
            Debug.Log("トライへ移動 QuestId:" + mapPoint.quest.id);
            mapPoint.MoveCamera(null, 0f, true, 0);
        }
        // 無ければ挑戦可能な中でIDが最大のものへ移動する
        else
        {
            MapPoint mapPointTry = mapPoints.Where(x => x.Status == PointStatusType.Try).OrderByDescending(y => y.quest.id).FirstOrDefault();
            if (mapPointTry != null)
            {
                Debug.Log("アンロックへ移動 QuestId:" + mapPointTry.quest.id);
                mapPointTry.MoveCamera(null, 0f, true, 0);
            }
        }
    }

    /// <summary>
    /// キャラアイコンの有効化を行う
    /// </summary>
    public void SetPointsIconActive(bool active)
    {
        for (int i = 0; i < mapPoints.Length; i++)
        {
            mapPoints[i].SetIconsActive(active);
        }
    }

    /// <summary>
    /// ライントレースに使うラインを生成する
    /// </summary>
    /// <returns></returns>
    public GameObject CreateLine()
    {
        string path = "VGQuest/areaLine";
        GameObject load = Resources.Load<GameObject>(path);
        // Returns null when the prefab is missing from Resources or fails to instantiate.
        if (load != null)
        {
            GameObject loadObj = Instantiate(load);
            if (loadObj != null)
            {
                loadObj.transform.SetParent(transform);
                // Set before LineMgr is added; LineMgr's Update then rewrites Z from its own
                // counter every frame.
                loadObj.transform.SetPositionZ(30);
                // AddComponent on an active object runs LineMgr's Awake at once, which reads a
                // LineRenderer from this object, so the prefab needs one.
                loadObj.AddComponent<LineMgr>();
                return loadObj;
            }
        }
        return null;
    }

}
