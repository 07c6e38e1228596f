// Plain stand-in of the Unity engine API (rendering): Renderer, SpriteRenderer, LineRenderer and SortingGroup keep what is set and give it back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0 }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        private MaterialPropertyBlock m_PropertyBlock;
        private bool m_InstancedMaterials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // Visible while enabled on an active object (the stand-in has no culling).
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_InstancedMaterials = false; }
        }

        // The first read makes per-renderer copies of the shared materials, as Unity does.
        public Material material
        {
            get { InstanceMaterials(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterial = value; m_InstancedMaterials = true; }
        }

        private void InstanceMaterials()
        {
            if (m_InstancedMaterials) return;
            m_InstancedMaterials = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null)
                {
                    var copy = new Material(m_Materials[i]);
                    copy.name = m_Materials[i].name + " (Instance)";
                    m_Materials[i] = copy;
                }
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { if (properties == null) { m_PropertyBlock = null; return; } m_PropertyBlock = new MaterialPropertyBlock(); m_PropertyBlock.props.CopyFrom(properties.props); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { if (m_PropertyBlock != null) dest.props.CopyFrom(m_PropertyBlock.props); else dest.Clear(); }

        // Local-space box of what is drawn; a plain Renderer draws a point at its pivot.
        internal virtual Bounds LocalBoundsCore() { return new Bounds(Vector3.zero, Vector3.zero); }

        /// <summary>
        /// The setter does nothing in this stub, while in Unity setting localBounds overrides the
        /// renderer's local bounds.
        /// </summary>
        public Bounds localBounds { get { return LocalBoundsCore(); } set { } }

        public Bounds bounds
        {
            get
            {
                var lb = LocalBoundsCore();
                var t = transform;
                var c = t.TransformPoint(lb.center);
                var s = t.lossyScale;
                // The size uses scale only, so a rotated object keeps its unrotated box, unlike
                // Unity, whose world bounds enclose the rotated box.
                var size = new Vector3(Mathf.Abs(lb.size.x * s.x), Mathf.Abs(lb.size.y * s.y), Mathf.Abs(lb.size.z * s.z));
                return new Bounds(c, size);
            }
            set { }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        // A new sprite renderer has a default sprite material, as in Unity (one per renderer in the stand-in).
        public SpriteRenderer() { sharedMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }; }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;
        [SerializeField] private SpriteDrawMode m_DrawMode;
        [SerializeField] private Vector2 m_Size = Vector2.one;

        // Assigning a sprite sets size to the sprite's size, as the editor does for a simple sprite.
        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; if (value != null && m_DrawMode == SpriteDrawMode.Simple) { var s = value.bounds.size; m_Size = new Vector2(s.x, s.y); } }
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds LocalBoundsCore()
        {
            if (m_Sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            var b = m_Sprite.bounds;
            if (m_DrawMode != SpriteDrawMode.Simple) b = new Bounds(b.center, new Vector3(m_Size.x, m_Size.y, 0f));
            var c = b.center;
            if (m_FlipX) c.x = -c.x;
            if (m_FlipY) c.y = -c.y;
            return new Bounds(c, b.size);
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] private bool m_UseWorldSpace = true;
        [SerializeField] private AnimationCurve m_WidthCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField] private float m_WidthMultiplier = 1f;
        [SerializeField] private Gradient m_ColorGradient = new Gradient();

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { var p = m_Positions; System.Array.Resize(ref p, Mathf.Max(0, value)); m_Positions = p; }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
        public float startWidth { get { return m_WidthCurve.Evaluate(0f) * m_WidthMultiplier; } set { SetWidthKey(0, value); } }
        public float endWidth { get { return m_WidthCurve.Evaluate(1f) * m_WidthMultiplier; } set { SetWidthKey(1, value); } }
        public Gradient colorGradient { get { return m_ColorGradient; } set { m_ColorGradient = value; } }

        private void SetWidthKey(int end, float width)
        {
            float start = end == 0 ? width : m_WidthCurve.Evaluate(0f) * m_WidthMultiplier;
            float finish = end == 1 ? width : m_WidthCurve.Evaluate(1f) * m_WidthMultiplier;
            m_WidthMultiplier = 1f;
            m_WidthCurve = AnimationCurve.Linear(0f, start, 1f, finish);
        }

        internal override Bounds LocalBoundsCore()
        {
            // Positions count as local even when useWorldSpace is true, so bounds moves them by
            // the transform again, whereas Unity takes world-space positions as they are.
            if (m_Positions.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (var p in m_Positions) b.Encapsulate(p);
            return b;
        }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        [SerializeField] private int m_SortingOrder;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }
}
