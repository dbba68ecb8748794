/*
 * Plays GvG area outcome animations. GetIssuePrefabName maps a ResultType to a prefab name, and
 * ShowIssueAnim loads that prefab through ResourceMan and instantiates it under _targetCanvas.
 * ShowIssueAnim then waits for the prefab's button, fires the exit trigger and calls onDone two
 * seconds later. The map presenter fills _result and _areaId from the server's union result before
 * calling ShowIssueAnim. ShowUnionResultAnimation instead pushes the QuestMap scene with the
 * state, area, result and callback packed in a key-value list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DB.Master;

/// <summary>
/// GVGマップアニメーション管理
/// Comment: GVGプレイシーンから使われる
/// </summary>
public class UnionMapAnimation : MonoBehaviour
{
	// 対象のキャンパス
	public Canvas _targetCanvas = null;

	// 取得結果
	public ResultType _result = ResultType.error;

	// エリアID
	public int _areaId = 1;

	// マップの演出
	public enum ResultType
	{
		/// <summary>
		/// error is also the default of _result and has no prefab, so GetIssuePrefabName returns
		/// null for it.
		/// </summary>
		error = 0,
		// 防衛成功オブジェクト名: anim_GvG_AreaDefense
		defense = 1,
		// 防衛失敗オブジェクト名: anim_GvG_AreaLose
		lose = 2,

		// 取得オブジェクト名: anim_GvG_AreaOccupation
		occupation = 3,

		// 取得失敗オブジェクト名: anim_GvG_AreaLose2
		failed = 4,

	}

	/// <summary>
	/// Union結果アニメーション表示
	/// </summary>
	/// <param name="id"></param>
	/// <param name="result"></param>
	/// <param name="onDone"></param>
	public static void ShowUnionResultAnimation(int id, ResultType result, Action onDone)
	{
        KeyValueList<string, object> params_ = new KeyValueList<string, object>();
		// The map is pushed in the Normal state, with the result details added as further entries.
		params_["state"] = QuestMapScenePresenter.MapState.Normal;
		params_["area_id"] = id;
		params_["issue"] = result;
		params_["onDone"] = onDone;
		SceneMan.Push("QuestMap", params_);
	}

	/// <summary>
	/// 結果アニメーション表示
	/// </summary>
	/// <param name="aId"></param>
	/// <param name="result"></param>
	/// <param name="onDone"></param>
	public void ShowIssueAnim(int aId, ResultType result, Action onDone)
	{
		SingletonBehaviour<ResourceMan>.i.GetUnionMapPrefab(GetIssuePrefabName(result), delegate(GameObject obj)
		{
			GameObject go = UnityEngine.Object.Instantiate(obj, _targetCanvas.transform);

            Animator anim = go.GetComponentInChildren<Animator>(true);
			Button button = go.GetComponentInChildren<Button>(true);

			// Only the occupation prefab shows the area name, which is taken from the m_area
			// master row for aId.
			if(result == ResultType.occupation)
			{
                Text  areaName = go.transform.FindChildRecursively("text_AreaName").GetComponent<Text>();
				areaName.text = MasterBase<DB.Master.m_area>.Instance.ById(aId).name;
			}

			anim.gameObject.SetActive(true);
            // Dismissal is driven by the prefab's button: the exit trigger fires, and after a 2 s
            // wait the animator object is hidden and onDone runs.
            button.SetOnClick(null, delegate (object x) {
                anim.SetTrigger("exit");
                this.WaitForSeconds (2.0f, () => {
                    anim.gameObject.SetActive(false);
                    if (onDone != null) onDone.Invoke();
                });
            });
        });
	}

	/// <summary>
	/// 必要なプレハブ名取得
	/// </summary>
	/// <param name="aResult"></param>
	/// <returns></returns>
	public string GetIssuePrefabName(ResultType aResult)
	{
		switch(aResult)
		{
			case ResultType.defense:
				return "anim_GvG_AreaDefense";
			
			case ResultType.lose:
				return "anim_GvG_AreaLose";

            case ResultType.occupation:
                return "anim_GvG_AreaOccupation";

            case ResultType.failed:
                return "anim_GvG_AreaLose2";

			// error and any value outside the four outcomes yield null.
			default:
				return null;
		}
	}
}
