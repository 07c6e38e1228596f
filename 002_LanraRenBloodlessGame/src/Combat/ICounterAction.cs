namespace LanraRen.BloodlessGame.Combat
{
    /// <summary>
    /// Extra reaction on a CounterableHitbox's object, run after the hitbox takes a counter.
    /// </summary>
    public interface ICounterAction
    {
        void OnCounter(CounterContext counter);
    }
}
