// Plain stand-in of the Unity engine API (Universal Render Pipeline 2D): Light2D and PixelPerfectCamera keep their settings; nothing is lit or drawn.
namespace UnityEngine.Rendering.Universal
{
    public class Light2DBase : MonoBehaviour { }

    public sealed class Light2D : Light2DBase
    {
        public enum LightType { Parametric = 0, Freeform = 1, Sprite = 2, Point = 3, Global = 4 }

        [SerializeField] private LightType m_LightType = LightType.Point;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;
        [SerializeField] private float m_PointLightInnerRadius;
        [SerializeField] private float m_PointLightOuterRadius = 1f;
        [SerializeField] private float m_PointLightInnerAngle = 360f;
        [SerializeField] private float m_PointLightOuterAngle = 360f;
        [SerializeField] private float m_FalloffIntensity = 0.5f;
        [SerializeField] private float m_ShadowIntensity;
        [SerializeField] private float m_VolumeIntensity;
        [SerializeField] private int m_BlendStyleIndex;
        [SerializeField] private Sprite m_LightCookieSprite;

        public LightType lightType { get { return m_LightType; } set { m_LightType = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public float pointLightInnerRadius { get { return m_PointLightInnerRadius; } set { m_PointLightInnerRadius = value; } }
        public float pointLightOuterRadius { get { return m_PointLightOuterRadius; } set { m_PointLightOuterRadius = value; } }
        public float pointLightInnerAngle { get { return m_PointLightInnerAngle; } set { m_PointLightInnerAngle = value; } }
        public float pointLightOuterAngle { get { return m_PointLightOuterAngle; } set { m_PointLightOuterAngle = value; } }
        public float falloffIntensity { get { return m_FalloffIntensity; } set { m_FalloffIntensity = value; } }
        public float shadowIntensity { get { return m_ShadowIntensity; } set { m_ShadowIntensity = value; } }
        public float volumeIntensity { get { return m_VolumeIntensity; } set { m_VolumeIntensity = value; } }
        public int blendStyleIndex { get { return m_BlendStyleIndex; } set { m_BlendStyleIndex = value; } }
        public Sprite lightCookieSprite { get { return m_LightCookieSprite; } set { m_LightCookieSprite = value; } }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        public enum CropFrame { None = 0, Pillarbox = 1, Letterbox = 2, Windowbox = 3, StretchFill = 4 }
        public enum GridSnapping { None = 0, PixelSnapping = 1, UpscaleRenderTexture = 2 }

        [SerializeField] private int m_AssetsPPU = 100;
        [SerializeField] private int m_RefResolutionX = 320;
        [SerializeField] private int m_RefResolutionY = 180;
        [SerializeField] private CropFrame m_CropFrame;
        [SerializeField] private GridSnapping m_GridSnapping;

        public int assetsPPU { get { return m_AssetsPPU; } set { m_AssetsPPU = value > 0 ? value : 1; } }
        public int refResolutionX { get { return m_RefResolutionX; } set { m_RefResolutionX = value > 0 ? value : 1; } }
        public int refResolutionY { get { return m_RefResolutionY; } set { m_RefResolutionY = value > 0 ? value : 1; } }
        public CropFrame cropFrame { get { return m_CropFrame; } set { m_CropFrame = value; } }
        public GridSnapping gridSnapping { get { return m_GridSnapping; } set { m_GridSnapping = value; } }
        public bool upscaleRT { get { return m_GridSnapping == GridSnapping.UpscaleRenderTexture; } set { m_GridSnapping = value ? GridSnapping.UpscaleRenderTexture : GridSnapping.None; } }
        public bool pixelSnapping { get { return m_GridSnapping == GridSnapping.PixelSnapping; } set { m_GridSnapping = value ? GridSnapping.PixelSnapping : GridSnapping.None; } }
        public bool cropFrameX { get { return m_CropFrame == CropFrame.StretchFill || m_CropFrame == CropFrame.Windowbox || m_CropFrame == CropFrame.Pillarbox; } }
        public bool cropFrameY { get { return m_CropFrame == CropFrame.StretchFill || m_CropFrame == CropFrame.Windowbox || m_CropFrame == CropFrame.Letterbox; } }
        public bool stretchFill { get { return m_CropFrame == CropFrame.StretchFill; } }

        // Whole multiple of the reference resolution that fits the screen.
        public int pixelRatio { get { return Mathf.Max(1, Mathf.Min(Screen.width / m_RefResolutionX, Screen.height / m_RefResolutionY)); } }
        public float orthographicSize { get { return m_RefResolutionY * 0.5f / m_AssetsPPU; } }
        public Vector3 RoundToPixel(Vector3 position)
        {
            float unitsPerPixel = 1f / m_AssetsPPU;
            return new Vector3(Mathf.Round(position.x / unitsPerPixel) * unitsPerPixel, Mathf.Round(position.y / unitsPerPixel) * unitsPerPixel, position.z);
        }
    }
}
