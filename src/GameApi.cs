/*
 * Turns the server's parsed JSON (nested Dictionary<string, object> and List<object> values, the
 * shapes MiniJSON produces) into client state for notices, the present box, gear, character
 * merging, gacha results and expeditions. Each public request method builds a request dictionary,
 * posts it through RequestWWWAtPost, parses the response in the success callback, writes the
 * result into shared state (Player.Instance, the HomeNotice counters, PresentInfo.MaxPageCount)
 * and only then calls on_ok. On failure most of them log the error and pass its text to on_ng. The
 * static helpers AddChara, DeleteChara and UpdateChara take a response dictionary and can be
 * called on any response that carries their keys, so the order in which a callback calls them
 * decides what the player's character list holds afterwards.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;
using System.Linq;
using Util;
using DB.Master;

public partial class GameApi : GameApiBase
{
    //キャラにギアを装備
    static void GetAttachChara(TGear gear, List<object> charas)
    {
        // Always walks exactly five slots and indexes charas[i] with no bounds check, so the list
        // must hold at least five entries; GetAttachCharaEx below is the variant that tolerates
        // shorter lists.
        for (int i = 0; i < 5; i++)
        {

            ulong uid = 0;
            // The cast sits outside the try block, so an entry that is not a dictionary throws out
            // of the method rather than clearing the slot.
            Dictionary<string, object> attachchara = (Dictionary<string, object>)charas[i];
            // A slot whose entry has no "uid" key is skipped and keeps its current attachment;
            // only an explicit null uid clears it.
            if (attachchara.ContainsKey("uid"))
            {
                if (attachchara["uid"] != null)
                {
                    try
                    {
                        // A value such as "42" parses to 42; text that is not a non-negative
                        // integer throws, and the catch below turns that into an empty slot.
                        uid = ulong.Parse(attachchara["uid"].ToString());
                        // Looks the uid up among the player's own characters; when nothing
                        // matches, the slot is left as it was rather than cleared.
                        TChara chara = Player.Instance.Charas.Where(p => p.uId == uid).FirstOrDefault();
                        if (chara != null)
                        {
                            gear.SetAttachedChara(i, chara);
                        }
                    }
                    catch (Exception)
                    {
                        gear.SetAttachedChara(i, null);
                    }
                }
                else
                {
                    gear.SetAttachedChara(i, null);
                }
            }
        }
    }
    /// <summary>
    /// Same slot parsing as GetAttachChara, but it searches the caller's list instead of
    /// Player.Instance.Charas and clears every slot past the end of charas. For example, a
    /// three-entry list fills slots 0 to 2 from the data and sets slots 3 and 4 to null.
    /// </summary>
    static void GetAttachCharaEx(TGear gear, List<object> charas, List<TChara> my_charas)
    {
        for (int i = 0; i < 5; i++)
        {
            ulong uid = 0;
            if (charas.Count > i)
            {
                Dictionary<string, object> attachchara = (Dictionary<string, object>)charas[i];
                if (attachchara.ContainsKey("uid"))
                {
                    if (attachchara["uid"] != null)
                    {
                        try
                        {
                            uid = ulong.Parse(attachchara["uid"].ToString());
                            TChara chara = my_charas.Where(p => p.uId == uid).FirstOrDefault();
                            if (chara != null)
                            {
                                gear.SetAttachedChara(i, chara);
                            }
                        }
                        catch (Exception)
                        {
                            gear.SetAttachedChara(i, null);
                        }
                    }
                    else
                    {
                        gear.SetAttachedChara(i, null);
                    }
                }
            }
            else
            {
                gear.SetAttachedChara(i, null);
            }
        }
    }

    /// <summary>
    /// Replaces the player's four friend lists with the lists in the response. Each list is cleared
    /// and then refilled, so after a full run the data matches the server exactly. All four keys
    /// must be present: a missing key throws KeyNotFoundException after the earlier lists have
    /// already been replaced.
    /// </summary>
    static void LoadFriend(Dictionary<string, object> res)
    {
        Player.Instance.FriendPlayer.Clear();
        List<object> friend_details = (List<object>)res["friend_details"];
        foreach (var x in friend_details)
        {
            var friend = new TUser();
            var friendData = x as Dictionary<string, object>;
            ParseUserDetail(friend, friendData);
            Player.Instance.FriendPlayer.Add(friend);
        }

        Player.Instance.FriendBattleHistry.Clear();
        // The key is spelled "friend_battle_histry", as the response uses it.
        List<object> friend_histRy = (List<object>)res["friend_battle_histry"];
        foreach (var x in friend_histRy)
        {
            var friend = new TUser();
            var friendData = x as Dictionary<string, object>;
            ParseUserDetail(friend, friendData);
            Player.Instance.FriendBattleHistry.Add(friend);
        }
        

        Player.Instance.FriendPending.Clear();
        List<object> friend_pending = (List<object>)res["friend_pending"];
        foreach (var x in friend_pending)
        {
            var friend = new TUser();
            var friendData = x as Dictionary<string, object>;
            ParseUserDetail(friend, friendData);
            Player.Instance.FriendPending.Add(friend);
        }

        Player.Instance.FriendApplying.Clear();
        List<object> friend_applying = (List<object>)res["friend_applying"];
        foreach (var x in friend_applying)
        {
            var friend = new TUser();
            var friendData = x as Dictionary<string, object>;
            ParseUserDetail(friend, friendData);
            Player.Instance.FriendApplying.Add(friend);
        }
    }

    #region お知らせ
    //お知らせ
    public static void GetNoticeInfo(int notice_type, int tail_uid, Action<List<NoticeInfo>> on_ok, Action<string> on_ng = null)
    {
        // A tail_uid of 0 is sent as an explicit null; any other value is sent as given.
        var request = new Dictionary<string, object>();
        request["notice_type"] = notice_type;
        request["tail_uid"] = null;
        if (tail_uid != 0)
            request["tail_uid"] = tail_uid;
        RequestWWWAtPost("/api/notice/info", request, (res) =>
        {
            List<NoticeInfo> notices = new List<NoticeInfo>();
            List<object> list = res["update_notice"] as List<object>;
            foreach (var data in list)
            {
                var dic = (Dictionary<string, object>)data;
                NoticeInfo notice = new NoticeInfo();
                // uid, notice_type, order, un_read, msg, link and date_at are required; a missing
                // key or a non-numeric value throws inside the callback before on_ok runs.
                notice.uid = int.Parse(dic["uid"].ToString());
                notice.notice_type = int.Parse(dic["notice_type"].ToString());
                notice.order = int.Parse(dic["order"].ToString());
                notice.un_read = int.Parse(dic["un_read"].ToString());
                notice.msg = dic["msg"].ToString();
                notice.link = dic["link"].ToString();
                notice.date_at = dic["date_at"].ToString();
                try
                {
                    // subtype is the only tolerated field: if it is missing or not a number, it
                    // falls back to 1.
                    notice.subtype = int.Parse(dic["subtype"].ToString());
                }
                catch (Exception)
                {
                    notice.subtype = 1;
                }

                notices.Add(notice);
            }
            // Notices reach on_ok in the order the server listed them; no sorting is done.
            if (on_ok != null)
                on_ok(notices);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    //お知らせ既読
    public static void NoticeRead(int notice_uid, Action on_ok, Action<string> on_ng = null)
    {
        var request = new Dictionary<string, object>();
        request["notice_uid"] = notice_uid;
        RequestWWWAtPost("/api/notice/read", request, (res) =>
        {
            // Lowers the unread badge by exactly one for each successful call, whatever the
            // response contains.
            HomeNotice.notice.Value--;
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    //お知らせすべて既読
    public static void NoticeReadAll(int notice_type, Action on_ok, Action<string> on_ng = null)
    {
        var request = new Dictionary<string, object>();
        request["notice_type"] = notice_type;
        RequestWWWAtPost("/api/notice/read_all", request, (res) =>
        {
            // Sets the badge to zero for any notice_type passed in.
            HomeNotice.notice.Value = 0;
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
    #endregion

    #region プレゼントボックス
    //プレゼントボックス情報取得
    public static void GetPresentInfo(int page, int count, Action<List<PresentInfo>, int> on_ok, Action<string> on_ng = null)
    {
        // page and count are forwarded unchanged; paging is done on the server.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["page"] = page;
        param["count"] = count;

        RequestWWWAtPost("/api/present/info", param, (res) =>
        {
            List<PresentInfo> presents = new List<PresentInfo>();
            List<object> list = res["present_info"] as List<object>;

            // MaxPageCount is static and shared by every reader. It is reset to 0 when the key is
            // absent, so a value from an earlier page is never carried over.
            if (res.ContainsKey("max_page_count"))
                PresentInfo.MaxPageCount = res["max_page_count"].ToInt();
            else
                PresentInfo.MaxPageCount = 0;

            foreach (var data in list)
            {
                var dic = (Dictionary<string, object>)data;
                PresentInfo present = new PresentInfo();
                // uid is the only field required on every present; each optional field below keeps
                // the PresentInfo default when its key is absent.
                present.uid = ulong.Parse(dic["uid"].ToString());
                if (dic.ContainsKey("mny_coin"))
                {
                    present.mny_coin = ulong.Parse(dic["mny_coin"].ToString());
                }
                if (dic.ContainsKey("mny_aura_stone"))
                {
                    present.mny_aura_stone = ulong.Parse(dic["mny_aura_stone"].ToString());
                }
                // The key is spelled "lmit_time", as the response sends it.
                if (dic.ContainsKey("lmit_time"))
                {
                    present.LmitTime = long.Parse(dic["lmit_time"].ToString());
                }
                if (dic.ContainsKey("distribution_date")) //配布日
                {
                    present.DistributionDate = long.Parse(dic["distribution_date"].ToString());
                }
                if (dic.ContainsKey("msg"))
                {
                    present.Msg = dic["msg"].ToString();
                }

                // The item, material, parts and chara blocks parse the same way: each {id, value}
                // entry becomes one object, with value stored in Count. An entry that lacks either
                // key keeps that property's default. Parts and characters both use plain BaseData.
                if (dic.ContainsKey("item"))
                {
                    var items = dic["item"] as List<object>;

                    if (items != null && items.Count > 0)
                    {
                        foreach (var itemInfo in items)
                        {
                            var itemData = itemInfo as Dictionary<string, object>;
                            var item = new TItem();
                            if (itemData.ContainsKey("id"))
                            {
                                item.Id = itemData["id"].ToInt();
                            }
                            if (itemData.ContainsKey("value"))
                            {
                                item.Count = itemData["value"].ToInt();
                            }

                            present.Items.Add(item);
                        }
                    }
                }
                if (dic.ContainsKey("material"))
                {
                    var materials = dic["material"] as List<object>;

                    if (materials != null && materials.Count > 0)
                    {
                        foreach (var materialInfo in materials)
                        {
                            var materialData = materialInfo as Dictionary<string, object>;
                            var material = new TMaterial();
                            if (materialData.ContainsKey("id"))
                            {
                                material.Id = materialData["id"].ToInt();
                            }
                            if (materialData.ContainsKey("value"))
                            {
                                material.Count = materialData["value"].ToInt();
                            }

                            present.Materials.Add(material);
                        }
                    }
                }
                if (dic.ContainsKey("parts"))
                {
                    var parts = dic["parts"] as List<object>;

                    if (parts != null && parts.Count > 0)
                    {
                        foreach (var partInfo in parts)
                        {
                            var partData = partInfo as Dictionary<string, object>;
                            var part = new BaseData();
                            if (partData.ContainsKey("id"))
                            {
                                part.Id = partData["id"].ToInt();
                            }
                            if (partData.ContainsKey("value"))
                            {
                                part.Count = partData["value"].ToInt();
                            }

                            present.Parts.Add(part);
                        }
                    }
                }
                if (dic.ContainsKey("chara"))
                {
                    var charas = dic["chara"] as List<object>;

                    if (charas != null && charas.Count > 0)
                    {
                        foreach (var charaInfo in charas)
                        {
                            var charaData = charaInfo as Dictionary<string, object>;
                            var chara = new BaseData();
                            if (charaData.ContainsKey("id"))
                            {
                                chara.Id = charaData["id"].ToInt();
                            }
                            if (charaData.ContainsKey("value"))
                            {
                                chara.Count = charaData["value"].ToInt();
                            }

                            present.Chara.Add(chara);
                        }
                    }
                }
                presents.Add(present);
            }
            // The page count goes back alongside the list, so the caller does not need to read the
            // static field itself.
            if (on_ok != null)
                on_ok(presents, PresentInfo.MaxPageCount);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    //プレゼント受け取り
    public static void PresentReceive(List<PresentInfo> presents, Action<List<ulong>> on_ok, Action<string> on_ng = null)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();

        // Only each present's uid is sent; the rest of the PresentInfo data stays on the client.
        var tmp = new List<Dictionary<string, object>>();
        foreach (var x in presents)
        {
            var present = new Dictionary<string, object>();
            present["uid"] = x.uid;
            tmp.Add(present);
        }

        param["present"] = tmp;

        RequestWWWAtPost("/api/present/receive", param, res =>
        {
            // Characters are added before UpdateStatus runs. AddChara skips entries flagged
            // is_present, so those are not added to the roster here.
            AddChara(res);  //キャラ追加
            AddPart(res, null);   //パーツ追加
            UpdateStatus(res);

            // Holds the uids the server reports as received, which can be fewer than were
            // requested.
            List<ulong> returns = new List<ulong>();
            if (res.ContainsKey("present_receive"))
            {
                var receives = res["present_receive"] as List<object>;

                if (receives != null)
                {
                    foreach (var x in receives)
                    {
                        var receive = x as Dictionary<string, object>;
                        if (receive != null)
                        {
                            var uid = receive["uid"].ToULong();
                            returns.Add(uid);
                        }
                    }
                }
            }

            // The badge drops by the number of presents requested, not the number returned in
            // present_receive. For example, if 5 are sent and 3 come back, the badge still drops
            // by 5.
            HomeNotice.present.Value -= tmp.Count;

            if (res.ContainsKey("warning"))
            {
                // The warning's code is read as an int, and a code of 0 means no popup is shown.
                var warnedCode = ObjectExtension.ToInt(GetValue(res, "warning", "code").ToString());
                if (warnedCode != 0)
                {
                    // Fallback text used when the warning carries no msg.
                    var warnedMsg = "Err Msg";
                    if (GetValue(res, "warning", "msg") != null)
                    {
                        warnedMsg = GetValue(res, "warning", "msg").ToString();
                    }

                    // The popup does not hold back the callback; on_ok runs straight after the
                    // popup is shown.
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション",
                        warnedMsg,
                        "確認",
                        new Action<PopUpBase>(_pop =>
                        {
                            _pop.Close(0.2f);
                        }), null, null, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
                }
            }

            if (on_ok != null)
                on_ok(returns);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
    #endregion

    #region ギア

    //ギアアセンブル
    //uid=ギアUID(UID=0で新規作成)
    //id=強化中のid(ベースとなるギアID)
    //parts=素材ギアUID
    //chara=装備キャラのUID
    public static void GearAssemble(ulong gear_uid, int gear_id, List<ulong> useParts, List<ulong> useChara, bool is_main = false, Action<ulong> on_ok = null, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        var gear = new Dictionary<string, object>();
        var tmp = new List<Dictionary<string, object>>();

        Debug.Log("GearAssemble uid:" + gear_uid + " id:" + gear_id + " is_main:" + is_main);

        // A gear_uid of 0 is sent as a null uid, which asks the server to create a new gear
        // instead of updating an existing one.
        gear["uid"] = gear_uid;
        if (gear_uid == 0)
        {
            gear["uid"] = null;
        }
        gear["id"] = gear_id;

        // Each material gear uid becomes its own {uid} entry; an empty useParts still sends an
        // empty "parts" list.
        var tpartsParam = new List<Dictionary<string, object>>();
        foreach (var x in useParts)
        {
            var temp = new Dictionary<string, object>();
            temp["uid"] = x;
            tpartsParam.Add(temp);
        }
        gear["parts"] = tpartsParam;

        // When useChara is null, the "chara" key is left out entirely; inside the list, a 0
        // becomes a null uid. For example, [12, 0, 7] is sent as [{uid:12}, {uid:null}, {uid:7}].
        if (useChara != null)
        {
            var tcharasParam = new List<Dictionary<string, object>>();
            foreach (var x in useChara)
            {
                var temp = new Dictionary<string, object>();
                if (x == 0)
                {
                    temp["uid"] = null;
                }
                else
                {
                    temp["uid"] = x;
                }

                tcharasParam.Add(temp);
            }
            gear["chara"] = tcharasParam;
        }

        if (is_main)
        {
            // The flag is sent as the integer 1 or 0, not as a bool.
            gear["is_main"] = 1;
        }
        else
        {
            gear["is_main"] = 0;
        }

        tmp.Add(gear);
        // The single gear is wrapped in a one-element list under "gear".
        param["gear"] = tmp;

        RequestWWWAtPost("/api/gear/assemble", param, (res) =>
        {
            //ギアUIDが"0"は作成時
            //"0"以外はアップデート
            Debug.Log("成功！！！！！！！！！！！");
            // Status is updated before the gear list changes. New gears come back from AddGear,
            // while existing ones are updated in place and leave targetGear null.
            UpdateStatus(res);   //ステータスアップデート
            TGear targetGear = null;
            if (gear_uid == 0)
            {
                targetGear = AddGear(res);
            }
            else
            {
                UpdateGear(res);
            }

            if (res.ContainsKey("main_gear"))
            {
                // Overwrites only the uId of the current main_gear object with the uid the server
                // reports.
                Player.Instance.main_gear.uId = ulong.Parse(GetValue(res, "main_gear", "uid").ToString());
            }

            // Returns the new gear's uid after a create, or the caller's gear_uid after an update.
            ulong retGearUid = 0;
            if (targetGear != null)
            {
                retGearUid = targetGear.uId;
            }
            else
            {
                retGearUid = gear_uid;
            }

            if (on_ok != null)
                on_ok(retGearUid);
        }, (e) =>
        {
            // Unlike the other requests, this failure path does not log before calling on_ng.
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    //ギア分解
    public static void GearDisassemble(ulong gear_uid, Action on_ok, Action on_ng = null)
    {
        var param = new Dictionary<string, object>();
        var gear = new Dictionary<string, object>();
        var tmp = new List<Dictionary<string, object>>();

        gear["uid"] = gear_uid;

        tmp.Add(gear);
        param["gear"] = tmp;

        RequestWWWAtPost("/api/gear/disassemble", param, (res) =>
        {
            //装備キャラ解除
            var target = Player.Instance.Gears.Find(y => y.uId == gear_uid);
            // Clears every attachment slot, up to _attachCharaCount, before the gear leaves the
            // list. The gear must be in Player.Instance.Gears, because Find returns null
            // otherwise.
            for (int i = 0; i < target._attachCharaCount; i++)
            {
                target.SetAttachedChara(i, null);
            }
            // Removes every gear with this uid, not just the first match.
            Player.Instance.Gears.RemoveAll(y => y.uId == gear_uid);
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            // on_ng here takes no argument, so the error text only reaches the log.
            if (on_ng != null)
                on_ng();
        });
    }
    #endregion

    #region キャラ

    //キャラを増やす
    public static void AddChara(Dictionary<string, object> obj)
    {
        // The three keys are checked in turn and each later match replaces the earlier one, so
        // "chara" takes priority over "add_charas", which takes priority over "add_chara". With
        // none of them present, the list stays empty and the method returns.
        var charas = new List<object>();
        if (obj.ContainsKey("add_chara"))
        {
            charas = obj["add_chara"] as List<object>;
        }
        if (obj.ContainsKey("add_charas"))
        {
            charas = obj["add_charas"] as List<object>;
        }
        if (obj.ContainsKey("chara"))
        {
            charas = obj["chara"] as List<object>;
        }

        if (charas.Count == 0)
        {
            return;
        }
        foreach (var x in charas)
        {
            Dictionary<string, object> param = x as Dictionary<string, object>;
            var c = new TChara(null);

            var isPresent = false;
            // Entries whose is_present is true are skipped and never added to
            // Player.Instance.Charas.
            if (param.ContainsKey("is_present"))
            {
                isPresent = bool.Parse(param["is_present"].ToString());
            }

            if (!isPresent)
            {
                // uid, id, rank, lv and exp are all required; a missing one throws part-way
                // through, leaving the characters added so far in the list.
                c.uId = ulong.Parse(param["uid"].ToString());
                c.Id = int.Parse(param["id"].ToString());
                c.Rank = int.Parse(param["rank"].ToString());
                c.Lv = int.Parse(param["lv"].ToString());
                c.Exp = int.Parse(param["exp"].ToString());
                Player.Instance.Charas.Add(c);
            }
        }
    }
    //キャラを消す
    public static void DeleteChara(Dictionary<string, object> obj)
    {
        // Only the "delete_chara" key is read; without it, nothing is removed.
        var charas = new List<object>();

        if (obj.ContainsKey("delete_chara"))
        {
            charas = obj["delete_chara"] as List<object>;
        }

        foreach (var x in charas)
        {
            Dictionary<string, object> param = x as Dictionary<string, object>;

            var delete_uid = ulong.Parse(param["uid"].ToString());
            // Removes every owned character with the listed uid.
            Player.Instance.Charas.RemoveAll(y => y.uId == delete_uid);
        }
    }
    //キャラを更新する(強化時)
    public static List<UpCharaInfo> UpdateChara(Dictionary<string, object> obj)
    {
        // Returns null, not an empty list, when "update_chara" is absent. Callers that index the
        // result need that key in the response.
        if (!obj.ContainsKey("update_chara"))
        {
            return null;
        }

        List<UpCharaInfo> updateCharaInfos = new List<UpCharaInfo>();

        var tmps = new List<object>();
        // Accepts either a list or a single object: a value that is not a list is wrapped in a
        // one-element list.
        tmps = obj["update_chara"] as List<object>;
        if (tmps == null)
        {
            tmps = new List<object>();
            tmps.Add(obj["update_chara"]);
        }
        foreach (var x in tmps)
        {
            UpCharaInfo info = new UpCharaInfo();
            Dictionary<string, object> param = x as Dictionary<string, object>;

            var uid = ulong.Parse(param["uid"].ToString());
            var id = int.Parse(param["id"].ToString());
            info.CharaUid = uid;
            info.CharaId = id;
            var isChange = false;

            var target_chara = Player.Instance.Charas.Where(c => c.uId == uid).FirstOrDefault();
            // Finds the gear the character is attached to. When there is one, the returned CharaId
            // is replaced by the gear's Id and GearUid is filled in.
            var gear = Player.Instance.Gears.Where(g => target_chara != null && g.uId == target_chara._attachedGearUid).FirstOrDefault();
            if (gear != null)
            {
                info.GearUid = gear.uId;
                info.CharaId = gear.Id;
            }

            if (target_chara != null)
            {
                // max_lv is only reported in the result and is not written to the character.
                if (param.ContainsKey("max_lv"))
                {
                    isChange = true;
                    Debug.Log("max_lvがUp");
                    UpdateData updata = new UpdateData();
                    updata.after = int.Parse(GetValue(param, "max_lv", "after").ToString());
                    updata.before = int.Parse(GetValue(param, "max_lv", "before").ToString());
                    info.max_lv = updata;
                }
                // The new rank is written to the character.
                if (param.ContainsKey("rank"))
                {
                    isChange = true;
                    Debug.Log("rankがUp");
                    UpdateData up = new UpdateData();
                    target_chara.Rank = int.Parse(GetValue(param, "rank", "after").ToString());
                    up.after = int.Parse(GetValue(param, "rank", "after").ToString());
                    up.before = int.Parse(GetValue(param, "rank", "before").ToString());
                }
                // The new level is written to the character and reported as a before/after pair.
                if (param.ContainsKey("lv"))
                {
                    isChange = true;
                    Debug.Log("lvがUp");
                    UpdateData up = new UpdateData();
                    target_chara.Lv = int.Parse(GetValue(param, "lv", "after").ToString());
                    up.after = int.Parse(GetValue(param, "lv", "after").ToString());
                    up.before = int.Parse(GetValue(param, "lv", "before").ToString());
                    Debug.Log("lvがUp:" + up.before + " >> " + up.after);
                    info.lv = up;
                }
                // When exp is present, it is applied and reported. When it is absent, the
                // character's Exp is reset to 0 and the result reports 0 to 0.
                if (param.ContainsKey("exp"))
                {
                    isChange = true;
                    UpdateData up = new UpdateData();
                    target_chara.Exp = int.Parse(GetValue(param, "exp", "after").ToString());
                    up.after = int.Parse(GetValue(param, "exp", "after").ToString());
                    up.before = int.Parse(GetValue(param, "exp", "before").ToString());
                    Debug.Log("expがUp:" + up.before + " >> " + up.after);
                    info.exp = up;
                }
                else
                {
                    UpdateData up = new UpdateData();
                    target_chara.Exp = 0;  //expが来ない場合は0にする
                    up.after = 0;
                    up.before = 0;
                    info.exp = up;
                }

                Debug.Log("キャラアップデート id:" + target_chara.Id + " Rank:" + target_chara.Rank + " Lv:" + target_chara.Lv);
                // An entry that changes nothing is logged as an error but still added to the
                // result.
                if (isChange == false)
                {
                    Debug.LogError("なにもアップしてません");
                }
                updateCharaInfos.Add(info);
            }
            else
            {
                // A uid that does not match an owned character adds no entry, so the result can be
                // shorter than the response list.
                Debug.LogError("キャラが存在してない？");
            }
        }
        return updateCharaInfos;
    }
    #endregion

    #region ガチャ

    /// <summary>
    /// One gacha result entry for display: UID, master ID and whether it is shown as new.
    /// </summary>
    public class ViewChara
    {
        public ulong Uid;       //キャラUID
        public int Id;          //キャラID
        public bool IsNew;      //NEWアイコン表示？
    }

    //キャラを表示用に界面に持たせる(ガチャ用)
    public static List<ViewChara> GetViewChara(Dictionary<string, object> obj)
    {
        // Reads "add_chara" only and does not change Player state; when the key is missing, it
        // logs and returns an empty list.
        var ret = new List<ViewChara>();
        if (!obj.ContainsKey("add_chara"))
        {
            Debug.LogError("add_charaが存在しない");
            return ret;
        }

        var charas = new List<object>();
        charas = obj["add_chara"] as List<object>;

        string log = "【ガチャ結果】\n";

        foreach (var x in charas)
        {
            Dictionary<string, object> param = x as Dictionary<string, object>;
            var c = new ViewChara();
            c.Uid = ulong.Parse(param["uid"].ToString());
            c.Id = int.Parse(param["id"].ToString());
            // is_new must be a bool in text form, such as "True" or "false"; anything else makes
            // bool.Parse throw.
            c.IsNew = bool.Parse(param["is_new"].ToString());
            // Builds one bracketed segment per character for the debug log, e.g. "[UID:10 ID::3
            // IsNew:True]".
            log += "[";
            log += "UID:" + c.Uid;
            log += " ";
            log += "ID::" + c.Id;
            log += " ";
            log += "IsNew:" + c.IsNew;
            log += "]";
            ret.Add(c);
        }
        Debug.Log(log);


        return ret;
    }
    #endregion

    #region マージ

    //キャラ合成
    public static void CharaMerge(ulong chara_base_uid, List<TChara> feeds, Action<UpCharaInfo, int> on_ok, Action<string> on_ng = null)
    {
        // The base character is sent as one {uid} object under "chara_base"; each feed character
        // becomes an entry in the "chara_feed" list.
        Dictionary<string, object> param = new Dictionary<string, object>();

        var base_chara = new Dictionary<string, object>();
        base_chara["uid"] = chara_base_uid;
        param["chara_base"] = base_chara;

        var tmp = new List<Dictionary<string, object>>();

        foreach (var x in feeds)
        {
            var temp = new Dictionary<string, object>();
            temp["uid"] = x.uId;
            tmp.Add(temp);
        }

        param["chara_feed"] = tmp;
        // Stays 0 when the response has no success_value or it is null.
        int success_value = 0;
        RequestWWWAtPost("/api/chara/merge", param, res =>
        {
            // Order matters: status is updated first, then the consumed feed characters are
            // removed, then the base character's new values are applied.
            UpdateStatus(res);  //ステータスアップデート
            DeleteChara(res);     //キャラの削除
            var updataChara = UpdateChara(res);    //キャラの更新
            if (res.ContainsKey("success_value") && res["success_value"] != null)
            {
                success_value = res["success_value"].ToInt();
            }

            // Passes only the first update entry. This needs "update_chara" in the response and a
            // base character the player still owns; otherwise indexing fails.
            if (on_ok != null)
                on_ok(updataChara[0], success_value);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
    #endregion
    #region 遠征
    //遠征
    public static void ExpeditionRegist(int quest_id, ulong gear_uid, Action on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["quest_id"] = quest_id;
        // The gear's uid is sent under the key "gear_id".
        param["gear_id"] = gear_uid;

        RequestWWWAtPost("/api/expedition/regist", param, res =>
        {
            var m_quests = MasterBase<m_quest>.GetAll(false);
            // expedition_info is required; its uid, id and unix_time fields are all parsed.
            var item = (Dictionary<string, object>)res["expedition_info"];
            ExpeditionInfo info = new ExpeditionInfo
            {
                uid = int.Parse(item["uid"].ToString())
                          , quest = m_quests.Find(y => y.id == int.Parse(item["id"].ToString()))
                          , gear = Player.Instance.Gears.Find(y => y.uId == gear_uid)
                          , time = UnixTime.FromUnixTime(long.Parse(item["unix_time"].ToString()))
            };

            // The gear is flagged as on an expedition only if it is found in the player's gear
            // list.
            if (info.gear != null)
            {
                info.gear.is_expedition = true;
            }

            Player.Instance.ExpeditionInfos.Add(info);
            UpdateStatus(res);

            // Schedules a local push notification named after the quest at the expedition's time;
            // this needs the quest id to exist in the master data, because info.quest is
            // dereferenced here.
            SingletonBehaviour<ManagerPresenter>.i.AddExpeditionLocalPush(info.quest.name, info.time);

            if (on_ok != null)
                on_ok();

        }, e =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
    #endregion
}
