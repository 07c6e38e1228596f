/*
 * Contract for switching something on or off with a bool.
 */
namespace LanraRen.Common.Utils
{
    public interface IToggle
    {
        void SetOn(bool value);
    }
}
