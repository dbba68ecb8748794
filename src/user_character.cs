/*
 * Holds one owned character record as sent by the server, and converts a parsed response object
 * into that record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class user_character
{
    /// <summary>
    /// ユーザーキャラクターID
    /// </summary>
    public UInt64 id;

    /// <summary>
    /// ユーザーID
    /// </summary>
    public UInt64 user_id;

    /// <summary>
    /// キャラクターマスタID
    /// </summary>
    public UInt64 character_id;

    /// <summary>
    /// ユーザーマシンID
    /// </summary>
    public UInt64 user_gear_id;

    /// <summary>
    /// マシン内順序
    /// </summary>
    public int in_gear_order;

    /// <summary>
    /// ランク
    /// </summary>
    public int rank;

    /// <summary>
    /// キャラクターレベル
    /// </summary>
    public int lv;

    /// <summary>
    /// キャラクタービルドのレベルマックス値
    /// </summary>
    public int max_lv;

    /// <summary>
    /// キャラクタービルドの経験値マックス値
    /// </summary>
    public int exp;


	/// <summary>
	/// Expects a Dictionary&lt;string, object&gt; with every listed key; reading a missing key
	/// throws, and a non-dictionary argument leaves dic null.
	/// </summary>
	public static user_character Parce(object aObj)
	{
		user_character character = new user_character();

		Dictionary<string, object> dic = aObj as Dictionary<string, object>;
		
		// Each value goes through a conversion helper, so the dictionary's values need not already
		// be of the field's type.
		character.id           = dic["id"].ToULong();
		character.user_id      = dic["user_id"].ToULong();
		character.character_id = dic["character_id"].ToULong();
		character.user_gear_id = dic["user_gear_id"].ToULong();
		character.in_gear_order= dic["in_gear_order"].ToInt();
		character.rank         = dic["rank"].ToInt();
		character.lv           = dic["lv"].ToInt();
		character.max_lv       = dic["max_lv"].ToInt();
		character.exp          = dic["exp"].ToInt();

		return character;
	}
}
