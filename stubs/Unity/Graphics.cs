// Stand-in for UnityEngine.Camera, Renderer, MeshRenderer, SpriteRenderer, ParticleSystemRenderer and TextMesh (Unity engine), written from their callers: data only,
// nothing is drawn.

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public bool enabled { get; set; } = true;
        [SerializeField] Material m_SharedMaterial;
        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }
        // One material a renderer: the arrays hold it alone.
        public Material[] sharedMaterials
        {
            get { return m_SharedMaterial == null ? new Material[0] : new[] { m_SharedMaterial }; }
            set { m_SharedMaterial = value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return new[] { material }; }
            set { m_Material = value.Length > 0 ? value[0] : null; }
        }

        [SerializeField] Material m_Material;

        public Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material((Shader)null);
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Sprite m_Sprite;
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    /// <summary>A text drawn in the world: its text only.</summary>
    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = string.Empty;
        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    /// <summary>A box in world space: centre and size.</summary>
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
    }

    /// <summary>A mesh's renderer: its bounds are the unit box at its object, scaled; its material is its own copy.</summary>
    public sealed class MeshRenderer : Renderer
    {
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material((Shader)null);
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }

        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        // A world point in pixels (z: its depth before the camera), as a 60-degree perspective
        // camera (or an orthographic one) on the whole screen sees it.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = m_Orthographic ? m_OrthographicSize : p.z * (float)System.Math.Tan(30f * Mathf.Deg2Rad);
            float h = Screen.height * m_Rect.height, w = Screen.width * m_Rect.width;
            return new Vector3(Screen.width * m_Rect.x + w * 0.5f + p.x / half * h * 0.5f, Screen.height * m_Rect.y + h * 0.5f + p.y / half * h * 0.5f, p.z);
        }

        // The ray from the camera's position along its view (no projection is modelled).
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * Vector3.forward);
        }

        public Rect pixelRect
        {
            get { float w = Screen.width, h = Screen.height; return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h); }
            set { float w = Screen.width, h = Screen.height; m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
    }
}

namespace UnityEngine
{
    // Stand-in for UnityEngine.Gizmos (Unity engine), written from its callers: scene-view drawing in
    // the editor, which is not done here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
