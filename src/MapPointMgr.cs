/*
 * Loads the QuestChoice/MapPoint prefab from Resources into goMapPoint on Awake. QuestId is a
 * serialized editor field.
 */
using UnityEngine;
using DB.Master;
using RM;

public class MapPointMgr : EditorUpdateBehaviour
{
	/// <summary>エディタ用　クエスト取得ID</summary>

   [SerializeField]
   public int QuestId;
    
    public GameObject goMapPoint;
    void Awake()
    {
        // マップポイントモデルをロード
        goMapPoint = Resources.Load<GameObject>("QuestChoice/MapPoint");
    }
}
