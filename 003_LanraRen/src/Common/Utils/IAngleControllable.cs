/*
 * Contract for anything whose angle can be set from a float.
 */
namespace LanraRen.Common.Utils
{
    public interface IAngleControllable
    {
        void SetAngle(float value);
    }
}
