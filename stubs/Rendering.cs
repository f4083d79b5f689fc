// Stand-in for the Unity engine (no engine here): camera, renderers, sprites, materials, screen and display.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get { return Host.Live<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect
        {
            get { return rect.width * Screen.width / (rect.height * Screen.height); }
        }

        /// <summary>
        /// Every camera is treated as orthographic and unrotated, so perspective cameras in Unity
        /// give different results from these conversions.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float vx = (p.x / Screen.width - rect.x) / rect.width;
            float vy = (p.y / Screen.height - rect.y) / rect.height;
            return new Vector3(c.x + (vx * 2f - 1f) * orthographicSize * aspect, c.y + (vy * 2f - 1f) * orthographicSize, p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public abstract class Renderer : Component
    {
        static readonly Material defaultMaterial = new Material("Default");
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        public bool enabled = true;
        [SerializeField] private Material material;

        public abstract Bounds bounds { get; }

        public Material sharedMaterial
        {
            get { return material ?? defaultMaterial; }
            set { material = value; }
        }

        internal static void UpdateVisibility()
        {
            List<Renderer> live = Host.Live<Renderer>();
            visible.IntersectWith(live);
            List<Camera> cams = Host.Live<Camera>().FindAll(c => c.enabled);
            foreach (Renderer r in live)
            {
                bool seen = false;
                if (r.enabled)
                {
                    Bounds b = r.bounds;
                    foreach (Camera c in cams)
                    {
                        Vector3 p = c.transform.position;
                        seen |= Mathf.Abs(b.center.x - p.x) <= b.extents.x + c.orthographicSize * c.aspect
                            && Mathf.Abs(b.center.y - p.y) <= b.extents.y + c.orthographicSize;
                    }
                }
                if (seen == visible.Contains(r)) continue;
                if (seen) visible.Add(r); else visible.Remove(r);
                Host.Send(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = sprite != null ? sprite.size : Vector2.zero;
                // The box is centred on the transform position, while Unity places sprite bounds
                // by the sprite's pivot.
                return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0f));
            }
        }
    }

    public class Sprite : Object
    {
        internal Vector2 size;

        public Sprite(string name, float width = 1f, float height = 1f)
        {
            this.name = name;
            size = new Vector2(width, height);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name = "Material") { this.name = name; }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { colors.TryGetValue(name, out Color c); return c; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { floats.TryGetValue(name, out float f); return f; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Display
    {
        public static Display[] displays = { new Display() };
        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }
}
