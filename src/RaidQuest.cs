using System;
using System.ComponentModel;

/// <summary>
/// A raid: a boss quest whose HP the players who join share until its time runs out.
/// </summary>
public class RaidQuest
{
	/// <summary>
	/// One raid as the server reports it.
	/// </summary>
	public class RaidData
	{
		public int id;
		public int quest_id;
		/// <summary>
		/// When the raid ends.
		/// </summary>
		public DateTime time;
		public TUser requester;
		/// <summary>
		/// The boss's HP left, shared by everyone who joins.
		/// </summary>
		public int hp;
	}

	/// <summary>
	/// One player who joined a raid, with the damage done.
	/// </summary>
	public class Helper
	{
		public TUser user;
		public int damage;
	}

	/// <summary>
	/// A raid battle's outcome (BattleResultData.raidresult).
	/// </summary>
	public class RaidResultData
	{
		public RaidData raidData;
		public Helper[] helpers;
		public ulong subscribe_guild_id;
		public string subscribe_user_name;
		public string subscribe_guild_name;
	}

	/// <summary>
	/// A page of the raid board (GameApi.RaidInfo).
	/// </summary>
	public class RaidBoardData
	{
		public RaidData[] datas = new RaidData[0];
	}

	/// <summary>
	/// What the raid search looked for (RaidSearchPop.GetSearchDisplayName).
	/// </summary>
	public enum SearchType
	{
		[Description("全て")] all,
		[Description("クエスト")] quest_name,
		[Description("ユーザー名")] user_name,
		[Description("連合名")] guild_name,
		[Description("自分の連合")] my_guild,
	}

	/// <summary>
	/// The sorts go to the server as ints; 0 (none) is shown as nothing, button b picks value b + 1.
	/// </summary>
	public enum SearchHp
	{
		[Description("")] none,
		[Description("HP昇順")] ascending_order,
		[Description("HP降順")] descending_order,
	}

	public enum SearchTime
	{
		[Description("")] none,
		[Description("残り時間昇順")] ascending_order,
		[Description("残り時間降順")] descending_order,
	}

	public enum SearchMyRaid
	{
		[Description("")] none,
		[Description("参加中")] join,
	}
}
