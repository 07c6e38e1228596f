// Plain stand-in of the Unity engine API (rendering): Sprite (rect, pixels per unit, bounds, a quad's vertices, per-vertex attributes kept), Texture and RenderTexture.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] protected int m_Width;
        [SerializeField] protected int m_Height;

        public Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() : this(256, 256, 0) { } // stand-in only: lets asset loading make one
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public int depth { get; set; }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 16f, 16f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(8f, 8f);
        [SerializeField] private float m_PixelsPerUnit = 16f;

        // Per-vertex data written through UnityEngine.U2D.SpriteDataAccessExtensions.
        internal readonly Dictionary<Rendering.VertexAttribute, System.Array> attributes = new Dictionary<Rendering.VertexAttribute, System.Array>();

        // Stand-in only: a 16x16 pixel sprite at 16 pixels per unit, pivot at its center (a 1x1 unit quad).
        public Sprite() { }
        public Rect rect { get { return m_Rect; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        public Bounds bounds
        {
            get
            {
                var size = new Vector2(m_Rect.width, m_Rect.height) / m_PixelsPerUnit;
                var center = (new Vector2(m_Rect.width, m_Rect.height) * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }

        // A quad: bottom-left, bottom-right, top-right, top-left, in local units.
        public Vector2[] vertices
        {
            get
            {
                var b = bounds;
                return new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.max.y) };
            }
        }
    }
}
