using System.Collections.Generic;
using System.IO;

using Microsoft.Data.Sqlite;

namespace DB
{
    /// <summary>
    /// One open SQLite file. Query gives every row as a column-name to value dictionary
    /// (INTEGER as long, REAL as double, TEXT as string, NULL as null).
    /// </summary>
    public class SQLite
    {
        private SqliteConnection _connection;
        private readonly Dictionary<string, List<Dictionary<string, object>>> _cache = new Dictionary<string, List<Dictionary<string, object>>>();

        public SQLite(string path)
        {
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly, Pooling = false }.ToString());
            _connection.Open();
        }

        public bool IsOpen
        {
            get { return _connection != null && _connection.State == System.Data.ConnectionState.Open; }
        }

        /// <summary>
        /// With isCache the result of the same sql is kept and given again.
        /// </summary>
        public List<Dictionary<string, object>> Query(string sql, bool isCache)
        {
            List<Dictionary<string, object>> ret;
            if (isCache && _cache.TryGetValue(sql, out ret))
            {
                return ret;
            }
            ret = new List<Dictionary<string, object>>();
            using (SqliteCommand command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Dictionary<string, object> row = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        }
                        ret.Add(row);
                    }
                }
            }
            if (isCache)
            {
                _cache[sql] = ret;
            }
            return ret;
        }

        public void Close()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }
    }

    /// <summary>
    /// Keeps one open SQLite per file path.
    /// </summary>
    public static class SQLiteMgr
    {
        private static readonly Dictionary<string, SQLite> _instances = new Dictionary<string, SQLite>();

        /// <summary>
        /// The open instance for path, opened on first use; null when the file is not there. The
        /// master is shipped as a plain SQLite file, so the key is not used.
        /// </summary>
        public static SQLite GetInstance(string path, string key)
        {
            SQLite ret;
            if (_instances.TryGetValue(path, out ret) && ret.IsOpen)
            {
                return ret;
            }
            if (!File.Exists(path))
            {
                return null;
            }
            ret = new SQLite(path);
            _instances[path] = ret;
            return ret;
        }

        public static void CloseALL()
        {
            foreach (SQLite lite in _instances.Values)
            {
                lite.Close();
            }
            _instances.Clear();
        }
    }
}
