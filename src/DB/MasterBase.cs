using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

using DB.Master;

/// <summary>
/// Base of every m_xxx master row. Table T is read from the master SQLite (GameMaster.Query)
/// into one cached list in table order; rows keep indexes into that list (_ListIndex).
/// Public fields are filled by column name.
/// </summary>
public class MasterBase<T> where T : MasterBase<T>, new()
{
    private static List<T> _all;
    private static Dictionary<int, T> _byId;
    private static T _instance;

    /// <summary>
    /// This row's position in GetAll().
    /// </summary>
    public int _ListIndex;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The cached list of all rows; is_unique gives a copy of it instead.
    /// </summary>
    public static List<T> GetAll(bool is_unique = false)
    {
        if (_all == null)
        {
            _all = Load();
            _byId = null;
            if (!MasterDataBase.IsLoadingAll)
            {
                _all.ForEach(a => a.PreBuild());
            }
        }
        return is_unique ? new List<T>(_all) : _all;
    }

    /// <summary>
    /// The first matching row, or null with a warning.
    /// </summary>
    public static T Find(Predicate<T> match)
    {
        T ret = GetAll().Find(match);
        if (ret == null)
        {
            Debug.LogWarning(typeof(T).Name + ": no row matches");
        }
        return ret;
    }

    /// <summary>
    /// The first matching row, or null.
    /// </summary>
    public static T FindIgnoreNull(Predicate<T> match)
    {
        return GetAll().Find(match);
    }

    /// <summary>
    /// The row with this id, or an empty row (id 0) when none matches.
    /// </summary>
    public T ById(int id, bool isLog = true)
    {
        if (_byId == null)
        {
            _byId = new Dictionary<int, T>();
            FieldInfo idField = typeof(T).GetField("id");
            foreach (T row in GetAll())
            {
                int key = Convert.ToInt32(idField.GetValue(row));
                if (!_byId.ContainsKey(key))
                {
                    _byId[key] = row;
                }
            }
        }
        T ret;
        if (_byId.TryGetValue(id, out ret))
        {
            return ret;
        }
        if (isLog)
        {
            Debug.LogWarning(typeof(T).Name + ": no row with id " + id);
        }
        return new T();
    }

    /// <summary>
    /// Called on every row once the tables are loaded, to cache lookups into other tables.
    /// </summary>
    public virtual void PreBuild()
    {
    }

    internal static void Clear()
    {
        _all = null;
        _byId = null;
    }

    private static List<T> Load()
    {
        List<T> ret = new List<T>();
        List<Dictionary<string, object>> rows = GameMaster.Instance.Query("select * from " + typeof(T).Name + " order by rowid", false);
        if (rows == null)
        {
            Debug.LogError(typeof(T).Name + ": the master is not open");
            return ret;
        }
        for (int i = 0; i < rows.Count; i++)
        {
            T row = new T();
            foreach (KeyValuePair<string, object> col in rows[i])
            {
                FieldInfo field = typeof(T).GetField(col.Key, BindingFlags.Public | BindingFlags.Instance);
                if (field != null && col.Value != null)
                {
                    Type type = field.FieldType.IsEnum ? Enum.GetUnderlyingType(field.FieldType) : field.FieldType;
                    object value = type == typeof(bool) ? Convert.ToInt64(col.Value) != 0 : Convert.ChangeType(col.Value, type);
                    field.SetValue(row, field.FieldType.IsEnum ? Enum.ToObject(field.FieldType, value) : value);
                }
            }
            row._ListIndex = i;
            ret.Add(row);
        }
        return ret;
    }
}

namespace DB.Master
{
    /// <summary>
    /// Loads or drops every master table at once.
    /// </summary>
    public static class MasterDataBase
    {
        public static bool IsLoadingAll { get; private set; }

        private static IEnumerable<Type> Tables
        {
            get
            {
                return typeof(MasterDataBase).Assembly.GetTypes().Where(t => t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(MasterBase<>));
            }
        }

        /// <summary>
        /// Reads every table, then calls PreBuild on every row.
        /// </summary>
        public static void LoadAll()
        {
            Clear();
            List<System.Collections.IList> lists = new List<System.Collections.IList>();
            IsLoadingAll = true;
            try
            {
                foreach (Type t in Tables)
                {
                    lists.Add((System.Collections.IList)t.BaseType.GetMethod("GetAll").Invoke(null, new object[] { false }));
                }
            }
            finally
            {
                IsLoadingAll = false;
            }
            foreach (System.Collections.IList list in lists)
            {
                foreach (object row in list)
                {
                    row.GetType().GetMethod("PreBuild").Invoke(row, null);
                }
            }
        }

        /// <summary>
        /// Drops the cached rows, e.g. after a new master is downloaded.
        /// </summary>
        public static void Clear()
        {
            foreach (Type t in Tables)
            {
                t.BaseType.GetMethod("Clear", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
        }
    }
}
