/*
 * Draws a line each frame from this object to a named pivot on the player's body, flattening both
 * ends to z = 0.
 */
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects
{
    [RequireComponent(typeof(LineRenderer))]
    public class LineToPlayer : MonoBehaviour
    {
        public string pivotId = "throw";

        private PlayerCharacter player;
        private Transform target;
        private LineRenderer lr;

        private void Awake()
        {
            // Player and pivot are resolved once here, so a pivot replaced later is not followed.
            player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            target = player.impl.Body.GetPivot(pivotId);
            lr = GetComponent<LineRenderer>();
        }

        private void Update()
        {
            lr.SetPosition(0, transform.position.WithZ(0));
            lr.SetPosition(1, target.position.WithZ(0));
        }
    }
}
