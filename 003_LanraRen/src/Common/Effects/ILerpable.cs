/*
 * Values with a base value that can interpolate toward another lerpable by factor t.
 */
namespace LanraRen.Common.Effects
{
    public interface ILerpable<T>
    {
        T BaseValue { get; }

        T GetLerpTo(ILerpable<T> other, float t);
    }
}
