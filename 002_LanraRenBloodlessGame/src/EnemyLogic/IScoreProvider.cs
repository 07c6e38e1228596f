namespace LanraRen.BloodlessGame.EnemyLogic
{
    /// <summary>
    /// Gives a score for choosing between options; a higher score is a better choice.
    /// </summary>
    public interface IScoreProvider
    {
        float GetScore();
    }
}
