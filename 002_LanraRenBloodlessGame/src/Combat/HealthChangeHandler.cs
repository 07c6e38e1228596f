namespace LanraRen.BloodlessGame.Combat
{
    /// <summary>
    /// Raised after health changes; delta is the change (negative for damage, positive for a heal).
    /// </summary>
    public delegate void HealthChangeHandler(Health health, int delta);
}
