// Plain stand-in of the Unity engine API (Universal Render Pipeline 2D): Light2D and PixelPerfectCamera keep their settings; nothing is lit or drawn.
namespace UnityEngine.Rendering.Universal
{
    public sealed class Light2D : MonoBehaviour
    {
        [SerializeField] private float m_Intensity = 1f;
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        public enum CropFrame { None = 0, StretchFill = 4 }
        [SerializeField] private CropFrame m_CropFrame;
        public CropFrame cropFrame { get { return m_CropFrame; } set { m_CropFrame = value; } }
    }
}
