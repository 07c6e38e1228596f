/*
 * Checks the palette system. Enabled areas request palettes, the highest priority wins, and the
 * most recent request breaks ties. The chosen palette is written to shader globals that blend over
 * the transition. Preset fills every shade and accent with one colour, so any slot shows which
 * palette is active. Area builds a PaletteTrigger inactive, gives it a local palette, then enables
 * it so the request carries that palette. Shade reads the first entry of a slot's shade array from
 * the shader globals.
 */
using System.Linq;
using LanraRen.Common.Rendering;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class RenderingTests : EngineTest
    {
        /// <summary>
        /// Each preset has 7 shades, 5 accents, and 0.5 s in and out transitions.
        /// </summary>
        static PalettePreset Preset(int priority, Color shade) => new PalettePreset
        {
            priority = priority,
            inTransition = 0.5f,
            outTransition = 0.5f,
            colors = new PaletteColorSet { shades = Enumerable.Repeat(shade, 7).ToArray(), accents = Enumerable.Repeat(shade, 5).ToArray() },
        };

        // An area of a scene that asks for its palette while it is enabled.
        static PaletteTrigger Area(PalettePreset palette, bool instant = false)
        {
            var go = new GameObject("Palette Area");
            go.SetActive(false);
            var trigger = go.AddComponent<PaletteTrigger>();
            (trigger.useAsset, trigger.localPalette, trigger.instantIn, trigger.instantOut) = (false, palette, instant, instant);
            go.SetActive(true);
            return trigger;
        }

        static Vector4 Shade(int slot) => Shader.GetGlobalVectorArray($"_p{slot}Shades")[0];

        [Fact]
        public void C16_PaletteRequestsByPriorityThenRecency_ShaderGlobalsBlendOverTheTransition()
        {
            var system = PaletteSystem.Instance;
            var start = system.ActivePalette;
            var cave = Preset(1, Color.blue);
            var caveArea = Area(cave);
            Engine.Step();
            Assert.Same(cave, system.ActivePalette);
            // The blend factor _paletteT reads 0 one step after the cave is requested.
            Assert.Equal(0f, Shader.GetGlobalFloat("_paletteT"));

            var dusk = Preset(1, Color.red);
            var duskArea = Area(dusk);
            Run(0.2f);
            Assert.Same(dusk, system.ActivePalette);
            // Both presets have priority 1, so the newer dusk wins. Its red is already in slot 1
            // while _paletteT is mid-blend 0.2 s into the 0.5 s transition.
            Assert.Equal((Vector4)Color.red, Shade(1));
            Assert.InRange(Shader.GetGlobalFloat("_paletteT"), 0.1f, 0.9f);
            Run(0.35f);
            // At 0.55 s the transition is over and _paletteT reaches 1.
            Assert.Equal(1f, Shader.GetGlobalFloat("_paletteT"));

            var bossArea = Area(Preset(2, Color.black));
            Engine.Step();
            Assert.Same(bossArea.localPalette, system.ActivePalette);
            bossArea.gameObject.SetActive(false);
            // Disabling an area withdraws its request. Dusk then wins as the more recent of the
            // two priority-1 areas.
            Assert.Same(dusk, system.ActivePalette);
            // ActivatePalette makes cave the most recent priority-1 request.
            caveArea.ActivatePalette();
            Assert.Same(cave, system.ActivePalette);
            caveArea.gameObject.SetActive(false);
            duskArea.gameObject.SetActive(false);
            // The request from ActivatePalette survives disabling the object. Only
            // DeactivatePalette withdraws it, which falls back to the starting palette.
            Assert.Same(cave, system.ActivePalette);
            caveArea.DeactivatePalette();
            Assert.Same(start, system.ActivePalette);
        }

        [Fact]
        public void InstantRequestsSkipTheBlend_TheLockHoldsThePaletteUntilLowered()
        {
            var system = PaletteSystem.Instance;
            var changes = 0;
            system.PaletteChanged += (from, to) => changes++;
            Area(Preset(1, Color.blue));
            Engine.Step();
            var dusk = Area(Preset(1, Color.red), instant: true);
            Engine.Step();
            // An instant request skips the blend: after one step, _paletteT is 1 and the red is in
            // place.
            Assert.Equal(1f, Shader.GetGlobalFloat("_paletteT"));
            Assert.Equal((Vector4)Color.red, Shade(1));

            // While the lock flag is up, a higher-priority request does not take over. Lowering
            // the flag applies the best request at once.
            system.LockFlag.Raise();
            var boss = Area(Preset(2, Color.black));
            Engine.Step();
            Assert.Same(dusk.localPalette, system.ActivePalette);
            system.LockFlag.Lower();
            Assert.Same(boss.localPalette, system.ActivePalette);
            // The three changes are blue, red, then the boss palette; none is counted while
            // locked.
            Assert.Equal(3, changes);
        }
    }
}
