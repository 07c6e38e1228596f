/*
 * When triggered, tells the PersistenceManager singleton to mark the save's ending.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Persistence;

namespace LanraRen.BloodlessGame.Content
{
    public class MarkSaveEndingTrigger : MonoTrigger
    {
        protected override void OnTriggered()
        {
            PersistenceManager.Instance.MarkSaveEnding();
        }
    }
}
