// Plain stand-in of the Unity engine API (rendering): Camera (main lookup, projections computed from its transform, orthographic or perspective), Screen, Resolution, QualitySettings, Cursor; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FullScreenMode { FullScreenWindow = 1 }

    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> all = new List<Camera>();

        static Camera() { ModuleHooks.OnReset(() => all.Clear()); }

        public Camera() { ModuleHooks.Ensure(); all.Add(this); }

        /// <summary>
        /// A new camera starts orthographic in this stub, unlike a Camera added in Unity, which
        /// starts in perspective.
        /// </summary>
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private RenderTexture m_TargetTexture;
        private float m_Aspect = -1f;

        private static bool Usable(Camera c) { return c != null && c.gameObject != null && !c.gameObject.isAsset && c.isActiveAndEnabled; }

        // The enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                Camera first = null;
                foreach (var c in all)
                {
                    if (!Usable(c)) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // Returning an untagged camera here differs from Unity, whose Camera.main gives
                // null when no enabled camera carries the MainCamera tag.
                return first;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Rect pixelRect { get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, pixelWidth, pixelHeight); } }
        public int pixelWidth { get { return Mathf.Max(1, Mathf.RoundToInt((m_TargetTexture != null ? m_TargetTexture.width : Screen.width) * m_Rect.width)); } }
        public int pixelHeight { get { return Mathf.Max(1, Mathf.RoundToInt((m_TargetTexture != null ? m_TargetTexture.height : Screen.height) * m_Rect.height)); } }
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }

        // Half the view's height at the given distance in front of the camera.
        private float HalfHeight(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : Mathf.Abs(distance) * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var d = position - t.position;
            float z = Vector3.Dot(d, t.forward);
            float hh = HalfHeight(z), hw = hh * aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, z);
            return new Vector3(Vector3.Dot(d, t.right) / (2f * hw) + 0.5f, Vector3.Dot(d, t.up) / (2f * hh) + 0.5f, z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth + pixelRect.x, position.y * pixelHeight + pixelRect.y, position.z); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        private static int s_Width, s_Height;

        static Screen() { Defaults(); ModuleHooks.OnReset(Defaults); }

        private static void Defaults() { s_Width = 1920; s_Height = 1080; }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            ModuleHooks.Ensure();
            // The size changes at once and the mode is ignored, while Unity applies a resolution
            // change only after the current frame ends.
            s_Width = width; s_Height = height;
        }
    }

    public static class QualitySettings
    {
        private static int s_VSync = 1;

        static QualitySettings() { ModuleHooks.OnReset(() => { s_VSync = 1; }); }

        public static int vSyncCount { get { return s_VSync; } set { ModuleHooks.Ensure(); s_VSync = Mathf.Clamp(value, 0, 4); } }
    }

    public static class Cursor
    {
        private static bool s_Visible = true;

        static Cursor() { ModuleHooks.OnReset(() => { s_Visible = true; }); }

        public static bool visible { get { return s_Visible; } set { ModuleHooks.Ensure(); s_Visible = value; } }
    }
}
