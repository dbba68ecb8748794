/*
 * Shows a raid result: a boss cell built from the raid data, placed above an EnhancedScroller list
 * of helpers. When the result names a subscribed guild, it also opens a confirmation popup whose
 * first button replaces the scene with Guild for that guild id. GetSubscribeTxt picks the popup
 * message and may call CheckGuild, which can overwrite the player's stored guild uid and name.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// レイド結果の表示
/// </summary>
public class ResultRaid : MonoBehaviour, IEnhancedScrollerDelegate
{
  public RaidCellView bossPrefab;
  public EnhancedScroller scroller;
  public HelperCellView cellPrefab;
  RaidCellView bossInfo;
  RaidQuest.Helper[] helpers;

  public void ShowResult(BattleResultData result)
  {
    bossInfo = Instantiate(bossPrefab, transform).GetComponent<RaidCellView>();
    bossInfo.transform.localPosition = new Vector3(0, 460, 0);
    bossInfo.SetData(result.raidresult.raidData);
    bossInfo.btnSally.gameObject.SetActive(false);
    helpers = result.raidresult.helpers;
    scroller.Delegate = this;
    scroller.ReloadData();

    // A subscribe_guild_id of 0 means there is no guild news, so no popup is shown.
    if (result.raidresult.subscribe_guild_id == 0)
    {
      return;
    }

    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", GetSubscribeTxt(result.raidresult), "連合を確認", (p) =>
    {
      SceneMan.Replace("Guild", result.raidresult.subscribe_guild_id, true, true);
      p.Close();
    }, "閉じる", (p) =>
    {
      p.Close();
    });
  }

  /// <summary>
  /// 参加したギルドクエストに自分のギルドがある場合，ギルドの情報を更新する
  /// </summary>
  public bool CheckGuild()
  {
    if (helpers == null || helpers.Length == 0)
    {
      return false;
    }
    // Finds the player's own helper entry. The player's guild uid and name are overwritten, and
    // true returned, only when that entry carries a nonzero guild different from the stored one.
    for (int i = 0; i < helpers.Length; i++)
    {
      if (helpers[i].user.uid == Player.Instance.uid)
      {
        if (helpers[i].user.guild_uid != 0 && helpers[i].user.guild_uid != Player.Instance.guild_uid)
        {
          Player.Instance.guild_uid = helpers[i].user.guild_uid;
          Player.Instance.guild_name = helpers[i].user.guild_name;
          return true;
        }
      }
    }
    return false;
  }

  public string GetSubscribeTxt(RaidQuest.RaidResultData data)
  {
    // When the player is already in a guild, the approval flag picks the message: an application
    // notice when approval is on, a joined notice otherwise.
    if (Player.Instance.Guild != null)
    {
      if (Player.Instance.Guild.approval == true)
      {
        return string.Format("あなたの連合に{0}さんが\n申請しました！", data.subscribe_user_name);
      }
      else
      {
        return string.Format("あなたの連合に{0}さんが\n加入しました！", data.subscribe_user_name);
      }
    }
    else
    {
      //連合作成
      if (data.subscribe_guild_name == Player.Instance.Name || data.subscribe_guild_name == data.subscribe_user_name)
      {
        // The guild counts as newly formed together when its name equals the player's name or the
        // subscriber's name.
        return string.Format("あなたと{0}さんが\n連合を結成しました！", data.subscribe_user_name);

      }
      else
      {
        if (CheckGuild() == true)
        {
          //最初に行ったレイドの連合に加入している場合．
          return string.Format("あなたが{0}に\n加入しました！", data.subscribe_guild_name);
        }
        else
        {
          //最後に行ったレイドの連合に申請する場合
          return string.Format("あなたが{0}に\n申請しました！", data.subscribe_guild_name);
        }

      }
    }

  }

  public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
  {
    var cellView = scroller.GetCellView(cellPrefab) as HelperCellView;
    cellView.SetData(helpers[dataIndex]);
    cellView.gameObject.SetActive(true);
    return cellView;
  }

  public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
  {
    // Every helper row uses the prefab's height.
    return cellPrefab.GetComponent<RectTransform>().sizeDelta.y;
  }

  public int GetNumberOfCells(EnhancedScroller scroller)
  {
    // helpers is assigned in ShowResult before ReloadData, so the scroller only asks for a count
    // after that.
    return helpers.Length;
  }
}
