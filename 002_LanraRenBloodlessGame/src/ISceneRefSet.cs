namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// Marks a set of scene object references that an IngameScene holds and hands out by type
    /// through GetSceneRefs.
    /// </summary>
    public interface ISceneRefSet
    {
    }
}
