/*
 * Shader property name constants. Names containing {0} are format strings that need an index
 * substituted; for example, string.Format(shadedColorsName, 2) gives _p2Shades.
 */
namespace LanraRen.Common.Rendering
{
    public static class RenderVarIds
    {

        public const string transitionTName = "_paletteT";
        public const string shadedColorsName = "_p{0}Shades";
        public const string accentColorsName = "_p{0}Accent";

        public const string GameRunning = "_GameRunning";

        public const string PresetDitherPowers = "_presetDitherPowers";
        public const string PresetThresholds = "_presetsThreshold";
        public const string PresetIndices = "_presetsIndex";
    }
}
