/*
 * Reveals map progress in one of two ways. It can mark every scene pin under a referenced map
 * panel as visited, or unlock fast travel for every scene node in a referenced fast-travel graph.
 * Both actions write to the map progress held by the game state manager. The referenced UI objects
 * only supply the scene ids.
 */
using System;
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI.Map;
using LanraRen.BloodlessGame.UI.Map.PinBoard;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class MapDebugActionsNode : ActionButtonActionNodeBase
    {
        public enum ActionType
        {
            UnlockMapAreas,
            UnlockFastTravelAreas,
        }

        public ActionType action;

        public MapPanel mapPanelRef;
        public FastTravelInfoGraph fastTravelInfoRef;

        public override void Fire()
        {
            switch (action)
            {
                case ActionType.UnlockMapAreas:
                    UnlockMapAreas();
                    break;
                case ActionType.UnlockFastTravelAreas:
                    UnlockFastTravels();
                    break;
                // An unlisted action value throws instead of being ignored.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private void UnlockMapAreas()
        {
            var map = BloodlessGameStateManager.Instance.MapProgress;
            string[] allSceneLevels = mapPanelRef
                .GetComponentsInChildren<MapScenePinSpot>()
                .Select(n => n.Id)
                .ToArray();

            foreach (string scene in allSceneLevels)
                map.OnSceneVisited(scene, true);

            // Runs once, after every scene has been marked, so area completion is rechecked
            // against the full set.
            map.RefreshAllAreasCheck();
        }

        private void UnlockFastTravels()
        {
            var fastTravel = BloodlessGameStateManager.Instance.MapProgress.fastTravel;
            foreach (FastTravelSceneInfoNode node in fastTravelInfoRef.AllInfoNodes)
                fastTravel.UnlockFor(node.scene);
        }
    }
}
