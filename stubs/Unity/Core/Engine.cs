// Stand-in for the Unity engine's player loop and object registry (Unity engine), written from the callers of
// Object/GameObject/MonoBehaviour: lifecycle messages, coroutines, Invoke, Destroy, Instantiate, placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Everything runs on the calling thread, one frame per Step: Time advances, finished web
    /// requests and BeginFrame work are applied, then come Start for behaviours not yet started,
    /// FixedUpdate exactly once, Update, ready coroutines, due Invoke calls, Host.FrameHooks,
    /// LateUpdate, end-of-frame coroutines and due destroys. Unity instead runs FixedUpdate zero or
    /// more times per frame on a fixed timestep.
    /// </summary>
    internal static class Engine
    {
        internal const int PlaceholderDepth = 4;
        const double Eps = 1E-06;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();

        // Work a stand-in wants done at the start of each frame (async asset loads).
        internal static readonly List<Action> BeginFrame = new List<Action>();

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public bool cancelled;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------- messages ----------------

        sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
            public MethodInfo OnApplicationFocus, OnApplicationPause, OnApplicationQuit;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

        static Messages MessagesOf(Type t)
        {
            lock (messageCache)
            {
                if (messageCache.TryGetValue(t, out Messages m)) return m;
                m = new Messages
                {
                    Awake = FindMethod(t, "Awake", 0),
                    OnEnable = FindMethod(t, "OnEnable", 0),
                    Start = FindMethod(t, "Start", 0),
                    Update = FindMethod(t, "Update", 0),
                    LateUpdate = FindMethod(t, "LateUpdate", 0),
                    FixedUpdate = FindMethod(t, "FixedUpdate", 0),
                    OnDisable = FindMethod(t, "OnDisable", 0),
                    OnDestroy = FindMethod(t, "OnDestroy", 0),
                    OnApplicationFocus = FindMethod(t, "OnApplicationFocus", 1),
                    OnApplicationPause = FindMethod(t, "OnApplicationPause", 1),
                    OnApplicationQuit = FindMethod(t, "OnApplicationQuit", 0),
                };
                messageCache[t] = m;
                return m;
            }
        }

        // The most derived instance method of that name and parameter count, private ones in base classes included.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.ContainsGenericParameters) return mi;
            }
            return null;
        }

        static object Call(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void CallByName(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0) ?? FindMethod(b.GetType(), name, 1);
            if (m == null)
            {
                Debug.LogError("Trying to call method " + b.GetType().Name + "." + name + " but it does not exist.");
                return;
            }
            Call(b, m, m.GetParameters().Length == 1 ? new object[] { null } : new object[0]);
        }

        // ---------------- registry ----------------

        internal static void AttachTransform(GameObject go, Transform t)
        {
            t.m_GameObject = go;
            go.m_Components.Insert(0, t);
        }

        internal static void Register(GameObject go, bool asset, Scene scene)
        {
            go.m_IsAsset = asset;
            if (!asset)
            {
                go.m_Scene = scene;
                roots.Add(go);
            }
        }

        internal static bool IsLive(GameObject go) { return !go.m_IsAsset && !go.m_Destroyed; }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            AddSubtree(go.transform, list);
            return list;
        }
        static void AddSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform c in t.m_Children) AddSubtree(c, list);
        }

        internal static List<GameObject> LiveRoots()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in roots) if (IsLive(g)) list.Add(g);
            return list;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject r in LiveRoots())
                foreach (GameObject g in Subtree(r))
                    if (!g.m_Destroyed) yield return g;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // GetComponentsInChildren always searches the object it is called on and, without includeInactive, the children
        // active themselves under it; GetComponentInChildren only active objects.
        internal static void Collect(GameObject go, Type type, IList list, bool recurse, bool includeInactive, bool firstOnly, bool root = true)
        {
            if (!includeInactive && (firstOnly ? !go.activeInHierarchy : !root && !go.activeSelf)) return;
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                list.Add(c);
                if (firstOnly) return;
            }
            if (!recurse) return;
            foreach (Transform t in go.transform.m_Children.ToArray())
            {
                Collect(t.gameObject, type, list, true, includeInactive, firstOnly, false);
                if (firstOnly && list.Count > 0) return;
            }
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject g in roots)
            {
                if (g.transform == t) return i;
                if (IsLive(g) && g.m_Scene == t.gameObject.m_Scene) i++;
            }
            return 0;
        }
        internal static void SetRootIndex(Transform t, int index)
        {
            GameObject go = t.gameObject;
            if (!roots.Remove(go)) return;
            int i = 0, at = roots.Count;
            for (int k = 0; k < roots.Count; k++)
            {
                if (!IsLive(roots[k]) || roots[k].m_Scene != go.m_Scene) continue;
                if (i == index) { at = k; break; }
                i++;
            }
            roots.Insert(at, go);
        }

        // ---------------- scenes (kept here so objects know theirs) ----------------

        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public bool isLoaded;
        }

        internal static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly Dictionary<int, SceneData> sceneByHandle = new Dictionary<int, SceneData>();
        static int nextSceneHandle;
        internal static Scene activeScene;
        internal static Scene DontDestroyScene;

        internal static SceneData SceneInfo(int handle)
        {
            sceneByHandle.TryGetValue(handle, out SceneData d);
            return d;
        }

        internal static Scene NewScene(string name, bool listed)
        {
            var d = new SceneData { handle = ++nextSceneHandle, name = name, isLoaded = true };
            sceneByHandle[d.handle] = d;
            if (listed) scenes.Add(d);
            return new Scene(d.handle);
        }

        internal static Scene ActiveSceneForNew()
        {
            if (!activeScene.IsValid() || !activeScene.isLoaded) activeScene = scenes.Count > 0 ? new Scene(scenes[0].handle) : NewScene("", true);
            return activeScene;
        }

        internal static bool IsScreenCanvas(GameObject go)
        {
            foreach (Component c in go.m_Components)
                if (c is Canvas canvas && !c.m_Destroyed) return canvas.renderMode != RenderMode.WorldSpace;
            return false;
        }

        internal static void MoveToScene(GameObject root, Scene scene) { root.m_Scene = scene; }

        static Engine() { InitScenes(); }

        static void InitScenes()
        {
            scenes.Clear();
            sceneByHandle.Clear();
            DontDestroyScene = NewScene("DontDestroyOnLoad", false);
            activeScene = NewScene("", true);
        }

        // ---------------- lifecycle ----------------

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.m_GameObject;
            bool active = IsLive(go) && go.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, MessagesOf(mb.GetType()).Awake);
                if (mb.m_Destroyed) return;
                active = IsLive(go) && go.activeInHierarchy;
            }
            bool want = active && mb.enabled && mb.m_Awoken;
            if (want && !mb.m_IsOn)
            {
                mb.m_IsOn = true;
                Call(mb, MessagesOf(mb.GetType()).OnEnable);
            }
            else if (!want && mb.m_IsOn)
            {
                mb.m_IsOn = false;
                Call(mb, MessagesOf(mb.GetType()).OnDisable);
            }
            if (!active) StopCoroutines(mb, c => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        internal static void SendApplicationMessage(string which, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_IsOn) continue;
                Messages m = MessagesOf(mb.GetType());
                MethodInfo mi = which == "focus" ? m.OnApplicationFocus : which == "pause" ? m.OnApplicationPause : m.OnApplicationQuit;
                if (mi != null) Call(mb, mi, arg == null ? new object[0] : new[] { arg });
            }
        }

        // ---------------- components ----------------

        internal static bool CanAutoAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters
                && type != typeof(Transform) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        static bool NeedsRect(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), false))
                    if (rc.m_Type0 == typeof(RectTransform)) return true;
            return false;
        }

        internal static RectTransform EnsureRect(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform rt) return rt;
            var r = new RectTransform();
            r.CopyFrom(old);
            r.m_GameObject = go;
            r.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
            foreach (Transform c in old.m_Children)
            {
                c.m_Parent = r;
                r.m_Children.Add(c);
            }
            old.m_Children.Clear();
            go.m_Components[0] = r;
            old.m_Destroyed = true;
            return r;
        }

        internal static Component AddComponent(GameObject go, Type type, int depth, HashSet<Type> chain)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform)) return EnsureRect(go);
            if (type.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                foreach (Component existing in go.m_Components)
                    if (!existing.m_Destroyed && existing.GetType() == type) return null;
            }
            if (NeedsRect(type)) EnsureRect(go);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), false))
                {
                    Type req = rc.m_Type0;
                    if (req == null || req == typeof(Transform) || req == typeof(RectTransform) || req.IsAbstract) continue;
                    bool has = false;
                    foreach (Component existing in go.m_Components) if (!existing.m_Destroyed && req.IsInstanceOfType(existing)) has = true;
                    if (!has) AddComponent(go, req, depth, chain);
                }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            var newChain = chain == null ? new HashSet<Type>() : new HashSet<Type>(chain);
            newChain.Add(type);
            // Unity leaves a newly added component's fields at their initial values; here
            // Serializer.FillDefaults also runs on each one. newChain holds the types added along
            // this path and is copied per call, so sibling branches never share it.
            Serializer.FillDefaults(c, go, depth, newChain);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                Refresh(mb);
            }
            return c;
        }

        // A blank child standing for scene content a serialized field refers to.
        // A field's placeholder sits in a blank holder object of the same name (as an element sits in its frame in a real
        // prefab), so code that reaches for its parent gets that frame; Find and the console see through holders.
        internal static GameObject CreatePlaceholderChild(GameObject parent, string name, Type type, int depth, HashSet<Type> chain, out Component component, bool holder = true, string key = null)
        {
            bool rect = parent.transform is RectTransform || type == typeof(RectTransform) || (type != null && NeedsRect(type));
            if (holder)
            {
                parent = BlankChild(parent, name, rect);
                parent.m_Holder = true;
            }
            GameObject g = BlankChild(parent, name, rect);
            g.m_Placeholder = true;
            g.m_PlaceholderKey = key;
            // A key listed in Host.PlaceholderChildren gives the placeholder that many bare
            // children, named 0, 1 and so on, each with no holder and no component; Unity creates
            // no such objects.
            if (key != null && Host.PlaceholderChildren.TryGetValue(key, out int n))
            {
                for (int i = 0; i < n; i++) CreatePlaceholderChild(g, i.ToString(), null, 0, null, out Component _, false);
            }
            component = null;
            if (type == null) return g;
            if (typeof(Transform).IsAssignableFrom(type)) component = g.transform;
            else component = AddComponent(g, type, depth, chain);
            return g;
        }

        static GameObject BlankChild(GameObject parent, string name, bool rect)
        {
            var g = new GameObject(name, true);
            AttachTransform(g, rect ? new RectTransform() : new Transform());
            g.m_IsAsset = parent.m_IsAsset;
            g.layer = parent.layer;
            g.transform.m_Parent = parent.transform;
            parent.transform.m_Children.Add(g.transform);
            return g;
        }

        // ---------------- hierarchy ----------------

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (p == t.m_Parent && (p != null || roots.Contains(t.gameObject))) return;
            if (p != null && p.IsChildOf(t))
            {
                Debug.LogError("Cannot set the parent of '" + t.name + "' to itself or one of its children.");
                return;
            }
            GameObject go = t.gameObject;
            Vector3 wp = t.position;
            Quaternion wr = t.rotation;
            Vector3 ws = t.lossyScale;
            bool wasActive = go.activeInHierarchy;
            bool wasLive = IsLive(go);
            Scene oldScene = go.scene;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else roots.Remove(go);
            t.m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(t);
                if (p.gameObject.m_IsAsset != go.m_IsAsset)
                    foreach (GameObject g in Subtree(go)) g.m_IsAsset = p.gameObject.m_IsAsset;
            }
            else if (!go.m_IsAsset)
            {
                roots.Add(go);
                go.m_Scene = oldScene.IsValid() ? oldScene : ActiveSceneForNew();
            }
            if (worldPositionStays)
            {
                t.position = wp;
                t.rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                t.localScale = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
            }
            if (wasActive != go.activeInHierarchy || wasLive != IsLive(go)) RefreshTree(go);
        }

        // ---------------- destroy ----------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = Subtree(go);
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_IsOn && !mb.m_Destroyed)
                    {
                        mb.m_IsOn = false;
                        Call(mb, MessagesOf(mb.GetType()).OnDisable);
                    }
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    {
                        StopCoroutines(mb, x => true);
                        CancelInvokes(mb);
                        if (mb.m_Awoken) Call(mb, MessagesOf(mb.GetType()).OnDestroy);
                    }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
            Transform t = go.transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            else roots.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_IsOn)
                {
                    mb.m_IsOn = false;
                    Call(mb, MessagesOf(mb.GetType()).OnDisable);
                }
                StopCoroutines(mb, x => true);
                CancelInvokes(mb);
                if (mb.m_Awoken) Call(mb, MessagesOf(mb.GetType()).OnDestroy);
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }

        // ---------------- instantiate ----------------

        internal static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) Serializer.CopyFields(c, kv.Value, map);
            copy.name = src.name + "(Clone)";
            bool asset = parent != null && parent.gameObject.m_IsAsset;
            foreach (GameObject g in Subtree(copy)) g.m_IsAsset = asset;
            Transform t = copy.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldStays)
                {
                    Transform s = src.transform;
                    t.position = s.position;
                    t.rotation = s.rotation;
                }
            }
            else if (!asset)
            {
                roots.Add(copy);
                copy.m_Scene = ActiveSceneForNew();
            }
            var added = new List<MonoBehaviour>();
            foreach (GameObject g in Subtree(copy))
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour mb)
                    {
                        behaviours.Add(mb);
                        added.Add(mb);
                    }
            if (!asset)
                foreach (MonoBehaviour mb in added) Refresh(mb);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, true);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            g.m_Placeholder = src.m_Placeholder;
            g.m_Holder = src.m_Holder;
            map[src] = g;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component n;
                if (c is Transform st)
                {
                    var nt = st is RectTransform ? new RectTransform() : new Transform();
                    nt.CopyFrom(st);
                    n = nt;
                }
                else n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = g;
                g.m_Components.Add(n);
                map[c] = n;
            }
            if (parent != null)
            {
                g.transform.m_Parent = parent;
                parent.m_Children.Add(g.transform);
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
                if (!child.gameObject.m_Destroyed) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        // ---------------- coroutines ----------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !IsLive(owner.gameObject) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            foreach (Coroutine w in coroutines.ToArray())
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Routine && w.m_WaitOn == c) Advance(w);
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                c.m_Frame = Time.s_FrameCount;
                c.m_WaitOn = null;
                switch (y)
                {
                    case null:
                        c.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        c.m_Wait = Coroutine.Wait.Seconds;
                        c.m_Until = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_Wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Wait = Coroutine.Wait.Routine;
                        c.m_WaitOn = other;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        c.m_Wait = Coroutine.Wait.Operation;
                        c.m_WaitOn = op;
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        c.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case Coroutine.Wait.NextFrame: return Time.s_FrameCount > c.m_Frame;
                case Coroutine.Wait.Seconds: return Time.s_FrameCount > c.m_Frame && Time.s_Time + Eps >= c.m_Until;
                case Coroutine.Wait.Routine: return ((Coroutine)c.m_WaitOn).m_Done;
                case Coroutine.Wait.Operation: return ((AsyncOperation)c.m_WaitOn).isDone;
                default: return false;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.m_Owner == (object)owner && !c.m_Done && which(c)) Finish(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (endOfFrame ? c.m_Wait == Coroutine.Wait.EndOfFrame : c.m_Wait != Coroutine.Wait.EndOfFrame && Ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------------- invoke ----------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.s_Time + Math.Max(0f, time) });
        }
        internal static void CancelInvokes(MonoBehaviour owner)
        {
            foreach (InvokeEntry e in invokes)
                if (e.owner == (object)owner) e.cancelled = true;
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time + Eps < e.time) continue;
                e.cancelled = true;
                CallByName(e.owner, e.method);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ---------------- the frame ----------------

        internal static void Step()
        {
            Time.Advance();
            WebRequests.ApplyFinished();
            foreach (Action a in BeginFrame.ToArray()) Guard(a);

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.m_Destroyed || !b.m_IsOn || b.m_Started) continue;
                b.m_Started = true;
                object r = Call(b, MessagesOf(b.GetType()).Start);
                if (r is IEnumerator e && !b.m_Destroyed) StartCoroutine(b, e);
            }
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.m_Started && b.m_IsOn && !b.m_Destroyed) Call(b, MessagesOf(b.GetType()).FixedUpdate);
            }
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.m_Started && b.m_IsOn && !b.m_Destroyed) Call(b, MessagesOf(b.GetType()).Update);
            }
            RunCoroutines(false);
            RunInvokes();
            foreach (Action hook in Host.FrameHooks.ToArray()) Guard(hook);
            n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.m_Started && b.m_IsOn && !b.m_Destroyed) Call(b, MessagesOf(b.GetType()).LateUpdate);
            }
            RunCoroutines(true);
            // Due destroys are applied after the WaitForEndOfFrame coroutines, so those coroutines
            // still find alive an object that Destroy targeted this frame; Unity destroys before
            // rendering, which comes ahead of WaitForEndOfFrame.
            foreach (KeyValuePair<Object, double> kv in pendingDestroys.ToArray())
            {
                if (Time.s_Time + Eps < kv.Value) continue;
                pendingDestroys.Remove(kv);
                DestroyNow(kv.Key);
            }
            behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void Reset()
        {
            foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            BeginFrame.Clear();
            InitScenes();
            Time.ResetState();
            Random.ResetState();
        }
    }
}
