using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    /// <summary>
    /// Something that pushes a counterer unit away from its transform.
    /// </summary>
    public interface IShover
    {
        Transform transform { get; }
    }
}
