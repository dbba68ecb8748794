// Stand-in for UnityEngine.GameObject, Component and Behaviour (Unity engine), written from their callers.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;        // a prefab or asset: not in any scene, no lifecycle, not found by Find
        internal bool m_Holder;         // the blank frame a field's placeholder sits in (see Engine.CreatePlaceholderChild)
        internal bool m_Placeholder;    // blank stand-in content: GetComponent<T>() adds a T when there is none
        internal bool m_SceneRoot;      // a scene's root: its content other than the listed components is blank
        internal string m_PlaceholderKey; // "Type.field[/child...]" of blank content, for Host.PlaceholderChildren
        internal Scene m_Scene;         // meaningful on roots
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            foreach (Type t in components) if (typeof(RectTransform).IsAssignableFrom(t)) rect = true;
            Engine.AttachTransform(this, rect ? new RectTransform() : new Transform());
            Engine.Register(this, false, Engine.ActiveSceneForNew());
            foreach (Type t in components)
            {
                if (t == typeof(Transform) || t == typeof(RectTransform)) continue;
                AddComponent(t);
            }
        }

        // An object created by the engine itself (copies, assets): no transform yet, not registered.
        internal GameObject(string name, bool bare) { this.name = name; }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)m_Components[0]; } }
        public int layer { get; set; }
        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        public Scene scene { get { return transform.root.gameObject.m_Scene; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (before != activeInHierarchy) Engine.RefreshTree(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType, 0, null); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // On a placeholder object this adds and returns a component of the requested type when
            // none is found, if Engine.CanAutoAdd allows that type; Unity's GetComponent never
            // adds a component and gives null instead.
            if (m_Placeholder && !m_Destroyed && Engine.CanAutoAdd(type))
                return AddComponent(type);
            return null;
        }

        public T[] GetComponents<T>() { var l = new List<T>(); Engine.Collect(this, typeof(T), l, false, true, false); return l.ToArray(); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            var l = new List<Component>();
            Engine.Collect(this, type, l, true, includeInactive, true);
            if (l.Count > 0) return l[0];
            // Blank content stands for what the prefab holds, active or not.
            if (m_Placeholder && !m_Destroyed && Engine.CanAutoAdd(type)) return AddComponent(type);
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Engine.Collect(this, typeof(T), l, true, includeInactive, false); return l.ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                string first = path.Split('/')[0];
                foreach (GameObject root in Engine.LiveRoots())
                {
                    if (root.name != first || !root.activeInHierarchy) continue;
                    if (path == first) return root;
                    Transform t = root.transform.Find(path.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>An active object with this tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException for a tag missing from the tag manager.
            foreach (GameObject go in Engine.LiveObjects())
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.transform; } }
        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }
}
