/*
 * Callback that is given the Enemy it concerns and nothing else.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    public delegate void EnemyCallback(Enemy enemy);
}
