// Stand-in for Unity's rendering and physics components and assets: renderers, meshes, materials, textures, sprites, colliders, Physics, trigger contacts, Camera, Canvas (Unity is not to be had here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader() { }
    }

    public class Material : Object
    {
        [SerializeField] Shader m_Shader;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Texture m_MainTexture;

        Material() { }
        public Material(Shader shader) { m_Shader = shader; }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
            m_MainTexture = source.m_MainTexture;
            name = source.name;
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Texture mainTexture { get { return m_MainTexture; } set { m_MainTexture = value; } }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        [SerializeField] internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class Texture2D : Texture
    {
        [SerializeField] Color[] m_Pixels;

        Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored in this stub, unlike Unity, where they set
        /// the texture's pixel format and whether it gets mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public Color[] GetPixels()
        {
            return m_Pixels != null ? (Color[])m_Pixels.Clone() : new Color[Math.Max(0, m_Width * m_Height)];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != m_Width * m_Height) throw new ArgumentException("SetPixels called with invalid number of pixels in the array");
            m_Pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Apply does nothing in this stub, unlike Unity, where it uploads the pixels set since the
        /// last call to the graphics card so that they show.
        /// </summary>
        public void Apply() { }

        // Reads a PNG's size; pixel data is not decoded. Anything else leaves Unity's 8x8 error texture.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            bool ok = Png.ReadSize(data, out w, out h);
            m_Width = ok ? w : 8;
            m_Height = ok ? h : 8;
            m_Pixels = null;
            return ok;
        }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect;
        [SerializeField] Vector2 m_Pivot;
        [SerializeField] float m_PixelsPerUnit = 100f;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }

        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                return new Bounds(new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f), size);
            }
        }
    }

    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] Vector3[] m_Normals = new Vector3[0];
        [SerializeField] Vector4[] m_Tangents = new Vector4[0];
        [SerializeField] Vector2[] m_Uv = new Vector2[0];
        [SerializeField] Color32[] m_Colors = new Color32[0];
        [SerializeField] int[] m_Triangles = new int[0];
        [SerializeField] Bounds m_Bounds;

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        public Color32[] colors32 { get { return (Color32[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = Copy(value); RecalculateBounds(); }
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
        public int vertexCount { get { return m_Vertices.Length; } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public void MarkDynamic() { }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_Uv = new Vector2[0]; m_Colors = new Color32[0]; m_Triangles = new int[0];
            m_Bounds = default(Bounds);
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default(Bounds); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// In this stub, mesh hands back the shared mesh itself and makes a new empty one only when
        /// none is set. In Unity, the first read copies the shared mesh for this filter, so that
        /// edits to it stay off every other filter that shares it.
        /// </summary>
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[1];
        [SerializeField] int m_SortingLayerID;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material material
        {
            // In this stub, material hands back the shared material itself, so a change of color
            // here shows on every renderer that shares it. In Unity, the first read copies the
            // shared material for this renderer alone.
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material(new Shader { name = "Standard" }) { name = "Default-Material (Instance)" };
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                if (mf != null && mf.sharedMesh != null) return Collider.WorldBounds(transform, mf.sharedMesh.bounds);
                SpriteRenderer sr = this as SpriteRenderer;
                if (sr != null && sr.sprite != null) return Collider.WorldBounds(transform, sr.sprite.bounds);
                return new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;
        public float time { get { return m_Time; } set { m_Time = value; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Bounds bounds { get { return WorldBounds(transform, LocalBounds()); } }

        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        // Axis-aligned world box around a local box, through the transform's position, rotation and scale.
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var b = new Bounds(t.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Bounds LocalBounds() { return new Bounds(m_Center, m_Size); }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f, m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override Bounds LocalBounds()
        {
            Vector3 size = Vector3.one * (2f * m_Radius);
            size[m_Direction] = Math.Max(m_Height, 2f * m_Radius);
            return new Bounds(m_Center, size);
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        internal override Bounds LocalBounds() { return m_Mesh != null ? m_Mesh.bounds : base.LocalBounds(); }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        [SerializeField] bool m_IsTrigger;
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Bounds bounds { get { return Collider.WorldBounds(transform, LocalBounds()); } }
        internal virtual Bounds LocalBounds() { return new Bounds(m_Offset, Vector3.zero); }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        internal override Bounds LocalBounds() { return new Bounds(offset, m_Size); }
    }

    // Trigger contacts, stepped by the host after FixedUpdate: two enabled colliders of a kind (2D or 3D) on active
    // objects, one of them a trigger, whose boxes come to overlap (2D ones in x and y) send OnTriggerEnter2D(other) /
    // OnTriggerEnter(other) to both objects, and OnTriggerExit2D / OnTriggerExit when they part.
    internal static class Triggers
    {
        static List<(Component, Component)> s_Touching = new List<(Component, Component)>();

        internal static void Step()
        {
            var touching = new List<(Component, Component)>();
            Touching<Collider2D>(touching, c => c.isActiveAndEnabled, c => c.isTrigger, c => c.bounds, true);
            Touching<Collider>(touching, c => c.enabled, c => c.isTrigger, c => c.bounds, false);
            List<(Component, Component)> before = s_Touching;
            s_Touching = touching;
            foreach (var pair in touching)
                if (!before.Contains(pair)) Send(pair, "OnTriggerEnter");
            foreach (var pair in before)
                if (!touching.Contains(pair)) Send(pair, "OnTriggerExit");
        }

        internal static void Reset() { s_Touching.Clear(); }

        static void Touching<T>(List<(Component, Component)> into, Func<T, bool> on, Func<T, bool> trigger, Func<T, Bounds> box, bool flat) where T : Component
        {
            var live = new List<(T collider, Bounds bounds)>();
            foreach (T c in Host.LiveObjects<T>())
                if (on(c)) live.Add((c, box(c)));
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if ((trigger(live[i].collider) || trigger(live[j].collider)) && live[i].collider.gameObject != live[j].collider.gameObject && Overlap(live[i].bounds, live[j].bounds, flat))
                        into.Add((live[i].collider, live[j].collider));
        }

        static bool Overlap(Bounds a, Bounds b, bool flat)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && (flat || (a.min.z <= b.max.z && b.min.z <= a.max.z));
        }

        static void Send((Component, Component) pair, string message)
        {
            if (pair.Item1.m_Destroyed || pair.Item2.m_Destroyed) return;
            if (pair.Item1 is Collider2D) message += "2D";
            pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
            if (!pair.Item2.m_Destroyed) pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }

    // Ray against the world bounds of enabled 3D colliders on active objects (of the mask's layers).
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, float.PositiveInfinity); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray.origin, ray.direction, maxDistance); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, float.PositiveInfinity); }

        /// <summary>
        /// In this stub, a layerMask of -1 takes in every layer, including Ignore Raycast. Unity's
        /// default mask leaves that layer out. A hit here is taken against the collider's
        /// axis-aligned world box, so a rotated or round collider can be hit where Unity would miss
        /// its shape.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = -1)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Host.LiveObjects<Collider>())
            {
                float d;
                if (c.enabled && (layerMask & 1 << c.gameObject.m_Layer) != 0 && c.bounds.IntersectRay(ray, out d) && d <= maxDistance)
                    hits.Add(new RaycastHit { m_Collider = c, m_Point = ray.GetPoint(d), m_Distance = d });
            }
            return hits.ToArray();
        }
    }

    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f, m_FieldOfView = 60f, m_Near = 0.3f, m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        // Cameras draw in order of depth, the highest last (on top); each draws the layers of its mask.
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        // What the camera clears before it draws: a camera drawn over another clears the depth alone.
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                // Unity gives null when no enabled camera is tagged MainCamera. This stub falls
                // back to the first enabled camera it finds.
                Camera first = null;
                foreach (Camera c in Host.LiveObjects<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.gameObject.m_Tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Screen (0,0 bottom left .. Screen.width,height) to a ray from the near plane along the view.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f, ny = position.y / Screen.height * 2f - 1f, aspect = (float)Screen.width / Screen.height;
            float half = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f) * m_Near;
            var near = new Vector3(nx * half * aspect, ny * half, m_Near);
            Vector3 dir = m_Orthographic ? Vector3.forward : near;
            return new Ray(transform.position + transform.rotation * near, transform.rotation * dir);
        }

        // World point to screen point, the inverse of ScreenPointToRay (z: the depth along the view).
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 q = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            float half = m_Orthographic ? m_OrthographicSize : (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad / 2f) * q.z;
            return new Vector3((q.x / (half * aspect) + 1f) / 2f * Screen.width, (q.y / half + 1f) / 2f * Screen.height, q.z);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] int m_SortingLayerID;
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
    }
}
