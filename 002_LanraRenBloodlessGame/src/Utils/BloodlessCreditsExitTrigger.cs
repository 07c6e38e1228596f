/*
 * Leaves the credits by fading the screen out unless it is already faded. It then reports a
 * roguelike victory when a roguelike session is active, or otherwise spawns the title scene, and
 * finally disables itself.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Session;
using LanraRen.GameStructure;
using JammerTools.Common;

namespace LanraRen.BloodlessGame.Utils
{
    public class BloodlessCreditsExitTrigger : MonoTrigger
    {
        public bool fadeInstant;
        public string titleScene;

        protected override void OnTriggered()
        {
            if (MonoSingleton<FadeOutOverlay>.Instance.IsShown)
            {
                DoTransition();
            }
            else
            {
                // A null duration leaves the fade at its default length, while fadeInstant forces
                // zero.
                MonoSingleton<FadeOutOverlay>.Instance.FadeShow(DoTransition, fadeInstant ? (float?)0 : null);
            }
        }

        void DoTransition()
        {
            var manager = MonoSingleton<BloodlessGameStateManager>.Instance;
            // Both conditions must hold; a roguelike game without an active session falls back to
            // the title scene.
            if (manager.IsRoguelike && MonoSingleton<SessionManager>.Instance.HasActiveSession)
            {
                var status = manager.Roguelike;
                status.OnVictory();
            }
            else
            {
                MonoSingleton<MonoSceneManager>.Instance.SpawnAt(titleScene);
            }

            enabled = false;
        }
    }
}
