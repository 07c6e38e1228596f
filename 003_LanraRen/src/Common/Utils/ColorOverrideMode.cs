/*
 * Options selecting automatic, full, alpha-only or color-only color overriding.
 */
namespace LanraRen.Common.Utils
{
    public enum ColorOverrideMode
    {
        Auto,
        Everything,
        AlphaOnly,
        ColorOnly,
    }
}
