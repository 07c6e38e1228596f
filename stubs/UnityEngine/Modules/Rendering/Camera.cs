// Plain stand-in of the Unity engine API (rendering): Camera (main lookup, projections computed from its transform, orthographic or perspective), Screen, Resolution, QualitySettings, Cursor; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left = 0, Right = 1, Mono = 2 }

        internal static readonly List<Camera> all = new List<Camera>();

        static Camera() { ModuleHooks.OnReset(() => all.Clear()); }

        public Camera() { ModuleHooks.Ensure(); all.Add(this); }

        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private float m_Depth;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.SolidColor;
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
                return first;
            }
        }

        // Outside rendering there is no current camera in Unity; the stand-in gives the main one.
        public static Camera current { get { return main; } }

        public static Camera[] allCameras { get { var r = new List<Camera>(); foreach (var c in all) if (Usable(c)) r.Add(c); return r.ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }
        public Rect pixelRect { get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, pixelWidth, pixelHeight); } }
        public int pixelWidth { get { return Mathf.Max(1, Mathf.RoundToInt((m_TargetTexture != null ? m_TargetTexture.width : Screen.width) * m_Rect.width)); } }
        public int pixelHeight { get { return Mathf.Max(1, Mathf.RoundToInt((m_TargetTexture != null ? m_TargetTexture.height : Screen.height) * m_Rect.height)); } }
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; } set { m_Aspect = value; } }
        public void ResetAspect() { m_Aspect = -1f; }
        public Vector3 velocity { get { return Vector3.zero; } }

        // Half the view's height at the given distance in front of the camera.
        private float HalfHeight(float distance)
        {
            return m_Orthographic ? m_OrthographicSize : Mathf.Abs(distance) * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var t = transform;
            float hh = HalfHeight(position.z), hw = hh * aspect;
            return t.position + t.right * ((position.x - 0.5f) * 2f * hw) + t.up * ((position.y - 0.5f) * 2f * hh) + t.forward * position.z;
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

        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3((position.x - pixelRect.x) / pixelWidth, (position.y - pixelRect.y) / pixelHeight, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * pixelWidth + pixelRect.x, position.y * pixelHeight + pixelRect.y, position.z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public void Render() { }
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
        private static FullScreenMode s_Mode;
        private static int s_Timeout;

        static Screen() { Defaults(); ModuleHooks.OnReset(Defaults); }

        private static void Defaults() { s_Width = 1920; s_Height = 1080; s_Mode = FullScreenMode.FullScreenWindow; s_Timeout = SleepTimeout.SystemSetting; }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get { return 96f; } }
        public static FullScreenMode fullScreenMode { get { return s_Mode; } set { ModuleHooks.Ensure(); s_Mode = value; } }
        public static bool fullScreen { get { return s_Mode != FullScreenMode.Windowed; } set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; } }
        public static Resolution currentResolution { get { return new Resolution { width = s_Width, height = s_Height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, s_Width, s_Height); } }
        public static int sleepTimeout { get { return s_Timeout; } set { ModuleHooks.Ensure(); s_Timeout = value; } }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            ModuleHooks.Ensure();
            s_Width = width; s_Height = height; s_Mode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, bool fullscreen) { SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        private static int s_VSync = 1;
        private static int s_Level = 0;

        static QualitySettings() { ModuleHooks.OnReset(() => { s_VSync = 1; s_Level = 0; }); }

        public static int vSyncCount { get { return s_VSync; } set { ModuleHooks.Ensure(); s_VSync = Mathf.Clamp(value, 0, 4); } }
        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { ModuleHooks.Ensure(); s_Level = index; }
    }

    public static class Cursor
    {
        private static bool s_Visible = true;
        private static CursorLockMode s_Lock;

        static Cursor() { ModuleHooks.OnReset(() => { s_Visible = true; s_Lock = CursorLockMode.None; }); }

        public static bool visible { get { return s_Visible; } set { ModuleHooks.Ensure(); s_Visible = value; } }
        public static CursorLockMode lockState { get { return s_Lock; } set { ModuleHooks.Ensure(); s_Lock = value; } }
    }
}
