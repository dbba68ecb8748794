using System;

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
}
