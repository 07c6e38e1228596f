// Plain stand-in of the Unity engine API (rendering): Renderer, SpriteRenderer, LineRenderer and SortingGroup keep what is set and give it back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteTileMode { Continuous = 0, Adaptive = 1 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteSortPoint { Center = 0, Pivot = 1 }
    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingLayerID;
        private MaterialPropertyBlock m_PropertyBlock;
        private bool m_InstancedMaterials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public uint renderingLayerMask { get; set; } = 1;
        public bool forceRenderingOff { get; set; }
        public bool allowOcclusionWhenDynamic { get; set; } = true;

        // Visible while enabled on an active object (the stand-in has no culling).
        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_InstancedMaterials = false; }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_InstancedMaterials = false; } }

        // The first read makes per-renderer copies of the shared materials, as Unity does.
        public Material material
        {
            get { InstanceMaterials(); return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { sharedMaterial = value; m_InstancedMaterials = true; }
        }

        public Material[] materials
        {
            get { InstanceMaterials(); return (Material[])m_Materials.Clone(); }
            set { sharedMaterials = value; m_InstancedMaterials = true; }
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

        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_Materials); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }

        public bool HasPropertyBlock() { return m_PropertyBlock != null && !m_PropertyBlock.isEmpty; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { if (properties == null) { m_PropertyBlock = null; return; } m_PropertyBlock = new MaterialPropertyBlock(); m_PropertyBlock.props.CopyFrom(properties.props); }
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { SetPropertyBlock(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { if (m_PropertyBlock != null) dest.props.CopyFrom(m_PropertyBlock.props); else dest.Clear(); }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) { GetPropertyBlock(dest); }

        // Local-space box of what is drawn; a plain Renderer draws a point at its pivot.
        internal virtual Bounds LocalBoundsCore() { return new Bounds(Vector3.zero, Vector3.zero); }

        public Bounds localBounds { get { return LocalBoundsCore(); } set { } }

        public Bounds bounds
        {
            get
            {
                var lb = LocalBoundsCore();
                var t = transform;
                var c = t.TransformPoint(lb.center);
                var s = t.lossyScale;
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
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction;
        [SerializeField] private SpriteTileMode m_TileMode;
        [SerializeField] private SpriteSortPoint m_SpriteSortPoint;
        [SerializeField] private float m_AdaptiveModeThreshold = 0.5f;

        // Assigning a sprite sets size to the sprite's size, as the editor does for a simple sprite.
        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; if (value != null && m_DrawMode == SpriteDrawMode.Simple) { var s = value.bounds.size; m_Size = new Vector2(s.x, s.y); } }
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
        public SpriteDrawMode drawMode { get { return m_DrawMode; } set { m_DrawMode = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public SpriteMaskInteraction maskInteraction { get { return m_MaskInteraction; } set { m_MaskInteraction = value; } }
        public SpriteTileMode tileMode { get { return m_TileMode; } set { m_TileMode = value; } }
        public SpriteSortPoint spriteSortPoint { get { return m_SpriteSortPoint; } set { m_SpriteSortPoint = value; } }
        public float adaptiveModeThreshold { get { return m_AdaptiveModeThreshold; } set { m_AdaptiveModeThreshold = value; } }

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
        [SerializeField] private bool m_Loop;
        [SerializeField] private AnimationCurve m_WidthCurve = AnimationCurve.Constant(0f, 1f, 1f);
        [SerializeField] private float m_WidthMultiplier = 1f;
        [SerializeField] private Gradient m_ColorGradient = new Gradient();
        [SerializeField] private int m_NumCornerVertices;
        [SerializeField] private int m_NumCapVertices;
        [SerializeField] private LineAlignment m_Alignment;
        [SerializeField] private LineTextureMode m_TextureMode;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { var p = m_Positions; System.Array.Resize(ref p, Mathf.Max(0, value)); m_Positions = p; }
        }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { int n = Mathf.Min(positions.Length, m_Positions.Length); System.Array.Copy(m_Positions, positions, n); return n; }

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public AnimationCurve widthCurve { get { return m_WidthCurve; } set { m_WidthCurve = value; } }
        public float widthMultiplier { get { return m_WidthMultiplier; } set { m_WidthMultiplier = value; } }
        public float startWidth { get { return m_WidthCurve.Evaluate(0f) * m_WidthMultiplier; } set { SetWidthKey(0, value); } }
        public float endWidth { get { return m_WidthCurve.Evaluate(1f) * m_WidthMultiplier; } set { SetWidthKey(1, value); } }
        public Gradient colorGradient { get { return m_ColorGradient; } set { m_ColorGradient = value; } }
        public Color startColor { get { return m_ColorGradient.Evaluate(0f); } set { SetColors(value, endColor); } }
        public Color endColor { get { return m_ColorGradient.Evaluate(1f); } set { SetColors(startColor, value); } }
        public int numCornerVertices { get { return m_NumCornerVertices; } set { m_NumCornerVertices = value; } }
        public int numCapVertices { get { return m_NumCapVertices; } set { m_NumCapVertices = value; } }
        public LineAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public LineTextureMode textureMode { get { return m_TextureMode; } set { m_TextureMode = value; } }

        private void SetWidthKey(int end, float width)
        {
            float start = end == 0 ? width : m_WidthCurve.Evaluate(0f) * m_WidthMultiplier;
            float finish = end == 1 ? width : m_WidthCurve.Evaluate(1f) * m_WidthMultiplier;
            m_WidthMultiplier = 1f;
            m_WidthCurve = AnimationCurve.Linear(0f, start, 1f, finish);
        }

        private void SetColors(Color start, Color end)
        {
            var g = new Gradient();
            g.SetKeys(new[] { new GradientColorKey(start, 0f), new GradientColorKey(end, 1f) }, new[] { new GradientAlphaKey(start.a, 0f), new GradientAlphaKey(end.a, 1f) });
            m_ColorGradient = g;
        }

        internal override Bounds LocalBoundsCore()
        {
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
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private bool m_SortAtRoot;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public bool sortAtRoot { get { return m_SortAtRoot; } set { m_SortAtRoot = value; } }
        public static void UpdateAllSortingGroups() { }
    }
}
