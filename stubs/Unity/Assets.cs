// Stand-in for UnityEngine.Resources, AssetBundle and the asset types (Sprite, Texture, Texture2D, Material,
// Shader, TextAsset, Font) (Unity engine), written from their callers. No asset content exists here:
// every load answers a blank placeholder named after the asset (a prefab is a GameObject outside every scene,
// carrying the MonoBehaviour whose type has the prefab's name, if one exists, or the one Host.PlaceholderTypes
// gives for that name).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // A blank prefab: not in any scene, no lifecycle until instantiated; GetComponent<T>() adds a T.
        internal static GameObject Prefab(string name)
        {
            var g = new GameObject(name, true);
            Engine.AttachTransform(g, new RectTransform());
            g.m_IsAsset = true;
            g.m_Placeholder = true;
            // A prefab named after a MonoBehaviour type (as "Prefab/LoadingTips" is) carries that component.
            Type main = MainComponent(name);
            if (main != null) g.AddComponent(main);
            if (Host.Content.TryGetValue(name, out Action<GameObject> content)) content(g);
            return g;
        }

        static readonly Dictionary<string, Type> mainComponents = new Dictionary<string, Type>();

        static Type MainComponent(string name)
        {
            Type t;
            // The start may name the component a prefab of another name carries ("FriendPopUp").
            if (Host.PlaceholderTypes.TryGetValue(name, out t)) return t;
            if (mainComponents.TryGetValue(name, out t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var c in types)
                    if (c != null && c.Name == name && !c.IsAbstract && !c.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(c)) { t = c; break; }
                if (t != null) break;
            }
            mainComponents[name] = t;
            return t;
        }

        internal static Object Make(string assetName, Type type)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return Prefab(assetName);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                return Prefab(assetName).GetComponent(type);
            }
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(100, 100) { name = assetName }, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(100, 100);
            else if (type == typeof(AudioClip)) o = AudioClip.Create(assetName, 44100, 1, 44100, false);
            else if (type == typeof(TextAsset)) o = new TextAsset("");
            else if (type == typeof(Material)) o = new Material(Shader.Find("Standard"));
            else if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = assetName;
            return o;
        }

        internal static string NameOf(string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            string n = path.Replace('\\', '/');
            n = n.Substring(n.LastIndexOf('/') + 1);
            int dot = n.LastIndexOf('.');
            return dot > 0 ? n.Substring(0, dot) : n;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static Resources() { Host.OnReset += () => cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            o = Placeholders.Make(Placeholders.NameOf(path), systemTypeInstance);
            cache[key] = o;
            return o;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is made here at once, so asset is already set when the request is
            // returned, and only isDone waits for the start of the next frame; Unity instead loads
            // the asset in the background.
            var req = new ResourceRequest { m_Asset = Load(path, type) };
            Action work = null;
            work = () => { Engine.BeginFrame.Remove(work); req.SetDone(); };
            Engine.BeginFrame.Add(work);
            return req;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is done at once; Unity frees unreferenced
            // assets and finishes the operation later.
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object[] m_All = new Object[0];
        public Object asset { get { return m_All.Length > 0 ? m_All[0] : null; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        string m_Source;

        static AssetBundle() { Host.OnReset += () => loaded.Clear(); }

        AssetBundle() { }

        static AssetBundle Open(string source, string bundleName)
        {
            foreach (AssetBundle b in loaded)
                if (b.m_Source == source && b)
                {
                    Debug.LogError("The AssetBundle '" + source + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            var ab = new AssetBundle { m_Source = source, name = bundleName };
            loaded.Add(ab);
            return ab;
        }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0u, 0ul); }
        /// <summary>
        /// crc and offset are ignored, and the file is only checked for existence, never read;
        /// Unity reads the bundle from the offset and checks a nonzero crc.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(Path.GetFullPath(path), Path.GetFileName(path));
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return LoadFromFileAsync(path, 0u, 0ul); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            var req = new AssetBundleCreateRequest();
            Later(() => { req.m_Bundle = LoadFromFile(path, crc, offset); req.SetDone(); });
            return req;
        }

        static void Later(Action a)
        {
            Action work = null;
            work = () => { Engine.BeginFrame.Remove(work); a(); };
            Engine.BeginFrame.Add(work);
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type)
        {
            if (!this)
            {
                Debug.LogError("The AssetBundle has been unloaded.");
                return null;
            }
            if (string.IsNullOrEmpty(name)) return null;
            string key = type.FullName + ":" + name;
            if (m_Assets.TryGetValue(key, out Object o) && o) return o;
            o = Placeholders.Make(Placeholders.NameOf(name), type);
            m_Assets[key] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var req = new AssetBundleRequest();
            Later(() =>
            {
                Object o = LoadAsset(name, type);
                req.m_All = o == null ? new Object[0] : new[] { o };
                req.SetDone();
            });
            return req;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Assets.Values) Object.DestroyImmediate(o);
            m_Assets.Clear();
            m_Destroyed = true;
            loaded.Remove(this);
        }
    }

    // ---------------- asset types (data) ----------------

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and no size is kept, unlike Unity's Texture2D, which keeps
        /// them as its width and height.
        /// </summary>
        public Texture2D(int width, int height) { }
        // No frame is drawn, so there are no pixels to read or upload.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }

        [SerializeField] Bounds m_Bounds = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
        public Bounds bounds { get { return m_Bounds; } }

        /// <summary>
        /// Rect and pivot are ignored: every sprite gets the fixed unit box of m_Bounds and only
        /// the texture's name, while Unity derives the bounds from the rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture != null ? texture.name : "" }; }
    }

    public class Shader : Object
    {
        Shader() { }

        /// <summary>
        /// Any name gives a new shader, even a name no shader has; Unity returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
        }

        internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Vector2 mainTextureOffset { get; set; }
        // Shader properties only matter to rendering, which is not done here.
        public void SetInt(string name, int value) { }
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }

        // Texture offsets and scales are kept (code reads them back); nothing draws with them.
        readonly System.Collections.Generic.Dictionary<string, Vector2> m_Offsets = new System.Collections.Generic.Dictionary<string, Vector2>();
        readonly System.Collections.Generic.Dictionary<string, Vector2> m_Scales = new System.Collections.Generic.Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) { return m_Offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }
        readonly System.Collections.Generic.Dictionary<string, Color> m_Colors = new System.Collections.Generic.Dictionary<string, Color>();
        public Color GetColor(string name) { return m_Colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
    }

    public class TextAsset : Object
    {
        [SerializeField] byte[] m_Bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public override string ToString() { return text; }
    }

    public sealed class Font : Object
    {
        public Font() { }
    }
}
