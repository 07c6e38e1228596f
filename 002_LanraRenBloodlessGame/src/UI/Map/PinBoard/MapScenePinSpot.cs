/*
 * Pin spot keyed by scene name. During Awake it marks its parent node discovered when map progress
 * records a visit to that scene, which happens before the panel's Start initializes the nodes.
 */
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI.Map.PinBoard
{
    public class MapScenePinSpot : MapPinSpotBase
    {
        [SerializeField]
        private string sceneId;
        public override string Id => sceneId;

        private bool visited;

        protected override void OnAwake()
        {
            VerifyVisitedState();
        }

        private void VerifyVisitedState()
        {
            visited = MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.HasVisitedScene(sceneId);

            if (visited && !Node.IsDiscovered)
            {
                Node.SetToDiscovered();
            }
        }
    }
}
