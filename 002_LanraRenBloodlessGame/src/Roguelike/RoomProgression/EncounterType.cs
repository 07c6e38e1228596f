namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    /// <summary>
    /// Kind of fight a room preset draws its encounter from. The name is also the music id looked up
    /// by ByIdMusicPlayer, so music entries are named after these values.
    /// </summary>
    public enum EncounterType
    {
        Combats,
        Bosses,
        FinalBoss,
        Challenges,
    }
}
