/*
 * Plays one of three area-result animations held in prefab loaders. ShowIssueAnim picks the loader
 * through GetIssuePrefab and finds the Animator and Button under its loaded object. It then shows
 * the animation and wires the button to fire an exit trigger and hide the animation two seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;

public class HOGEEE : MonoBehaviour
{
  public int _areaId = 1;       // 占領エリアID
  public Issue _issue;          // Animationの種類選択用
  // プレハブ
  public PrefabLoader _prefab_GVG_AreaDefense;
  public PrefabLoader _prefab_GVG_AreaLose;
  public PrefabLoader _prefab_GVG_AreaOccupation;
  // 各出来事用Animation
  public enum Issue
  {
    defense,    // 防衛に成功 AreaDefense.prefab
    lose,       // 占領されてしまう AreaLose.prefab
    occupation, // 占領に成功 AreaOccupation.prefab
  }

  /// <summary>プレハブ読み込み用関数(ShowIssueAnim()より呼び出し)</summary>
  /// <param name="aIssue">読み込むプレハブのindex</param>
  /// <returns>読み込んだプレハブ</returns>
  public PrefabLoader GetIssuePrefab( Issue aIssue )
  {
    switch( aIssue )
    {
      case Issue.defense:
        return _prefab_GVG_AreaDefense;
      case Issue.lose:
        return _prefab_GVG_AreaLose;
      case Issue.occupation:
        return _prefab_GVG_AreaOccupation;
      default:
        // Only the three enum cases map to a loader; any other value gives null.
        return null;
    }
  }

  /// <summary>エリアIDと現在の制圧状況から必要なAnimationを表示</summary>
  /// <param name="aId">エリア番号</param>
  /// <param name="aIssue">選択Index</param>
  public void ShowIssueAnim( int aId, Issue aIssue )
  {
    PrefabLoader _loadedPrefab = GetIssuePrefab(aIssue);
    Animator _anim             = _loadedPrefab._GoLoaded.GetComponentInChildren<Animator>(true);
    // Passing true includes inactive children, so the Animator and Button are found while their
    // objects are still hidden.
    Button _activBtn           = _loadedPrefab._GoLoaded.GetComponentInChildren<Button>(true);

    if( aIssue == Issue.occupation )
    {
      Text _t = _loadedPrefab.transform.FindChildRecursively("text_AreaName").GetComponent<Text>(); 
      // Only the occupation animation shows an area name, looked up by aId in the area master; for
      // the other issues aId is not used.
      _t.text = MasterBase<DB.Master.m_area>.Instance.ById(aId).name;
    }

    // Debug :Animation表示
    _anim.gameObject.SetActive(true);
    _activBtn.SetOnClick
    (
      x =>
      {
        _anim.SetTrigger("exit");
        this.WaitForSeconds
        (
          2f,
          () =>
          {
            _anim.gameObject.SetActive(false);
          }
        );
      }
    );
  }
}
