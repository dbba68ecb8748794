/*
 * Gives single shared access to a SQLite master database and keeps the local and remote master
 * file names and versions in PlayerPrefs. Query opens the database on its first call through
 * OpenSqliteMaster. OpenSqliteMaster builds GameSqlitePath from the local name and version and
 * asks SQLiteMgr for the connection, which later queries reuse. The version and name properties
 * cache their PlayerPrefs values in static fields, and each setter writes the value through and
 * saves at once. The file path properties join the name and version under persistentDataPath/tmp/.
 */
using System.Collections.Generic;

using UnityEngine ;


namespace DB.Master
{
    public class GameMaster
    {
        /// <summary>
        /// Created on the first read of Instance and not reassigned anywhere else in this class.
        /// </summary>
        private static GameMaster _Instance;

        /// <summary>
        /// Connection from SQLiteMgr, which stays null until OpenSqliteMaster runs; IsOpen and
        /// Query both check for that.
        /// </summary>
        private SQLite masterLite;

        /// <summary>
        /// Static caches for the PlayerPrefs values. A version of 0 or a null or empty name counts
        /// as not loaded, so the getter reads PlayerPrefs again.
        /// </summary>
        public static int _SqliteLocalVersion;
        public static string _SqliteLocalName;

        public static int _SqliteRemoteVersion;
        public static string _SqliteRemoteName;

        /// <summary>
        /// Once this is set, OpenSqliteMaster keeps using it even if the local name or version
        /// changes later; it has to be reassigned or cleared to switch to another file.
        /// </summary>
        public static string GameSqlitePath = string.Empty;

        public static GameMaster Instance
        {
            get
            {
                if (_Instance != null)
                {
                    return _Instance;
                }
                _Instance = new GameMaster();
                return _Instance;
            }
        }

        public bool IsOpen
        {
            get
            {
                if (masterLite == null)
                {
                    return false;
                }
                return masterLite.IsOpen;
            }
        }

        /// <summary>
        /// Opens the database on first use. Returns null when no connection could be obtained,
        /// otherwise whatever SQLite.Query returns for sql; isCache is passed through unchanged.
        /// </summary>
        public List<Dictionary<string, object>> Query(string sql, bool isCache = false)
        {
            if (masterLite == null)
            {
                OpenSqliteMaster();
            }

            if (masterLite != null)
            {
                return masterLite.Query(sql, isCache);
            }

            return null;
        }

        /// <summary>
        /// SqliteFile open
        /// </summary>
        /// <returns></returns>
        public SQLite OpenSqliteMaster()
        {
            // Only resolved while empty, so the local name and version are read the first time the
            // database is opened.
            if (string.IsNullOrEmpty(GameSqlitePath))
                GameSqlitePath = SqliteLocalFilePath;
            // Each call fetches the connection for the current path again and replaces masterLite
            // with it.
            masterLite = SQLiteMgr.GetInstance(GameSqlitePath, "hoge");

            return masterLite;
        }

        /// <summary>
        /// Joins the CREATE statements of all tables stored in sqlite_master, each followed by a
        /// newline, so two tables give two lines. A null result from Query makes the foreach throw.
        /// </summary>
        public string CreateTableData()
        {
            string text = string.Empty;
            List<Dictionary<string, object>> list = Query("select distinct sql from sqlite_master where sql is not null AND type = 'table'", false);
            SQLite sqLite = Instance.OpenSqliteMaster();
            foreach (Dictionary<string, object> current in list)
            {
                text = text + (string)current["sql"] + "\n";
            }
            return text;
        }

        /// <summary>
        /// ローカルSqlited内容
        /// </summary>
        public static int SqliteLocalVersion
        {
            get
            {
                // A stored version of 0 looks the same as a missing one, because
                // PlayerPrefs.GetInt returns 0 for a missing key, so in that case PlayerPrefs is
                // read on every get.
                if (_SqliteLocalVersion != 0)
                {
                    return _SqliteLocalVersion;
                }
                _SqliteLocalVersion = PlayerPrefs.GetInt("SQLITE_LOCAL_VERSION");
                return _SqliteLocalVersion;
            }
            set
            {
                // Saved at once so the value survives a restart of the app.
                PlayerPrefs.SetInt("SQLITE_LOCAL_VERSION", value);
                _SqliteLocalVersion = value;
                PlayerPrefs.Save();
            }
        }

        public static string SqliteLocalName
        {
            get
            {
                // A name that is empty in PlayerPrefs is fetched again on every get, in the same
                // way as a zero version.
                if (!string.IsNullOrEmpty(_SqliteLocalName))
                {
                    return _SqliteLocalName;
                }
                _SqliteLocalName = PlayerPrefs.GetString("SQLITE_LOCAL_NAME");
                return _SqliteLocalName;
            }
            set
            {
                PlayerPrefs.SetString("SQLITE_LOCAL_NAME", value);
                _SqliteLocalName = value;
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// ローカルSqliteフォアルパス
        /// </summary>
        public static string SqliteLocalFilePath
        {
            get
            {
                // For name abc and version 3 this gives persistentDataPath + "/tmp/MASTER_abc3";
                // the name and version are joined with no separator between them.
                return SqliteDirPath + "MASTER_" + SqliteLocalName + SqliteLocalVersion;
            }
        }

        //サーバーSqliteバージョン、ファイル名
        public static int SqliteRemoteVersion
        {
            get
            {
                if (_SqliteRemoteVersion != 0)
                {
                    return _SqliteRemoteVersion;
                }
                _SqliteRemoteVersion = PlayerPrefs.GetInt("SQLITE_REMOTE_VERSION");
                return _SqliteRemoteVersion;
            }
            set
            {
                PlayerPrefs.SetInt("SQLITE_REMOTE_VERSION", value);
                _SqliteRemoteVersion = value;
                PlayerPrefs.Save();
            }
        }

        public static string SqliteRemoteName
        {
            get
            {
                if (!string.IsNullOrEmpty(_SqliteRemoteName))
                {
                    return _SqliteRemoteName;
                }
                _SqliteRemoteName = PlayerPrefs.GetString("SQLITE_REMOTE_NAME");
                return _SqliteRemoteName;
            }
            set
            {
                PlayerPrefs.SetString("SQLITE_REMOTE_NAME", value);
                _SqliteRemoteName = value;
                PlayerPrefs.Save();
            }
        }

        //サーバーSqliteフォアルパス
        public static string SqliteRemoteFilePath
        {
            get
            {
                // Uses the same layout as the local path, so a remote name and version equal to
                // the local ones point to the same file.
                return SqliteDirPath + "MASTER_" + SqliteRemoteName + SqliteRemoteVersion;
            }
        }

        public static string SqliteDirPath
        {
            get
            {
                // The trailing slash lets both file path properties append the file name directly.
                return Application.persistentDataPath + "/tmp/";
            }
        }

    }
}
