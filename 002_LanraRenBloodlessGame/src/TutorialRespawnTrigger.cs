/*
 * A plain trigger that respawns the player through the current roguelike run's tutorial runner.
 */
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame
{
    public class TutorialRespawnTrigger : ITrigger
    {
        public void Fire()
        {
            RoguelikeRunner.Instance.TutorialRunner.Respawn();
        }
    }
}
