/*
 * Plays background music, sound effects and character voices through AudioSource components added
 * to this singleton's GameObject. Music uses one dedicated source, while effects and voices take
 * an idle source from their own lists or add a new one. Clips come from ResourceMan; a missing
 * clip triggers an asset bundle download, and the sound is played in the download callback.
 * Requests waiting for a clip are held in _SeReq and _VoiceReq under their name, so repeated calls
 * return the source already reserved. The release methods destroy sources, and one second later
 * RefreshAudioSourceList rebuilds all three channels from the components still attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoundMan : SingletonBehaviour<SoundMan>
{
    /// <summary>
    /// PlayBgm builds the clip name as "BGM_" plus the member name, so renaming a member changes
    /// the asset that is loaded.
    /// </summary>
    public enum BgmType
    {
        None = -1,      // BGM無し

        /*メイン関連*/
        Title = 1000,
        Home = 1001,   // ホームBGM
        Home4 = 1002,
        ItemShop = 1003,
        QuestSelect = 1004,
        TutorialStory = 1005,
        CharacterBook = 1006,
        MyTown = 1007,	
		Gacha = 1008,	
		GearProduction = 1009,


        /*ギルバト*/
        GVG_Matching = 2001, 	// ギルドバトルマッチング画面
        GVG_Random1 = 2002, 	// ランダム画面1
        GVG_Random2 = 2003, 	// ランダム画面2
        GVG_Random3 = 2004, 	// ランダム画面3
        GVG_Random4 = 2005, 	// ランダム画面4
        GVG_Random5 = 2006, 	// ランダム画面5
        GVG_Battle1 = 2007, 	// バトル画面1
        GVG_Battle2 = 2008, 	// バトル画面2
        GVG_Battle3 = 2009, 	// バトル画面3


        /*ステージ*/
        Quest_Kankoku_Nanbu_Hokubu = 3001,      // 韓国南部
        Quest_Chubu_Kansai_Shikoku = 3002,      // 中部/関西/四国
        Quest_ChugokuArea = 3003,               // 中華エリア
        Quest_ChugokuTairiku = 3004,            // 中華大陸
        Quest_JapanBoss = 3005,                 // 日本最終（2016/10/05）
        Quest_RussiaBoss = 3006,                // ロシア最終（2016/10/05）
        Quest_KoreaBoss = 3007,                 // 韓国最終（2016/10/05）
        
		// 【暫】仮割り当て
        Quest_Kanto = 3008,
        Quest_Hokkaido_Tohoku = 3009,
		Quest_Kitakanto_Hokuriku = 3010,

        /* イベント A */
        Event01_Battle01 = 4001,                //イベント「ロボアスレチック甲子園（6月30日 〜 7月05日）」
        Event01_Battle02_Arrange = 4002,        //  ↑
        Event01_Field = 4003,        //  ↑
        Event01_Lastboss = 4004,        //  ↑
        Event01_Middleboss01 = 4005,        //  ↑
        Event01_Middleboss02_Arrange = 4006,        //  ↑
        QuestEventStage1 = 4007,		// テスト用 No.1
        QuestEventStage2 = 4008,		//  ↑
    }

    /// <summary>
    /// PlaySe plays the clip named after the member, and StopSe and FadeOutSe match clip names
    /// against member names, so each name has to equal its clip's name.
    /// </summary>
    public enum SeType
    {
        None = 0,

        /*ガチャ*/
        Gacha_RisingCapsule = 101,              // カプセル上昇
        /// <summary>
        /// Members without a value continue from the previous one, so this is 102 and
        /// Gacha_StartGachaProduction is 113.
        /// </summary>
        Gacha_PopupCharaIcon,                   // キャラアイコンが現れる
        Gacha_LandingCharaIcon,                 // キャラアイコンが着地
        Gacha_ReverseCharaIcon_Normal,          // キャラアイコン反転（ノーマル時）
        Gacha_ReverseCharaIcon_Rare,              // キャラアイコン反転（レア時）
        Gacha_Tornado,                          // トルネード
        Gacha_Explosion,                      // 炎の爆発
        Gacha_Lightning,                      // 稲妻
        Gacha_ShootingStar,                     // 流星
        Gacha_Ripple,                           // 波紋
        Gacha_OpenCharaDetailPopUp_Normal,                 // キャラ詳細ポップアップ（ノーマル）
        Gacha_OpenCharaDetailPopUp_Rare,                     // キャラ詳細ポップアップ（レア）
		Gacha_StartGachaProduction,

        /*生産関連*/
        ProductionCommon_GearRotationSingle = 201,          // ギアの回転（押した時）
        ProductionCommon_GearRotationMultiple,              // ギアの回転（一斉更新時）
        ProductionCommon_GearRotationLoop,                  // ギアの回転（通常ループ）
        ProductionCommon_GeaCaught,						   // ギアの引っ掛かり
        ProductionCommon_PopUpStringHeavy,                 // 文字がポップアップ（重め）
        ProductionCommon_PopUpStringSharp,                 // 文字がポップアップ（キレあり）
        ProductionCommon_Light_Shakin,                      // ライトが揺れる音
        ProductionCommon_Light_Kirakira,                    // パーツゲット
        ProductionCommon_VictoryJingle,                     // 勝利ジングル
        ProductionCommon_DefeatJingle,                      // 敗北ジングル
        ProductionCommon_LikeMacheneOrFactory,              // 機械音もしくは、工場音
        ProductionCommon_CrackingGlass,                     // ガラスが割れる音
        ProductionCommon_Electric,                          // バチバチいう音
        ProductionCommon_Steam,                             // 蒸気が出る音
        ProductionCommon_OpenDoor,                          // スライド式ドア開閉音
        ProductionCommon_Alarm,                             // 学校などのアラーム
		/*共通ジングル*/
		Jingle_GvgVictory = 301,			//ギルドバトル勝利音
		Jingle_GvgDefeat,					//ギルドバトル敗北音
		Jingle_QuestVictory,				//クエスト勝利音
        Jingle_QuestResult,     //クエスト結果

        /*クエスト関連*/
        Quest_EnemyExplosion = 401,             //敵撃破
        Quest_BossExplosion,                    //ボス撃破
        Quest_SkillFire,                        //スキル発動時効果音
		Quest_PlayerPinch,						//プレイヤー死にそう音
		Quest_BombFire,							//地雷設置音
		Quest_Lock_On,							//補足完了音
		Quest_Boss_SkillFire,						//ボス技全体攻撃
		Quest_Crash,							//プレイヤー衝突音
		Quest_FEVER2,
		Quest_FEVER3,


        /*パーツ合成関連 */
        PartsMarge_BackGround = 501,            // 背景音
        PartsMarge_OpenDoor,                    // ドアの音
        PartsMarge_CloseDoor,                   // ドアを閉める
        PartsMarge_OpenShutter,                 // シャッターが開く音
        PartsMarge_CloseShutter,                // シャッターを閉める音
        PartsMarge_Steam,                       // 蒸気
        PartsMarge_Electric,                    // ビリビリ？ばちばち？
        PartsMarge_LandingParts,                // パーツ着地音
        PartsMarge_GoInParts,                   // パーツへ入り込む音

        /*素材合成関連 */
        MaterialMarge_BackGround = 601,         // 背景音
        MaterialMarge_OpenDoor,                 // ドアの音
        MaterialMarge_CloseDoor,                // ドアを閉める
        MaterialMarge_GoInParts,                // パーツへ入り込む音
        MaterialMarge_Electric,                 // ビリビリ？ばちばち？
        MaterialMarge_PopupParts,               // パーツの飛び出し
		parts_gousei_set_pre,					//材料準備
        
        /*ギア製作関連*/
        GearCreate_Lightball = 701,             // ライトボール音
        GearCreate_OpenMagicCircle,             // 魔方陣が開く音
        GearCreate_AbsorptionParts,             // パーツが吸い込まれる音
        GearCreate_GearRotation,                // ギアが回り始めた
        GearCreate_PopupGear,                   // ギアが現れる音
        GearCreate_LandingGear,                 // ギアが着地音
        GearCreate_Engine,                      // エンジン音
        GearCreate_Drift,                       // ドリフト音

        /*UIの音*/
        UICommon_ButtonPositive = 801,          // ボタン押下（決定）
        UICommon_ButtonNegative,                // ボタン押下（戻る等）

        /* キャラ前節 */
        CharaMarge_IconRotation = 901,          // 中央アイコン回転
        CharaMarge_Overlap,                     // 二体目が合流
        CharaMarge_Ripple,                      // 二重の波紋
        CharaMarge_Flash,                       // フラッシュ

        /* キャラ限界突破　*/
        CharaLimitBreak_Overlap = 905,                     // 二体目が合流
		/* BB防衛ランキング */
		BBranking_jingle = 1001,					// コインジャラジャラ
		BBranking_light = 1002,						// 軽いSE
		BBranking_heavy = 1003,						// 重いSE
		
		// 【暫】仮割り当て
		NewSE_110 = 1004,
		NewSE_053_1 = 1005,
    }

    /// <summary>
    /// Created in Awake. PlayBgm and RefreshAudioSourceList add a new one if it has been destroyed.
    /// </summary>
    private AudioSource _BgmChannel;

    /// <summary>
    /// Cached volumes, applied to sources created later as well as to the existing ones.
    /// </summary>
    private float _BgmVol, _SeVol, _VoiceVol;

    /// <summary>
    /// These lists grow whenever no idle source is found. They shrink only through
    /// DeleteAudioSource, ReleaseAudioSourceSe, ClearUseless or the rebuild in
    /// RefreshAudioSourceList.
    /// </summary>
    private List<AudioSource> _VoiceChannelList = new List<AudioSource>();      // ボイス再生用AudioSource
    private List<AudioSource> _SeChannelList = new List<AudioSource>();         // SE再生用AudioSource

    /// <summary>
    /// Maps quest ids to music. It is filled in Awake and read through GetQuestBgmType.
    /// </summary>
    private Dictionary<int, BgmType> _QuestBGMList;


    /// <summary>
    /// The setter writes straight to _BgmChannel, so it needs that source to exist; this is why
    /// Awake creates it before assigning the volumes.
    /// </summary>
    public float _bgmVol
    {
        get { return _BgmVol; }
        set
        {
            _BgmVol = value;
            _BgmChannel.volume = value;
        }
    }

    /// <summary>
    /// Updates every SE source now in the list; sources added later take _SeVol when they are
    /// created.
    /// </summary>
    public float _seVol
    {
        get { return _SeVol; }
        set 
        {
            _SeVol = value;

            for(int i = 0; i < _SeChannelList.Count; i++)
            {
                _SeChannelList[i].volume = value;
            }
        }
    }

    public float _voiceVol
    {
        get { return _VoiceVol; }
        set 
        {
            _VoiceVol = value;

            for(int i = 0; i < _VoiceChannelList.Count; i++)
            {
                _VoiceChannelList[i].volume = value;
            }
        }
    }

    //-----------再生状況取得-----------
    private BgmType _NowBgm = BgmType.None;
    /// <summary>
    /// PlayBgm sets this before any clip is loaded, so it names the requested track even while a
    /// download is pending. StopBgm resets it to None.
    /// </summary>
    public BgmType _nowBgm { get { return _NowBgm; } }
    //---------------------------------

    protected override void Awake()
    {
        base.Awake();
        // Unity's overloaded == reports a destroyed object as null, so setup stops if this
        // component was destroyed during base.Awake.
        if (this == null)
        {
            return;
        }
        _BgmChannel = gameObject.AddComponent<AudioSource>();
        _QuestBGMList = new Dictionary<int, BgmType>();

        // Dictionary.Add throws on a duplicate key, so each quest id may appear only once here.
        _QuestBGMList.Add(1, BgmType.Quest_Kanto);
        _QuestBGMList.Add(2, BgmType.Quest_Kitakanto_Hokuriku);
        _QuestBGMList.Add(3, BgmType.Quest_Kitakanto_Hokuriku);
        _QuestBGMList.Add(4, BgmType.Quest_Hokkaido_Tohoku);
        _QuestBGMList.Add(5, BgmType.Quest_Hokkaido_Tohoku);
        _QuestBGMList.Add(6, BgmType.Quest_Kanto);
        _QuestBGMList.Add(7, BgmType.Quest_Kanto);
        _QuestBGMList.Add(8, BgmType.Quest_Kanto);
        _QuestBGMList.Add(9, BgmType.Quest_Kanto);
        _QuestBGMList.Add(10, BgmType.Quest_Kanto);

        _QuestBGMList.Add(110010001, BgmType.Event01_Battle01);
        _QuestBGMList.Add(110010002, BgmType.Event01_Battle02_Arrange);
        _QuestBGMList.Add(110010003, BgmType.Event01_Battle01);
        _QuestBGMList.Add(110010004, BgmType.Event01_Battle02_Arrange);
        _QuestBGMList.Add(110010005, BgmType.Event01_Battle01);
        _QuestBGMList.Add(110010006, BgmType.Event01_Battle02_Arrange);
        _QuestBGMList.Add(110010007, BgmType.Event01_Battle01);
        _QuestBGMList.Add(110010008, BgmType.Event01_Battle02_Arrange);
        _QuestBGMList.Add(110010009, BgmType.Event01_Battle01);
        _QuestBGMList.Add(110010010, BgmType.Event01_Battle02_Arrange);

        // Must follow the creation of _BgmChannel, because the _bgmVol setter writes to it.
        _bgmVol = ConfigInfo.GetBgmVolume();
        _seVol = ConfigInfo.GetSeVolume();
        _voiceVol = ConfigInfo.GetVoiceVolume();
        // Appends to needChannel, so calling it again adds duplicate entries, which
        // IsNeedPrivateChannel still handles.
        SetPrivateChannel();
    }

    AudioClip GetVoiceClip(int aCharaId, Def.Enum.VoiceType aVoiceType, int aVariant)
    {
        return ResourceMan.i.GetCharaVoice(aCharaId, aVoiceType, aVariant);
    }

    /// <summary>
    /// １．再生中のボイスと再生予定のボイスが違う場合は停止して再生 
    /// ２．再生予定のボイスが再生中でない場合もしくは、再生中のボイスがない場合は再生
    /// 　戻り値：再生されたボイスの音源　　通常の再生メソッドと異なりnullが返ることはない
    /// </summary>
    /// <returns>The voice if different.</returns>
    /// <param name="aAudioSource">A audio source.</param>
    /// <param name="aCharaId">A chara identifier.</param>
    /// <param name="aVoiceType">A voice type.</param>
    /// <param name="aVariant">A variant.</param>
    public AudioSource PlayVoiceIfDifferent(AudioSource aAudioSource, int aCharaId, Def.Enum.VoiceType aVoiceType, int aVariant)
    {

        // Null source or idle source: play. Playing a different clip: stop it, then play. Playing
        // the same clip: return the source untouched, with no restart.
        AudioClip newClip;
        bool willPlay = false;
        if (aAudioSource != null)
        {
            // The clip is fetched only to compare it with the current one; PlayVoiceInternal loads
            // it again itself.
            newClip = SoundMan.i.GetVoiceClip(aCharaId, aVoiceType, aVariant);
            if (aAudioSource.isPlaying)
            {
                if (newClip != aAudioSource.clip)
                {
                    aAudioSource.Stop();
                    willPlay = true;
                }
            }
            else
            {
                willPlay = true;
            }
        }
        else
        {
            willPlay = true;
        }

        if (willPlay)
        {
            return PlayVoiceInternal(aCharaId, aVoiceType, aVariant);
        }

        // Reached only when the given source is already playing this very clip.
        return aAudioSource;
    }

    public AudioSource PlayVoice(int aCharaId, Def.Enum.VoiceType aVoiceType, int aVariant)
    {
        return PlayVoiceInternal(aCharaId, aVoiceType, aVariant);
    }

    public AudioSource PlayVoiceRandom(int aCharaId, Def.Enum.VoiceType aVoiceType)
    {
        // Random.Range with ints excludes the upper bound, so the variant is 1, 2 or 3.
        return PlayVoiceInternal(aCharaId, aVoiceType, UnityEngine.Random.Range(1, 4));
    }

    public AudioSource PlayVoiceRandom(int aCharaId, int evLv, Def.Enum.VoiceType aVoiceType)
    {
        // The variant runs from 1 to evLv + 1; for example, evLv 2 gives 1, 2 or 3.
        return PlayVoiceInternal(aCharaId, aVoiceType, UnityEngine.Random.Range(1, evLv + 2));
    }

	//1キャラ1ボイス限定
	public HashSet<int> hash = new HashSet<int>();
    /// <summary>
    /// HashSet.Add returns false when the id is already in the set, so a second call for the same
    /// character within 1.5 seconds returns null and plays nothing.
    /// </summary>
    public AudioSource PlayVoiceDontOverlap(int aCharaId, Def.Enum.VoiceType aVoiceType)
    {
        if (!hash.Add(aCharaId))
        {
            return null;
        }

		// The delayed callback removes the id again, which opens the character up for its next
		// voice.
		MonoBehaviourExtension.WaitForSeconds(this, 1.5f, () =>
		{
            hash.Remove(aCharaId);
            return;
        });

		return PlayVoiceInternal(aCharaId, aVoiceType, UnityEngine.Random.Range(1, 4));
    }

    /// <summary>
    /// Voice requests still waiting for their clip, keyed by character id and voice type name. An
    /// entry is removed only when PlayVoiceInternalSub starts the clip.
    /// </summary>
    Dictionary<string, AudioSource> _VoiceReq = new Dictionary<string, AudioSource>();//名前は依存しSEのボイスを全部別々に再生を可能にしている

    private AudioSource PlayVoiceInternal(int aCharaId, Def.Enum.VoiceType aVoiceType, int aVariant)
    {

        // 再生用AudioSource取得
        AudioSource channel = null;
        // Takes the first idle voice source or adds a new one.
        channel = GetVoiceChannel();

        //重複した場合は新しく再生、上は同じ声同士で被らないようにする　今の仕様は下を必要する
        string req = aCharaId + aVoiceType.ToString();
        // The key joins the id and type name as text, so id 12 with type skillname gives
        // "12skillname". The variant is not part of the key.
        if (!_VoiceReq.ContainsKey(req))
        {
            _VoiceReq.Add(req, channel);
        }
        else
        {
            // A request with the same key is still pending, so its reserved source is returned
            // instead of starting a second playback.
            return _VoiceReq[req];
        }

        // When the clip is not loaded yet, one asset bundle is requested and the voice is played
        // in the download callback.
        if (!PlayVoiceInternalSub(aCharaId, aVoiceType, aVariant))
        {
            if (aVoiceType == Def.Enum.VoiceType.skillname || aVoiceType == Def.Enum.VoiceType.ultimateskillname)
            {
                // Skill name voices use a bundle without a variant suffix; "D5" pads the id to
                // five digits, so id 42 gives "voice_00042_skillname".
                AssetBundleMan.i.DownloadReqByIndividual(Def.Enum.ABCategory.Voice, "voice_" + aCharaId.ToString("D5") + "_" + aVoiceType.ToString());
                // If the clip is still missing after the download, the entry stays in _VoiceReq,
                // and later calls with the same key return the reserved source without playing.
                AssetBundleMan.i.StartDownload(() =>
                {
                    PlayVoiceInternalSub(aCharaId, aVoiceType, aVariant);
                });
            }

            else
            {
				// Other voice types append the variant, so id 42 with variant 2 gives
				// "voice_00042_<type>_2".
				AssetBundleMan.i.DownloadReqByIndividual(Def.Enum.ABCategory.Voice, "voice_" + aCharaId.ToString("D5") + "_" + aVoiceType.ToString() + "_" + aVariant);
                AssetBundleMan.i.StartDownload(() =>
                {
                    PlayVoiceInternalSub(aCharaId, aVoiceType, aVariant);
                });
            }


        }


        return channel;

    }

    /// <summary>
    /// Returns false when ResourceMan has no clip yet. It relies on PlayVoiceInternal having
    /// reserved an entry under the same key.
    /// </summary>
    bool PlayVoiceInternalSub(int aCharaId, Def.Enum.VoiceType aVoiceType, int aVariant)
    {
        AudioClip voiceAudioClip = ResourceMan.i.GetCharaVoice(aCharaId, aVoiceType, aVariant);
        string req = aCharaId + aVoiceType.ToString();

        if (voiceAudioClip)
        {
            _VoiceReq[req].clip = voiceAudioClip;
            _VoiceReq[req].Play();


            // Removing the entry lets the next request for this character and type start a new
            // playback.
            _VoiceReq.Remove(req);


            return true;
        }

        return false;
    }

    /// <summary>
    /// Effect requests still waiting for their clip, keyed by the effect name; works like
    /// _VoiceReq.
    /// </summary>
    Dictionary<string, AudioSource> _SeReq = new Dictionary<string, AudioSource>();//名前は依存しSEのボイスを全部別々に再生を可能にしている

    private AudioSource PlaySeInternal(string aSeName, bool aLoop = false)
    {
        // 再生用AudioSource取得
        AudioSource channel = null;
        // Effects listed in needChannel get a source of their own that is reused by clip name, so
        // a new play restarts that source instead of overlapping it.
        if (IsNeedPrivateChannel(aSeName))
        {
            channel = GetSeChannel(aSeName, true);
        }
        else
        {
            channel = GetSeChannel();
        }


        //重複した場合は新しく再生、上は同じ声同士で被らないようにする　今の仕様は下を必要する
        string req = aSeName;
        if (!_SeReq.ContainsKey(req))
        {
            _SeReq.Add(req, channel);
        }
        else
        {
            // Returns the source already reserved by a request for the same effect that is still
            // pending.
            return _SeReq[req];
        }



        // Built-in effects load synchronously from Resources and are never downloaded. Other
        // effects that are not loaded yet request the bundle named after the effect in lower case,
        // so Quest_Crash becomes quest_crash.
        if (!IskBuildInSe(aSeName))
        {
            if (!PlaySeInternalSub(aSeName, aLoop))
            {
                AssetBundleMan.i.DownloadReqByIndividual(Def.Enum.ABCategory.Se, aSeName.ToLower());
                AssetBundleMan.i.StartDownload(() =>
                {
                    PlaySeInternalSub(aSeName, aLoop);
                });
            }
        }
        else
        {
            // Built-in effects get a single attempt; if the load returns no clip, the entry stays
            // in _SeReq and later calls return the reserved source.
            PlaySeInternalSub(aSeName, aLoop);
        }



        return channel;
    }


    
    bool PlaySeInternalSub(string aSeName, bool aLoop)
    {

        AudioClip seAudioClip;
        // Built-in effects come from the Resources path "Se/" plus the name, and all other effects
        // come through ResourceMan.
        if (!IskBuildInSe(aSeName))
        {
            seAudioClip = ResourceMan.i.GetSe(aSeName);
        }
        else
        {
            //soundman impl async load so buildin sound should stay in the resource folder
            seAudioClip = Resources.Load<AudioClip>("Se/" + aSeName);
        }
        
        string req = aSeName;

        if (seAudioClip)
        {
            // loop is set before Play so that looping effects keep repeating until they are
            // stopped or faded out.
            _SeReq[req].loop = aLoop;
            _SeReq[req].clip = seAudioClip;
            _SeReq[req].Play();


            _SeReq.Remove(req);


            return true;
        }

        return false;
    }

    /// <summary>
    /// Exact, case-sensitive match against four fixed effect names.
    /// </summary>
    bool IskBuildInSe(string aSeName)
    {
        if (aSeName == "UICommon_ButtonPositive" ||
            aSeName == "UICommon_ButtonNegative" ||
            aSeName == "ProductionCommon_Light_Shakin" ||
            aSeName == "GearCreate_OpenMagicCircle")
        {
            return true;
        }
        return false;
    }


    public AudioSource PlaySe(SeType seType, bool aLoop = false)
    {
        // Plays the clip named after the enum member; both overloads return the source used, or
        // the source of a pending request with the same name.
        return PlaySeInternal(seType.ToString(), aLoop);
    }

    public AudioSource PlaySe(string aSeName, bool aLoop = false)
    {
        return PlaySeInternal(aSeName, aLoop);
    }

    public void PlayBgm(BgmType aBgmType)
    {
        // Set before the clip is loaded so that the retry below can tell whether this track is
        // still wanted.
        _NowBgm = aBgmType;

        if (aBgmType == BgmType.None)
        {
            StopBgm();
            return;
        }

        // If the same track is already loaded, it only resumes when stopped, so a call for the
        // current track never restarts it from the start.
        if (_BgmChannel.clip && _BgmChannel.clip.name == "BGM_" + aBgmType.ToString())
        {
            if (!_BgmChannel.isPlaying)
                _BgmChannel.Play();
            return;
        }
        string bgmName = "BGM_" + aBgmType.ToString();

        if (!_BgmChannel)
        {
            _BgmChannel = gameObject.AddComponent<AudioSource>();
            _BgmChannel.volume = _bgmVol;
        }

        // BGM_Home is fetched with true as the second argument and every other track with false.
        if (bgmName == "BGM_Home")//今一番使っているのでオンデマンドにしない
        {
            _BgmChannel.clip = ResourceMan.i.GetBgm(bgmName, true);
        }
        else
        {
            _BgmChannel.clip = ResourceMan.i.GetBgm(bgmName, false);
        }

        // When no clip is available yet, PlayBgm runs again on the next frame and keeps retrying
        // while _NowBgm still names this track; requesting other music or None ends the retries.
        if (_BgmChannel.clip)
        {
            _BgmChannel.loop = true;
            _BgmChannel.Play();
        }
        else
            this.WaitForFrames(1, () => { if (_NowBgm == aBgmType) PlayBgm(aBgmType); });// ダウンロード後に再生
    }

    /// <summary>
    /// Returns the first voice source that is not playing, or adds one at the current voice volume.
    /// </summary>
    private AudioSource GetVoiceChannel()
    {
        AudioSource newSound = null;

        for (int i = 0; i < _VoiceChannelList.Count; i++)
        {
            if (!_VoiceChannelList[i].isPlaying)
            {
                newSound = _VoiceChannelList[i];
                break;
            }
        }

        if (!newSound)
        {
            newSound = gameObject.AddComponent<AudioSource>();
            newSound.volume = _voiceVol;
            _VoiceChannelList.Add(newSound);
        }

        return newSound;
    }

    /// <summary>
    /// Effect types that get a private source. Filled by SetPrivateChannel and read by
    /// IsNeedPrivateChannel and ReleaseAudioSourceSe.
    /// </summary>
    List<SeType> needChannel = new List<SeType>();
    /// <summary>
    /// With isNeed set, it reuses the source whose clip already has this name, whether or not it is
    /// playing, and otherwise adds one. Without isNeed, it takes the first idle source or adds one.
    /// </summary>
    private AudioSource GetSeChannel(string aSeName = null, bool isNeed = false)
    {
        AudioSource newSound = null;

        if (aSeName != string.Empty && isNeed)
        {
            for (int i = 0; i < _SeChannelList.Count; i++)
            {
                if (_SeChannelList[i].clip != null && _SeChannelList[i].clip.name == aSeName)
                {
                    newSound = _SeChannelList[i];
                    break;
                }
            }

            if (newSound == null)
            {
                newSound = gameObject.AddComponent<AudioSource>();
                newSound.volume = _seVol;
                _SeChannelList.Add(newSound);
            }
        }
        else
        {
            for (int i = 0; i < _SeChannelList.Count; i++)
            {
                if (!_SeChannelList[i].isPlaying)
                {
                    newSound = _SeChannelList[i];
                    break;
                }
            }

            if (!newSound)
            {
                newSound = gameObject.AddComponent<AudioSource>();
                newSound.volume = _seVol;
                _SeChannelList.Add(newSound);
            }

        }

        return newSound;
    }

    
    public void StopBgm()
    {
        if (_BgmChannel != null)
        {
            _NowBgm = BgmType.None;

            _BgmChannel.Stop();
        }
    }

    public void StopSe(AudioSource aAudioSource)
    {
        // Expects a source that is not null.
        aAudioSource.Stop();
    }

    public void StopSe(SeType seType)
    {
        // Stops every effect source whose clip name equals the member name, not only the first
        // one.
        foreach (AudioSource source in _SeChannelList)
        {
            if (source.clip && source.clip.name == seType.ToString())
            {
                source.Stop();
            }
        }
    }

    public void FadeOutSe(AudioSource aAudioSource, Action action = null)
    {
        StartCoroutine(FadeOutSeCoroutine(aAudioSource, action));
    }

    public void FadeOutSe(SeType seType, Action action = null)
    {
        // Starts one fade for each matching source, so action runs once per match and not at all
        // when nothing matches.
        foreach (AudioSource source in _SeChannelList)
        {
            if (source && source.clip && source.clip.name == seType.ToString())
            {
                StartCoroutine(FadeOutSeCoroutine(source, action));
            }
        }
    }

    /// <summary>
    /// Lowers the volume by 0.07 every 0.05 seconds. From 1.0, fourteen steps reach 0.02, and the
    /// next check stops the sound after about 0.7 seconds. action runs after the stop.
    /// </summary>
    public IEnumerator FadeOutSeCoroutine(AudioSource aAudioSource, Action action = null)
    {
        float firstVolume = aAudioSource.volume;
        while (true)
        {
            if (aAudioSource.volume - 0.07f <= 0.000f)
            {
                // Restores the starting volume so that the source plays at its normal level when
                // it is reused.
                aAudioSource.volume = firstVolume;
                aAudioSource.Stop();
                break;
            }
            aAudioSource.volume -= 0.07f;
            yield return new WaitForSeconds(0.05f);
        }

        if (action != null)
        {
            action();
        }
    }

    //指定したAudioSourceを返却
    public AudioSource GetBGMAudioSource()
    {
        return _BgmChannel;
    }

    /// <summary>
    /// Searches only the effect sources and returns the first one whose clip name equals target, or
    /// null.
    /// </summary>
    public AudioSource GetAudioSource(string target)
    {

        foreach (AudioSource source in _SeChannelList)
        {
            if (source.clip && source.clip.name == target)
            {
                return source;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the source from whichever list holds it and destroys it; returns false when it is in
    /// neither list.
    /// </summary>
    public bool DeleteAudioSource(AudioSource target)
    {


        for (int i = 0; i < _SeChannelList.Count; i++)
        {
            if (_SeChannelList[i] == target)
            {
                _SeChannelList.Remove(target);
                Destroy(target);
                return true;
            }
        }
        for (int i = 0; i < _VoiceChannelList.Count; i++)
        {
            if (_VoiceChannelList[i] == target)
            {
                _VoiceChannelList.Remove(target);
                Destroy(target);
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Unknown ids fall back to Quest_Kanto; for example, 3 gives Quest_Kitakanto_Hokuriku and 11
    /// gives Quest_Kanto.
    /// </summary>
    public BgmType GetQuestBgmType(int aId)
    {
        if (_QuestBGMList.ContainsKey(aId))
            return _QuestBGMList[aId];

        return BgmType.Quest_Kanto;
    }

    /// <summary>
    /// Compares the given name with the names of the listed enum members, case-sensitively.
    /// </summary>
    public bool IsNeedPrivateChannel(string given)
    {
        foreach (SeType st in needChannel)
        {
            if (st.ToString().Equals(given))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys matching SE components and removes their entries from the list. One second later
    /// RefreshAudioSourceList rebuilds the pools from the components still present.
    /// </summary>
    public void ReleaseAudioSourceSe(string given = "", bool byPrivateList = false)
    {
        // With byPrivateList set, given is ignored, and sources whose clip belongs to any
        // needChannel type are released.
        for (int i = 0; i < _SeChannelList.Count; i++)
        {
            if (byPrivateList)
            {
                foreach (SeType se in needChannel)
                {
                    if (_SeChannelList[i].clip && _SeChannelList[i].clip.name == se.ToString())
                    {
                        Destroy(_SeChannelList[i]);
                        _SeChannelList.RemoveAt(i);
                        // Steps back after RemoveAt so the element that moved into slot i is
                        // checked too; the break stops that removed slot from being compared
                        // again.
                        i--;
                        break;
                    }
                }
            }
            else
            {
                if (_SeChannelList[i].clip && _SeChannelList[i].clip.name == given)
                {
                    Destroy(_SeChannelList[i]);
                    _SeChannelList.RemoveAt(i);
                    i--;
                }
            }
        }
        // Invoke finds the method by its name string, so renaming RefreshAudioSourceList would
        // stop this call from reaching it.
        Invoke("RefreshAudioSourceList", 1f);
    }

    /// <summary>
    /// Sorts every attached AudioSource by clip name prefix: "BGM" becomes the music channel,
    /// "voice" goes to the voice list, and anything else goes to the effect list. Sources without a
    /// clip are destroyed unless they are the current music channel.
    /// </summary>
    public void RefreshAudioSourceList()
    {
        if (!_BgmChannel)
        {
            _BgmChannel = gameObject.AddComponent<AudioSource>();
            _BgmChannel.volume = _bgmVol;
        }
        // New lists replace the old ones, so destroyed components, which Unity removes at the end
        // of the frame, are no longer in them.
        _VoiceChannelList = new List<AudioSource>();
        _SeChannelList = new List<AudioSource>();
        AudioSource[] refreshTarget = gameObject.GetComponents<AudioSource>();
        for (int i = 0; i < refreshTarget.Length; i++)
        {
            if (refreshTarget[i].clip != null)
            {
                if (refreshTarget[i].clip.name.StartsWith("BGM"))
                {
                    _BgmChannel = refreshTarget[i];
                }
                else if (refreshTarget[i].clip.name.StartsWith("voice"))
                {
                    _VoiceChannelList.Add(refreshTarget[i]);
                }
                else
                {
                    _SeChannelList.Add(refreshTarget[i]);
                }
            }
            else if (refreshTarget[i] != _BgmChannel)
            {
                // This also removes idle pool sources that have never played, so the pools restart
                // with only sources that hold a clip.
                Destroy(refreshTarget[i]);
            }
        }

    }

    /// <summary>
    /// Effects listed here are routed by PlaySeInternal to a source of their own.
    /// </summary>
    public void SetPrivateChannel()
    {
        needChannel.Add(SeType.Jingle_QuestResult);
        needChannel.Add(SeType.ProductionCommon_PopUpStringHeavy);
        needChannel.Add(SeType.ProductionCommon_OpenDoor);
    }

    /// <summary>
    /// Removes duplicate effect sources and all voice sources whose clip name starts with "voice",
    /// even if they are playing. With isPowerOverwhelming set, it also destroys every idle effect
    /// and voice source, then rebuilds the lists one second later.
    /// </summary>
    public void ClearUseless( bool isPowerOverwhelming = false)
    {
        if (_SeChannelList.Count > 0)
        {
            for (int i = 0; i < _SeChannelList.Count; i++)
            {
                string partOfName = string.Empty;
                if (_SeChannelList[i].clip != null)
                {
                    partOfName = _SeChannelList[i].clip.name;
                }

                // Only later sources with a clip of the same name count as duplicates, so sources
                // without a clip are never matched here.
                for (int j = i + 1; j < _SeChannelList.Count; j++)
                {
					if (_SeChannelList[j].clip != null && _SeChannelList[j].clip.name == partOfName)
					{
						Destroy(_SeChannelList[j]);
                        _SeChannelList.Remove(_SeChannelList[j]);
						// After a removal i is reset; the outer loop's increment resumes the scan
						// at index 1.
						i = 0;
						break;
					}
				}
            }
        }
        if (_VoiceChannelList.Count > 0)
        {
            for (int i = 0; i < _VoiceChannelList.Count; i++)
            {
                string partOfName = string.Empty;
                if (_VoiceChannelList[i].clip != null)
                {
                    partOfName = _VoiceChannelList[i].clip.name;
                }

                if (partOfName.StartsWith("voice"))
                {
                    Destroy(_VoiceChannelList[i]);
                    _VoiceChannelList.Remove(_VoiceChannelList[i]);
                    // Set to -1 so that, after the increment, the scan starts again at index 0 of
                    // the shortened list.
                    i = -1;
                }
            }
        }
        if (isPowerOverwhelming)
        {
            for (int i = 0; i < _SeChannelList.Count; i++)
            {
                if (!_SeChannelList[i].isPlaying)
                {
                    Destroy(_SeChannelList[i]);
                    _SeChannelList.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < _VoiceChannelList.Count; i++)
            {
                if (!_VoiceChannelList[i].isPlaying)
                {
                    Destroy(_VoiceChannelList[i]);
                    _VoiceChannelList.RemoveAt(i);
                    i--;
                }
            }
        }

        // Rebuilds the channels from the components that remain once the destroyed ones are gone.
        Invoke("RefreshAudioSourceList", 1f);
    }
}
