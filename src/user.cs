using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player record built from a server response.
/// </summary>
public class user
{
    /// <summary>
    /// ユーザーID
    /// </summary>
    public UInt64 id;

    /// <summary>
    /// ユーザー名
    /// </summary>
    public string name;

    /// <summary>
    /// レベル
    /// </summary>
    public int lv;

    /// <summary>
    /// 経験値
    /// </summary>
    public int exp;

    /// <summary>
    /// オーラコイン所持数
    /// </summary>
    public int mny_coin;

    /// <summary>
    /// クリスタル所持数
    /// </summary>
    public int mny_aura_stone;

    /// <summary>
    /// スタミナ残量
    /// </summary>
    public int stamina;

    /// <summary>
    /// スタミナ最大値
    /// </summary>
    public int max_stamina;

    /// <summary>
    /// マシン最大所持数
    /// </summary>
    public int max_gear_count;

    /// <summary>
    /// 最大フレンド数
    /// </summary>
    public int max_friend_count;

    /// <summary>
    /// ログイン開始時刻(UNIX TIMESTAMP)
    /// </summary>
    public long cont_login_start_datetime;

    /// <summary>
    /// メインマシンユーザーID
    /// </summary>
    public UInt64 main_gear_id;

	/// <summary>
	/// aObj must be a Dictionary&lt;string, object&gt; holding all twelve keys. Otherwise the `as`
	/// cast yields null and the first index throws, or a missing key throws KeyNotFoundException.
	/// </summary>
	public static user Parce(object aObj)
	{
		user UserInfo = new user();

		Dictionary<string, object> dic = aObj as Dictionary<string, object>;
		
		UserInfo.id                       = dic["id"].ToULong();
		UserInfo.name                     = dic["name"].ToString();
		UserInfo.lv                       = dic["lv"].ToInt();
		UserInfo.exp                      = dic["exp"].ToInt();
		UserInfo.mny_coin                 = dic["mny_coin"].ToInt();
		UserInfo.mny_aura_stone           = dic["mny_aura_stone"].ToInt();
		UserInfo.stamina                  = dic["stamina"].ToInt();
		UserInfo.max_stamina              = dic["max_stamina"].ToInt();
		UserInfo.max_gear_count           = dic["max_gear_count"].ToInt();
		UserInfo.max_friend_count         = dic["max_friend_count"].ToInt();
		// Unix timestamp in seconds, kept as a long.
		UserInfo.cont_login_start_datetime= dic["cont_login_start_datetime"].ToLong();
		UserInfo.main_gear_id             = dic["main_gear_id"].ToULong();

		return UserInfo;
	}
}
