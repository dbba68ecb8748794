// Stand-in for UnityEngine.Resources, AssetBundle and the asset types (Sprite, Texture, Texture2D, Material,
// Shader, TextAsset, Font) (Unity engine), written from their callers. No asset content exists here:
// every load answers a blank placeholder named after the asset (a prefab is a GameObject outside every scene,
// carrying the MonoBehaviour whose type has the prefab's name, if one exists).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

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
            return g;
        }

        static readonly Dictionary<string, Type> mainComponents = new Dictionary<string, Type>();

        static Type MainComponent(string name)
        {
            Type t;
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
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            o = Placeholders.Make(Placeholders.NameOf(path), systemTypeInstance);
            cache[key] = o;
            return o;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one == null ? new T[0] : new[] { one };
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            Object one = Load(path, systemTypeInstance);
            return one == null ? new Object[0] : new[] { one };
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var req = new ResourceRequest { m_Asset = Load(path, type) };
            Action work = null;
            work = () => { Engine.BeginFrame.Remove(work); req.SetDone(); };
            Engine.BeginFrame.Add(work);
            return req;
        }
        public static AsyncOperation UnloadUnusedAssets()
        {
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
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path, crc, 0ul); }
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
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return LoadFromFileAsync(path, crc, 0ul); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            var req = new AssetBundleCreateRequest();
            Later(() => { req.m_Bundle = LoadFromFile(path, crc, offset); req.SetDone(); });
            return req;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return LoadFromMemory(binary, 0u); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc)
        {
            if (binary == null || binary.Length == 0)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            return Open("memory:" + Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(binary)), "");
        }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return LoadFromMemoryAsync(binary, 0u); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            var req = new AssetBundleCreateRequest();
            Later(() => { req.m_Bundle = LoadFromMemory(binary, crc); req.SetDone(); });
            return req;
        }

        static void Later(Action a)
        {
            Action work = null;
            work = () => { Engine.BeginFrame.Remove(work); a(); };
            Engine.BeginFrame.Add(work);
        }

        public bool Contains(string name) { return this; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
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
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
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
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public Object[] LoadAllAssets(Type type)
        {
            var list = new List<Object>();
            foreach (Object o in m_Assets.Values) if (o && type.IsInstanceOfType(o)) list.Add(o);
            if (list.Count == 0 && this)
            {
                Object one = LoadAsset(name, type);
                if (one != null) list.Add(one);
            }
            return list.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            var req = new AssetBundleRequest();
            Later(() => { req.m_All = LoadAllAssets(type); req.SetDone(); });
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

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        DXT1 = 10,
        DXT5 = 12,
        BGRA32 = 14,
        ETC_RGB4 = 34,
        ETC2_RGBA8 = 47,
        ASTC_4x4 = 48
    }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width;
        [SerializeField] internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }

        // The size is read from a PNG or JPEG header; the pixels are not decoded.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                m_Width = BigEndian(data, 16);
                m_Height = BigEndian(data, 20);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        m_Width = (data[i + 7] << 8) | data[i + 8];
                        m_Height = (data[i + 5] << 8) | data[i + 6];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            m_Width = 8;
            m_Height = 8;
            return false;
        }
        static int BigEndian(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = Vector2.Scale(pivot, rect.size), m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
    }

    public class Shader : Object
    {
        Shader() { }

        public static Shader Find(string name) { return new Shader { name = name }; }
        public int renderQueue { get { return 2000; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            foreach (KeyValuePair<string, object> kv in source.m_Props) m_Props[kv.Key] = kv.Value;
            renderQueue = source.renderQueue;
            name = source.name;
        }

        internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        T Get<T>(string name, T fallback) { return m_Props.TryGetValue(name, out object v) && v is T t ? t : fallback; }
        public void SetFloat(string name, float value) { m_Props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_Props[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { m_Props[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { m_Props[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
    }

    public class TextAsset : Object
    {
        [SerializeField] byte[] m_Bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get { return 14; } }
    }
}
