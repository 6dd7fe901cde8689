// Stand-in for UnityEngine: asset classes (textures, sprites, materials, shaders, audio clips, meshes) as plain data.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Clamp,
    }

    public enum SpriteMeshType
    {
        FullRect,
        Tight,
    }

    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public int width { get { return m_width; } }
        public int height { get { return m_height; } }

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        // A blank placeholder is 100 x 100 pixels: one world unit at 100 pixels per unit.
        public Texture2D() : this(100, 100)
        {
        }

        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() : this(256, 256, 0)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            m_width = width;
            m_height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
    }

    public class Sprite : Object
    {
        private Texture2D m_texture;
        private Rect m_rect = new Rect(0f, 0f, 100f, 100f);
        private Vector2 m_pivot = new Vector2(50f, 50f);
        private float m_pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0u, SpriteMeshType.Tight);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0u, SpriteMeshType.Tight);
        }

        // pivot is given relative to the rect (0..1) and kept in pixels, as Unity does.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            // extrude and meshType are ignored and no mesh is built, while Unity uses them to
            // shape the sprite's mesh.
            Sprite sprite = new Sprite();
            sprite.m_texture = texture;
            sprite.m_rect = rect;
            sprite.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.m_pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }
        public float pixelsPerUnit { get { return m_pixelsPerUnit; } }
        /// <summary>
        /// Always false here, while in Unity it is true for a sprite packed into an atlas.
        /// </summary>
        public bool packed { get { return false; } }

        // Local bounds in world units, centred relative to the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f);
                Vector3 center = new Vector3((m_rect.width / 2f - m_pivot.x) / m_pixelsPerUnit, (m_rect.height / 2f - m_pivot.y) / m_pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // A new shader is made for any name, while Unity returns null when no shader has that
            // name.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    // Named float, colour and texture properties, kept as plain data.
    public class Material : Object
    {
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_textures = new Dictionary<string, Texture>(source.m_textures);
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            m_textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return m_textures.TryGetValue(name, out Texture t) ? t : null;
        }
    }

    public class AudioClip : Object
    {
        // A blank placeholder clip lasts one nominal second.
        internal float m_length = 1f;

        public float length { get { return m_length; } }
    }

    public class Mesh : Object
    {
    }
}
