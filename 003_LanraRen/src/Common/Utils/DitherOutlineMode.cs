/*
 * Two dither outline modes: fading or by color index.
 */
namespace LanraRen.Common.Utils
{
    public enum DitherOutlineMode
    {
        Fade,
        ColorIndex,
    }
}
