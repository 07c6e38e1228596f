/*
 * Rebuilds the ParticleSystem's colour-over-lifetime gradient whenever Unity validates the
 * component, holding c1 until time t and blending to c2 by t + blinkTime. For example, t = 0.5
 * with blinkTime 0.05 switches to c2 between 0.5 and 0.55 of the particle's lifetime.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Debugging
{
    public class GradientDebugTest : MonoBehaviour
    {
        public Color c1;
        public Color c2;
        public bool blink;
        public float t;
        public float blinkTime = 0.05f;

        public void OnValidate()
        {
            ParticleSystem.ColorOverLifetimeModule colorOverLifetime = GetComponent<ParticleSystem>().colorOverLifetime;
            Gradient gr = new Gradient();
            gr.mode = GradientMode.Blend;
            // With blink on, the last key returns to c1 at the end of the lifetime.
            gr.colorKeys = new[]
            {
                new GradientColorKey(c1, 0f),
                new GradientColorKey(c1, t),
                new GradientColorKey(c2, t+blinkTime),
                new GradientColorKey(c1, blink?1:0)
            };
            colorOverLifetime.color = new ParticleSystem.MinMaxGradient(gr);
        }
    }
}
