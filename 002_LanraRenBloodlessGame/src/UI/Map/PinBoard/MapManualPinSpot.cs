/*
 * Pin spot whose id is typed directly in the inspector.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.UI.Map.PinBoard
{
    public class MapManualPinSpot : MapPinSpotBase
    {
        [SerializeField]
        private string id;
        public override string Id => id;
    }
}
