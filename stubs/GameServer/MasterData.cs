// Stand-in for the game's server: the master SQLite file, built from master.sql, served to the
// client and read by the server's own rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.Sqlite;

namespace GameServerStandIn
{
    public class MasterData
    {
        /// <summary>
        /// Name and version the login answer gives; the version comes from master.sql's content,
        /// so the same data keeps the same file name on the client.
        /// </summary>
        public const string Name = "master";
        public readonly int Version;
        public readonly string FilePath;
        readonly string _connection;

        public MasterData(string sqlPath, string folder)
        {
            string sql = File.ReadAllText(sqlPath);
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(sql));
            Version = (BitConverter.ToInt32(hash, 0) & 0x7fffffff) % 1000000000 + 1;
            Directory.CreateDirectory(folder);
            FilePath = Path.Combine(folder, Name + Version + ".sqlite");
            _connection = new SqliteConnectionStringBuilder { DataSource = FilePath, Pooling = false }.ToString();
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            using (var con = new SqliteConnection(_connection))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public byte[] Bytes { get { return File.ReadAllBytes(FilePath); } }

        public List<Dictionary<string, object>> Rows(string sql, params (string, object)[] args)
        {
            var ret = new List<Dictionary<string, object>>();
            using (var con = new SqliteConnection(_connection))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    foreach (var a in args)
                    {
                        cmd.Parameters.AddWithValue(a.Item1, a.Item2);
                    }
                    using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            var row = new Dictionary<string, object>();
                            for (int i = 0; i < r.FieldCount; i++)
                            {
                                row[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                            }
                            ret.Add(row);
                        }
                    }
                }
            }
            return ret;
        }

        public Dictionary<string, object> Row(string sql, params (string, object)[] args)
        {
            var rows = Rows(sql, args);
            return rows.Count > 0 ? rows[0] : null;
        }

        public static int Int(Dictionary<string, object> row, string key)
        {
            return row == null || row[key] == null ? 0 : Convert.ToInt32(row[key]);
        }
    }
}
