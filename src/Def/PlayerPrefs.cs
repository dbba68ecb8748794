namespace Def
{
    /// <summary>
    /// Key names for saved preferences; each value matches its field name. Inside namespace Def
    /// this class hides UnityEngine.PlayerPrefs, so storage calls made from here need the full
    /// name. Changing a key string leaves values saved under the old key unreadable.
    /// </summary>
    public class PlayerPrefs
    {
        /// <summary>
        /// ユーザIDキー
        /// </summary>
        public const string USER_ID = "USER_ID";

        /// <summary>
        /// ギルドIDキー
        /// </summary>
        public const string GUILD_ID = "GUILD_ID";

        /// <summary>
        /// パブリックキー(ロード画面から移行した場合保持しておく)
        /// </summary>
        public const string PUBLIC_KEY = "PUBLIC_KEY";

        /// <summary>
        /// 私のユーザー情報取得API用代理ID
        /// </summary>
        public const string IMPERSONATION = "IMPERSONATION";

        // ユーザー情報取得APIに渡す対象IDのデフォルト値.
        public const int IMPERSONATION_NM = 99;

        /// <summary>
        /// 暗号化済みパスワード
        /// </summary>
        public const string ENCRYPT_PASSWORD = "ENCRYPT_PASSWORD";

        /// <summary>
        /// デバイス情報
        /// </summary>
        public const string DEVICE_UNIQUE = "DEVICE_UNIQUE";
        /// <summary>
        /// The SELECTE d_ area id.
        /// </summary>
        public const string SELECTED_AREA_ID = "SELECTED_AREA_ID";
        /// <summary>
        /// The SQLIT e_ loca l_ version.
        /// </summary>
        public const string SQLITE_LOCAL_VERSION = "SQLITE_LOCAL_VERSION";
        /// <summary>
        /// The SQLIT e_ loca l_ name.
        /// </summary>
        public const string SQLITE_LOCAL_NAME = "SQLITE_LOCAL_NAME";
        /// <summary>
        /// The SQLIT e_ remot e_ version.
        /// </summary>
        public const string SQLITE_REMOTE_VERSION = "SQLITE_REMOTE_VERSION";

        /// <summary>
        /// The SQLIT e_ remot e_ name.
        /// </summary>
        public const string SQLITE_REMOTE_NAME = "SQLITE_REMOTE_NAME";

        /// <summary>
        /// The LOGI n_ BONU s_ DATE.
        /// </summary>
        public const string LOGIN_BONUS_DATE = "LOGIN_BONUS_DATE";

        /// <summary>
        /// The DEBU g_ HOST.
        /// </summary>
        public const string DEBUG_HOST = "DEBUG_HOST";
    }

}
