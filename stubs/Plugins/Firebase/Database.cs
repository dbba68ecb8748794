// Stand-in for Firebase Realtime Database (Firebase.Database, Firebase Unity SDK), written from the game's callers.
// One in-memory JSON tree per database URL, shared by everything in the process. Writes apply at once
// (the returned tasks are complete); listeners are told on the frame loop (a hook in UnityEngine.Host.FrameHooks):
// ValueChanged fires once with the current value after it is added, then whenever that value changes.
// Host.OnReset drops every database and listener.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static readonly Dictionary<string, FirebaseDatabase> instances = new Dictionary<string, FirebaseDatabase>();
        static readonly Action hook = DeliverAll;
        static bool resetHooked;
        static long lastPushTicks;

        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal JsonObject root = new JsonObject();
        internal int version;
        readonly List<Listener> listeners = new List<Listener>();

        internal sealed class Listener
        {
            public Query Query;
            public EventHandler<ValueChangedEventArgs> Handler;
            public int SeenVersion = -1;
            public string LastJson;
        }

        public static FirebaseDatabase GetInstance(string url)
        {
            if (!Host.FrameHooks.Contains(hook))
            {
                Host.FrameHooks.Add(hook);
            }
            if (!resetHooked)
            {
                resetHooked = true;
                Host.OnReset += () => instances.Clear();
            }
            string key = url.TrimEnd('/');
            FirebaseDatabase db;
            if (!instances.TryGetValue(key, out db))
            {
                db = new FirebaseDatabase();
                instances[key] = db;
            }
            return db;
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(this, new string[0]); }
        }

        internal static string[] Split(string path)
        {
            return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // A push id: 20 characters that sort in the order they were made.
        internal static string NewPushKey()
        {
            // Firebase push ids hold the millisecond time in a 64-character alphabet followed by
            // random characters. Here the time is DateTime ticks (100-nanosecond units) in hex,
            // forced to rise within the process, and the tail is fixed.
            lastPushTicks = Math.Max(DateTime.UtcNow.Ticks, lastPushTicks + 1);
            return "-" + lastPushTicks.ToString("x16") + "000";
        }

        internal JsonNode Get(string[] path)
        {
            JsonNode node = root;
            foreach (string part in path)
            {
                JsonObject obj = node as JsonObject;
                if (obj == null || !obj.TryGetPropertyValue(part, out node) || node == null)
                {
                    return null;
                }
            }
            return node;
        }

        // Sets the value at path; null removes it, and objects left empty are removed as the database does.
        internal void Set(string[] path, JsonNode value)
        {
            version++;
            if (path.Length == 0)
            {
                // Setting the root to a value that is not an object leaves an empty tree in this
                // stub, whereas Firebase stores that plain value at the root.
                root = value as JsonObject ?? new JsonObject();
                return;
            }
            JsonObject obj = root;
            for (int i = 0; i < path.Length - 1; i++)
            {
                JsonNode next;
                if (!obj.TryGetPropertyValue(path[i], out next) || !(next is JsonObject))
                {
                    if (value == null)
                    {
                        return;
                    }
                    next = new JsonObject();
                    obj[path[i]] = next;
                }
                obj = (JsonObject)next;
            }
            if (value == null)
            {
                obj.Remove(path[path.Length - 1]);
            }
            else
            {
                obj[path[path.Length - 1]] = value;
            }
            Prune(root);
        }

        static void Prune(JsonObject obj)
        {
            foreach (var pair in obj.ToList())
            {
                JsonObject child = pair.Value as JsonObject;
                if (child != null)
                {
                    Prune(child);
                }
                if (pair.Value == null || (child != null && child.Count == 0))
                {
                    obj.Remove(pair.Key);
                }
            }
        }

        internal void AddListener(Query aQuery, EventHandler<ValueChangedEventArgs> aHandler)
        {
            listeners.Add(new Listener { Query = aQuery, Handler = aHandler });
        }

        internal void RemoveListener(Query aQuery, EventHandler<ValueChangedEventArgs> aHandler)
        {
            listeners.RemoveAll(a => a.Handler == aHandler && a.Query.SameAs(aQuery));
        }

        static void DeliverAll()
        {
            foreach (FirebaseDatabase db in instances.Values.ToArray())
            {
                db.Deliver();
            }
        }

        void Deliver()
        {
            foreach (Listener listener in listeners.ToArray())
            {
                if (!listeners.Contains(listener) || listener.SeenVersion == version)
                {
                    continue;
                }
                listener.SeenVersion = version;
                DataSnapshot snapshot = listener.Query.Snapshot();
                string json = snapshot.GetRawJsonValue() ?? "null";
                if (json == listener.LastJson)
                {
                    continue;
                }
                listener.LastJson = json;
                try
                {
                    listener.Handler(listener.Query, new ValueChangedEventArgs(snapshot));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>
    /// A location, optionally ordered by a child's value and limited to the last entries.
    /// </summary>
    public class Query
    {
        internal readonly FirebaseDatabase db;
        internal readonly string[] path;
        internal string orderByChild;
        internal int limitToLast;

        internal Query(FirebaseDatabase aDb, string[] aPath)
        {
            db = aDb;
            path = aPath;
        }

        public Query OrderByChild(string aPath)
        {
            return new Query(db, path) { orderByChild = aPath, limitToLast = limitToLast };
        }

        public Query LimitToLast(int aLimit)
        {
            return new Query(db, path) { orderByChild = orderByChild, limitToLast = aLimit };
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { db.AddListener(this, value); }
            remove { db.RemoveListener(this, value); }
        }

        internal bool SameAs(Query aOther)
        {
            return aOther.db == db && aOther.path.SequenceEqual(path) && aOther.orderByChild == orderByChild && aOther.limitToLast == limitToLast;
        }

        // The value here as a snapshot whose children are in the query's order and within its limit.
        internal DataSnapshot Snapshot()
        {
            JsonNode node = db.Get(path);
            JsonObject obj = node as JsonObject;
            if (obj == null)
            {
                return new DataSnapshot(node == null ? null : node.DeepClone(), null);
            }
            var children = obj.Select(a => new KeyValuePair<string, JsonNode>(a.Key, a.Value)).ToList();
            children.Sort((a, b) => CompareKeys(a.Key, b.Key));
            if (orderByChild != null)
            {
                string[] sub = FirebaseDatabase.Split(orderByChild);
                children = children.OrderBy(a => ChildValue(a.Value, sub), Comparer<JsonNode>.Create(CompareValues)).ToList();
            }
            if (limitToLast > 0 && children.Count > limitToLast)
            {
                children = children.GetRange(children.Count - limitToLast, limitToLast);
            }
            var ordered = children.Select(a => new DataSnapshot(a.Value.DeepClone(), null)).ToList();
            var copy = new JsonObject();
            foreach (var pair in children)
            {
                copy[pair.Key] = pair.Value.DeepClone();
            }
            return new DataSnapshot(copy, ordered);
        }

        static JsonNode ChildValue(JsonNode aNode, string[] aPath)
        {
            foreach (string part in aPath)
            {
                JsonObject obj = aNode as JsonObject;
                if (obj == null || !obj.TryGetPropertyValue(part, out aNode))
                {
                    return null;
                }
            }
            return aNode;
        }

        // Keys that are 32-bit integers come first in numeric order, then the others as strings.
        internal static int CompareKeys(string a, string b)
        {
            int x, y;
            bool xi = int.TryParse(a, out x), yi = int.TryParse(b, out y);
            if (xi && yi) return x.CompareTo(y);
            if (xi != yi) return xi ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        // null, false, true, numbers, strings, then objects (stable sort keeps key order among equals).
        static int CompareValues(JsonNode a, JsonNode b)
        {
            int ra = Rank(a), rb = Rank(b);
            if (ra != rb) return ra.CompareTo(rb);
            if (ra == 3) return a.GetValue<double>().CompareTo(b.GetValue<double>());
            if (ra == 4) return string.CompareOrdinal(a.GetValue<string>(), b.GetValue<string>());
            return 0;
        }

        static int Rank(JsonNode a)
        {
            if (a == null) return 0;
            if (a is JsonObject || a is JsonArray) return 5;
            JsonValueKind kind = a.GetValueKind();
            if (kind == JsonValueKind.False) return 1;
            if (kind == JsonValueKind.True) return 2;
            if (kind == JsonValueKind.Number) return 3;
            return 4;
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase aDb, string[] aPath) : base(aDb, aPath)
        {
        }

        public DatabaseReference Child(string aPath)
        {
            return new DatabaseReference(db, path.Concat(FirebaseDatabase.Split(aPath)).ToArray());
        }

        /// <summary>
        /// A new child location under a unique, time-ordered key (nothing is written yet).
        /// </summary>
        public DatabaseReference Push()
        {
            return Child(FirebaseDatabase.NewPushKey());
        }

        public Task SetRawJsonValueAsync(string aJson)
        {
            db.Set(path, string.IsNullOrEmpty(aJson) ? null : JsonNode.Parse(aJson));
            // The returned task is already complete here; the SDK's task completes only once the
            // server has accepted the write.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Strings, bools, numbers, and dictionaries/lists of them; null removes the value.
        /// </summary>
        public Task SetValueAsync(object aValue)
        {
            // A list serializes to a JSON array and stays one here, so Get and Child paths cannot
            // reach inside it and its snapshot has no Children. Firebase stores lists as objects
            // keyed by index.
            db.Set(path, aValue == null ? null : JsonSerializer.SerializeToNode(aValue, FirebaseDatabase.JsonOptions));
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        readonly JsonNode node;
        readonly List<DataSnapshot> children;

        internal DataSnapshot(JsonNode aNode, List<DataSnapshot> aChildren)
        {
            node = aNode;
            children = aChildren;
        }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (children != null)
                {
                    return children;
                }
                JsonObject obj = node as JsonObject;
                if (obj == null)
                {
                    return new DataSnapshot[0];
                }
                return obj.OrderBy(a => a.Key, Comparer<string>.Create(Query.CompareKeys))
                    .Select(a => new DataSnapshot(a.Value, null)).ToList();
            }
        }

        public string GetRawJsonValue()
        {
            return node == null ? null : node.ToJsonString(FirebaseDatabase.JsonOptions);
        }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot aSnapshot)
        {
            Snapshot = aSnapshot;
        }

        public DataSnapshot Snapshot { get; private set; }
    }
}
