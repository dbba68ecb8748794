using System;
using System.Collections.Generic;
using System.Linq;

namespace Def
{
    //--------------------------------------------------
    /// <summary>
    /// Define.
    /// </summary>
    public static class Define
    {
        /// <summary>
        /// The error server matc hing1.
        /// </summary>
        public const string EEROR_SERVER_MATCHING1 = "1001";

        /// <summary>
        /// The error server matc hing2.
        /// </summary>
        public const string EEROR_SERVER_MATCHING2 = "1002";

        /// <summary>
        /// The error server gv gresult.
        /// </summary>
        public const string EEROR_SERVER_GVGRESULT = "2001";

        /// <summary>
        /// The error server union lobby.
        /// </summary>
        public const string EEROR_SERVER_UNIONLOBBY = "3001";

        /// <summary>
        /// The error server union result.
        /// </summary>
        public const string EEROR_SERVER_UNIONRESULT = "3002";


        //ポップアップ内の隙間のマジックナンバー
        /// <summary>
        /// The popup distance.
        /// </summary>
        public const int POPUP_DISTANCE = 10;

        /// <summary>
        /// The base discount lategea r_ factory.
        /// </summary>
        public const int BASE_DISCOUNT_LATE_GEAR_FACTORY = 10000;

        /// <summary>
        /// The store ur l_ forma t_ android.
        /// </summary>
        public const string STORE_URL_FORMAT_ANDROID = "https://play.google.com/store/apps/details?id={0}";

        /// <summary>
        /// The A pp I d_ an droid.
        /// </summary>
        public const string APP_ID_ANDROID = "YOUR_ANDROID_APP_ID";

        //スクリーンのデザイン幅,高さ
        /// <summary>
        /// The scree n_ desig n_ width.
        /// </summary>
        public const float SCREEN_DESIGN_WIDTH = 540f;

        /// <summary>
        /// The scree n_ desig n_ height.
        /// </summary>
        public const float SCREEN_DESIGN_HEIGHT = 960f;

        //キャラの最大編成数
        /// <summary>
        /// The ma x_ char a.
        /// </summary>
        public const int MAX_CHARA = 5;
        //装備の最大編成数
        /// <summary>
        /// The ma x_ parts.
        /// </summary>
        public const int MAX_PARTS = 7;

        //パーツ経験値ボーナス
        /// <summary>
        /// The ex p_ parts.
        /// </summary>
        public const int EXP_PARTS = 1000;

        //初期のGEAR ID
        /// <summary>
        /// The initia l_ gea r_ I.
        /// </summary>
        public const int INITIAL_GEAR_ID = 104;

        //クリアしていない時の常時開放エリア
        /// <summary>
        /// The ma x_ ope n_ area.
        /// </summary>
        public const int MAX_OPEN_AREA = 30;

        //回復webに送るアイテムID
        /// <summary>
        /// The recover y_ e n_ item id.
        /// </summary>
        public const int RECOVERY_EN_ITEM_ID = 80102009;

        /// <summary>
        /// The recover y_ tim e_ item id.
        /// </summary>
        public const int RECOVERY_TIME_ITEM_ID = 80102010;

        //TPのアイテムID
        /// <summary>
        /// The I d_ ite m_ t p_ all.
        /// </summary>
        public const int ID_ITEM_TP_ALL = 80100006;

        /// <summary>
        /// The I d_ ite m_ t p_ normal fight.
        /// </summary>
        public const int ID_ITEM_TP_NORMAL_FIGHT = 80100007;

        /// <summary>
        /// The I d_ ite m_ t p_ unio n_ fight.
        /// </summary>
        public const int ID_ITEM_TP_UNION_FIGHT = 80100008;

        //バザー最大価格
        /// <summary>
        /// The m a x_ bazaa r_ price.
        /// </summary>
        public const int MAX_BAZAAR_PRICE = 999999;

        /// <summary>
        /// The I d_ gach a_ free.
        /// </summary>
        public const int ID_GACHA_FREE = 100;

        /// <summary>
        /// The I d_ gach a_ tutorial.
        /// </summary>
        public const int ID_GACHA_TUTORIAL = 1;

        /// <summary>
        /// The I d_ ques t_ demo.
        /// </summary>
        public const int ID_QUEST_DEMO = 99999;

        /// <summary>
        /// The GOL d_ name.
        /// </summary>
        public const string GOLD_NAME = "ゴールド";

        /// <summary>
        /// The STON e_ name.
        /// </summary>
        public const string STONE_NAME = "神光石";

        /// <summary>
        /// The EVALUATIO n_ name.
        /// </summary>
        public const string EVALUATION_NAME = "SPEC";

        /// <summary>
        /// The HIG h_ qualit y_ name.
        /// </summary>
        public const string HIGH_QUALITY_NAME = "HQ";

        /// <summary>
        /// The GUIL d_ rol e_ nam e_ master.
        /// </summary>
        public const string GUILD_ROLE_NAME_MASTER = "連合長";

        /// <summary>
        /// The GUIL d_ rol e_ nam e_ submaster.
        /// </summary>
        public const string GUILD_ROLE_NAME_SUBMASTER = "副長";

        /// <summary>
        /// The GUIL d_ rol e_ nam e_ officer.
        /// </summary>
        public const string GUILD_ROLE_NAME_OFFICER = "参謀";

        /// <summary>
        /// The GUIL d_ rol e_ nam e_ member.
        /// </summary>
        public const string GUILD_ROLE_NAME_MEMBER = "メンバー";

        /// <summary>
        /// The CB t_ MSG.
        /// </summary>
        public const string CBT_MSG = "現在はご利用できない機能です";

        /// <summary>
        /// The COMIN g_ SOO n_ MSG.
        /// </summary>
        public const string COMING_SOON_MSG = "この機能は近日公開予定です";

        /// <summary>
        /// The SUPPORT_ MAIL.
        /// </summary>
        public const string SUPPORT_MAIL = "support@game-studio.example";

        /// <summary>
        /// The MAST e r_ d l_ timeout.
        /// </summary>
        public const int MASTER_DL_TIMEOUT = 30;

        //アドレス開示関連
        /// <summary>
        /// The HOM e_ name.
        /// </summary>
        public const string HOME_NAME = "HomeNew";

        /// <summary>
        /// The NAM e_ unio n_ figh t_ weekl y_ nam e_ weekly.
        /// </summary>
        public const string NAME_UNION_FIGHT_WEEKLY = "エリア争奪戦";

        /// <summary>
        /// The NAM e_ unio n_ figh t_ dayl y_ nam e_ dayly.
        /// </summary>
        public const string NAME_UNION_FIGHT_DAYLY = "連合戦";

        //開発用 Apiの遅延時間
        /// <summary>
        /// The AP i_ DELA y_ TIME.
        /// </summary>
        public const int API_DELAY_TIME = 0; //debugファイル群の ApiDelayと数値をあわせる


        /// <summary>
        /// The _param type to name.
        /// </summary>
        public static Dictionary<Enum.ParamType,string> _paramTypeToName = new Dictionary<Enum.ParamType, string> (){
            { Enum.ParamType.None , string.Empty},
            { Enum.ParamType.hp , "HP"},
            { Enum.ParamType.attack,"攻撃力"},
            { Enum.ParamType.defense ,"防御力"},
            { Enum.ParamType.luck ,"運"},
            { Enum.ParamType.mobility ,"機動力"},
            { Enum.ParamType.conversion ,"支援力"},
            { Enum.ParamType.coolingTime ,"クールタイム"},
            { Enum.ParamType.avoidance ,"回避率"},
            { Enum.ParamType.allstate , "全ステータス"},
        };

        #region Define用のを定義

        //クエストの表示色
        /// <summary>
        /// The COLO r_ QUES t_ DAMAGE.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_QUEST_DAMAGE = new UnityEngine.Color32(255, 143, 143, 255);
        /// <summary>
        /// The COLO r_ QUES t_ MISS.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_QUEST_MISS = new UnityEngine.Color32(255, 255, 255, 255);
        /// <summary>
        /// The COLO r_ QUES t_ HPRECOVERTY.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_QUEST_HPRECOVERTY = new UnityEngine.Color32(173, 255, 47, 255);
        /// <summary>
        /// The COLO r_ QUES t_ BUFF.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_QUEST_BUFF = new UnityEngine.Color32(255, 235, 4, 255);
        /// <summary>
        /// The COLO r_ QUES t_ DEBUFF.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_QUEST_DEBUFF = new UnityEngine.Color32(180, 0, 204, 255);

        /// <summary>
        /// The COLO r_ CLEAR.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_CLEAR = new UnityEngine.Color32(0, 0, 0, 0);

        /// <summary>
        /// The COLO r_ WHITE.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_WHITE = new UnityEngine.Color32(255, 255, 255, 255);
        /// <summary>
        /// The COLO r_ BLACK.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_BLACK = new UnityEngine.Color32(0, 0, 0, 255);
        /// <summary>
        /// The COLO r_ RED.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_RED = new UnityEngine.Color32(255, 0, 0, 255);
        /// <summary>
        /// The COLO r_ CYAN.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_CYAN = new UnityEngine.Color32(0, 255, 255, 255);
        /// <summary>
        /// The COLO r_ GREEN.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_GREEN = new UnityEngine.Color32(0, 255, 0, 255);
        /// <summary>
        /// The COLO r_ YELLOW.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_YELLOW = new UnityEngine.Color32(255, 255, 0, 255);
        /// <summary>
        /// The COLO r_ ORANGE.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_ORANGE = new UnityEngine.Color32(255, 165, 0, 255);
        /// <summary>
        /// The colo r_ lime.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_LIME = new UnityEngine.Color32(0, 255, 0, 255);

        /// <summary>
        /// The COLO r_ TOKIWA.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_TOKIWA = new UnityEngine.Color32(0, 112, 66, 255);
        /// <summary>
        /// The COLO r_ PERSIMMON.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_PERSIMMON = new UnityEngine.Color32(255, 94, 25, 255);
        /// <summary>
        /// The COLO r_ LIGH t_ GOLDENRODYELLOW.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_LIGHTGOLDENRODYELLOW = new UnityEngine.Color32(250, 250, 210, 255);
        /// <summary>
        /// The COLO r_ GRAY.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_GRAY = new UnityEngine.Color32(128, 128, 128, 255);
        /// <summary>
        /// The COLO r_ LIGH t_ BLACK.
        /// </summary>
        public static readonly UnityEngine.Color COLOR_LIGHTBLACK = new UnityEngine.Color32(0, 0, 0, 100);

        #endregion

        //--------------------------------------------------
        // 獲得情報など取得系
        //--------------------------------------------------

        /// <summary>
        /// The ACHEVEMEN t_ CONDITIO n_ TYP e_ QUEST.
        /// </summary>
        public static int[] ACHEVEMENT_CONDITION_TYPE_QUEST = new int[] { 9 }; //クエスト
        /// <summary>
        /// The ACHEVEMEN t_ CONDITIO n_ TYP e_ GACHA.
        /// </summary>
        public static int[] ACHEVEMENT_CONDITION_TYPE_GACHA = new int[] { 2 }; //大召喚
        /// <summary>
        /// The ACHEVEMEN t_ CONDITIO n_ TYP e_ BAZZER.
        /// </summary>
        public static int[] ACHEVEMENT_CONDITION_TYPE_BAZZER = new int[] { 3 }; //バザー
        /// <summary>
        /// The ACHEVEMEN t_ CONDITIO n_ TYP e_ GEA r_ FACTORY.
        /// </summary>
        public static int[] ACHEVEMENT_CONDITION_TYPE_GEAR_FACTORY = new int[] { 5 }; //装備図面
        /// <summary>
        /// The ACHEVEMEN t_ CONDITIO n_ TYP e_ GVG.
        /// </summary>
        public static int[] ACHEVEMENT_CONDITION_TYPE_GVG = new int[] { 10 }; //GVG
        /// <summary>
        /// Gets the ACHEVEMEN t_ CONDITIO n_ TYP e_ AL l.
        /// </summary>
        /// <value>The ACHEVEMEN t_ CONDITIO n_ TYP e_ AL l.</value>
        public static int[] ACHEVEMENT_CONDITION_TYPE_ALL
        {
            // Builds a new array on every read. Callers can change the result without touching the
            // group arrays, and later changes to those groups show up on the next read. Each read
            // allocates a list, so cache the result where it is read often.
            get
            {
                // Order is quest, gacha, bazaar, gear factory, GVG; with the values above the
                // result is {9, 2, 3, 5, 10}.
                var list = new System.Collections.Generic.List<int>();
                // Values are copied as they are. A code present in two groups appears twice, an
                // empty group adds nothing, and a group set to null throws NullReferenceException
                // here.
                foreach (var item in ACHEVEMENT_CONDITION_TYPE_QUEST)
                {
                    list.Add(item);
                }
                foreach (var item in ACHEVEMENT_CONDITION_TYPE_GACHA)
                {
                    list.Add(item);
                }
                foreach (var item in ACHEVEMENT_CONDITION_TYPE_BAZZER)
                {
                    list.Add(item);
                }
                foreach (var item in ACHEVEMENT_CONDITION_TYPE_GEAR_FACTORY)
                {
                    list.Add(item);
                }
                foreach (var item in ACHEVEMENT_CONDITION_TYPE_GVG)
                {
                    list.Add(item);
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// m_achievement.badge_target_type: the town facility whose badge an open achievement
        /// lights. GVG and LABO share the numbers of ACHEVEMENT_CONDITION_TYPE_GVG and
        /// ACHEVEMENT_CONDITION_TYPE_GEAR_FACTORY (the factory is the town's labo).
        /// </summary>
        public enum AchievementTargetType
        {
            BUDDY = 1,
            GEAR = 4,
            LABO = 5,
            ITEM_BUY = 6,
            GVG = 10,
        }

        //GVG


        /// <summary>
        /// The GV g_ MAXTP.
        /// </summary>
        public const int GVG_MAXTP = 100;



        //ポジションが入っていない場合の値
        /// <summary>
        /// The GV g_ POSITIO n_ BASE.
        /// </summary>
        public const int GVG_POSITION_BASE = 0;

        /// <summary>
        /// The GV g s_ POSITIO n_ FRON t_ MIN.
        /// </summary>
        public const int GVGSIM_POSITION_FRONT_MIN = 1;
        /// <summary>
        /// The GV g s_ POSITIO n_ FRON t_ MAX.
        /// </summary>
        public const int GVGSIM_POSITION_FRONT_MAX = 5;
        /// <summary>
        /// The GV g s_ POSITIO n_ BAC k_ MIN.
        /// </summary>
        public const int GVGSIM_POSITION_BACK_MIN = 6;
        /// <summary>
        /// The GV g s_ POSITIO n_ BAC k_ MAX.
        /// </summary>
        public const int GVGSIM_POSITION_BACK_MAX = 10;

        /// <summary>
        /// The GV gUnion_ POSITIO n_ FRON t_ MIN.
        /// </summary>
        public const int GVGUnion_POSITION_FRONT_MIN = 1;
        /// <summary>
        /// The GV gUnion_ POSITIO n_ FRON t_ MAX.
        /// </summary>
        public const int GVGUnion_POSITION_FRONT_MAX = 10;
        /// <summary>
        /// The GV gUnion_ POSITIO n_ BAC k_ MIN.
        /// </summary>
        public const int GVGUnion_POSITION_BACK_MIN = 11;
        /// <summary>
        /// The GV gUnion_ POSITIO n_ BAC k_ MAX.
        /// </summary>
        public const int GVGUnion_POSITION_BACK_MAX = 20;

        #region Define用のを定義

        /// <summary>
        /// The DEVIC e_ type.
        /// </summary>
        public const int DEVICE_TYPE = 2;

        /// <summary>
        /// The BUIL d_ name.
        /// </summary>
        public const string BUILD_NAME = "MASTER_";

        #endregion

    }
}
