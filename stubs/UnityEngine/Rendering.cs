// Stand-in for Unity's renderers, materials, sprites, textures, TextMesh and ParticleSystem: plain data holders (engine not rebuilt here)
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        internal Material() { }
        public Material(Material source)
        {
            // Only these six properties are copied; Unity's copy constructor copies the shader and
            // every property of the source.
            color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale; renderQueue = source.renderQueue; name = source.name;
        }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; } = Vector2.zero;
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 2000;
    }

    public sealed class Sprite : Object
    {
        Texture2D m_texture;
        Rect m_rect = new Rect(0, 0, 100, 100);
        Vector2 m_pivot = new Vector2(50, 50);      // in pixels, as Sprite.pivot gives it
        float m_pixelsPerUnit = 100f;

        internal Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite
        {
            m_texture = texture, m_rect = rect, m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_pixelsPerUnit = pixelsPerUnit,
            name = texture != null ? texture.name : ""
        };
        public Texture2D texture => m_texture;
        public Rect rect => m_rect;
        public Vector2 pivot => m_pivot;
        public float pixelsPerUnit => m_pixelsPerUnit;
        public Bounds bounds => new Bounds(
            new Vector3((m_rect.width / 2f - m_pivot.x) / m_pixelsPerUnit, (m_rect.height / 2f - m_pivot.y) / m_pixelsPerUnit, 0f),
            new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f));
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        // Each renderer has its own material instance, as Renderer.material gives in Unity.
        public Material material { get => m_material ?? (m_material = new Material { name = name + " (Instance)" }); set => m_material = value; }
        public int sortingOrder { get; set; }
        internal override void CopiedFrom(Component original)
        {
            if (m_material != null) m_material = new Material(m_material);
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TextMesh : Component
    {
        Color m_color = Color.white;
        public string text { get; set; } = "";
        // kept as Unity keeps it, 8 bits a channel (a Color32): a fade that steps the alpha down reaches 0 exactly
        public Color color
        {
            get => m_color;
            set => m_color = new Color(Q(value.r), Q(value.g), Q(value.b), Q(value.a));
        }
        static float Q(float f) => Mathf.Round(Mathf.Clamp01(f) * 255f) / 255f;
        public float characterSize { get; set; } = 1f;
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;
        public float startSpeed { get; set; } = 5f;
        public bool isPlaying => playing;
        /// <summary>
        /// Play and Stop only flip the flag; no particles are emitted or simulated.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
