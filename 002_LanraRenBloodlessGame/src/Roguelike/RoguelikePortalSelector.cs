/*
 * Spawns the portals of a roguelike room when the scene awakes. It gets the next room options from
 * the runner's progression status. It instantiates one portal per option at the matching position
 * and sets it up with its index. When no options remain, it spawns a single ending portal at the
 * first position. PortalInstances exposes the spawned portals for reading.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.Debugging;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    public class RoguelikePortalSelector : SceneComponent
    {
        public Transform singlePortalPosition;
        /// <summary>
        /// Used by option index, so there must be at least as many positions as options offered,
        /// and at least one for the ending portal.
        /// </summary>
        public Transform[] positions;
        public RoguelikePortal portalPrefab;
        private List<RoguelikePortal> portalInstances;
        public IEnumerable<RoguelikePortal> PortalInstances => portalInstances;

        protected override void OnAwake()
        {
            TalsaVikDebugging.Log("Initializing Portal Selector", this, "initialization", ColorUtils.Purple);
            var roomOptions = RoguelikeRunner.Instance.RoguelikeProgressionStatus.GetRoomOptions();
            portalInstances = new List<RoguelikePortal>();

            if (roomOptions.Length != 0)
            {
                var j = 0;
                foreach (var option in roomOptions)
                {
                    var portal = Instantiate(portalPrefab, transform);
                    var pos = positions[j].position;
                    // A lone option moves to singlePortalPosition when that is assigned.
                    // positions[j] is still read first, so positions[0] must exist even then. With
                    // two options they use positions[0] and positions[1].
                    if (singlePortalPosition != null && roomOptions.Length == 1)
                    {
                        pos = singlePortalPosition.position;
                    }
                    portal.transform.position = pos;
                    portal.Setup(option, j);
                    j++;
                    portalInstances.Add(portal);
                }
            }
            else
            {
                var portal = Instantiate(portalPrefab, transform);
                portal.transform.position = positions[0].position;
                portal.SetupForEnding();
                portalInstances.Add(portal);
            }
        }
    }
}
