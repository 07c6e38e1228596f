namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    /// <summary>
    /// Role an enemy plays in a table-based encounter, from the weakest to the strongest. The enemy
    /// table maps each role to its candidate enemies; TableEncounterPresetAsset.SpawnEntry has one
    /// colour per role, in this order.
    /// </summary>
    public enum EnemyRoguelikeRole
    {
        Fodder,
        Regular,
        Strong,
        Elite,
        MiniBoss,
    }
}
